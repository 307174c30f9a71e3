using UnityEngine;
using TMPro;

/// <summary>
/// Counter starts at 3 and is not clamped, so repeated reductions go below zero; the label only
/// changes when one of these methods runs.
/// </summary>
public class AmmoCalculator : MonoBehaviour
{
    [SerializeField]
    private TMP_Text counter;
    private int ammo = 3;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ReduceAmmoCount()
    {
        ammo = ammo - 1;
        counter.text = ammo.ToString();
    }

    public void AddAmmoCount()
    {
        ammo = ammo + 1;
        counter.text = ammo.ToString();
    }
}
