/*
 * Asset holding the mesh, name and projectile settings that a pickup displays and passes to a
 * player's weapon; the defaults apply to newly created assets.
 */
using UnityEngine;

[CreateAssetMenu]
public class PickupType : ScriptableObject
{

    public Mesh pickupMesh;

    public string pickupName;

    public int initialSalvoCount = 1;

    public bool shouldFragment;

    public int secondarySalvoCount = 3;

    public PickupType secondarySalvoType;

    public float explosionStrength = 300.0f;

    public float explosionRadius = 5.0f;

    public float impulseVelocity = 10.0f;

    public Transform xplosionParticleFX;

    public int damage = 1;

    public AudioClip explosionSound;
}
