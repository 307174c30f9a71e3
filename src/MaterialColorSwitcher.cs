/*
 * Applies the colour and physic material of an assigned SurfaceMaterialType once at start, and
 * lets other code recolour the mesh afterwards.
 */
using UnityEngine;

public class MaterialColorSwitcher : MonoBehaviour
{
    [SerializeField]
    private SurfaceMaterialType SurfaceMaterialType;
    private MeshRenderer MeshRenderer;

    private void Start() {
        if (SurfaceMaterialType != null) {
            MeshRenderer = GetComponent<MeshRenderer>();
            MeshRenderer.material.color = SurfaceMaterialType.materialColor;
            
           
            if (GetComponent<Collider>() != null) {
                GetComponent<Collider>().material = SurfaceMaterialType.physicMaterial;
            }
        }    
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Relies on MeshRenderer being cached in Start, which only happens when a SurfaceMaterialType
    /// is assigned.
    /// </summary>
    public void ToggleMaterialColor(Color NewColor) {
        MeshRenderer.material.color = NewColor;
    }
}
