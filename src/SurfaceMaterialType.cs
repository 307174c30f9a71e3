/*
 * Asset pairing a display color with a physics material.
 */
using UnityEngine;

[CreateAssetMenu]
public class SurfaceMaterialType : ScriptableObject
{
    public Color materialColor;
    public PhysicMaterial physicMaterial;
}
