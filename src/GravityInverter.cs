/*
 * Counts active enemy target locks and spawns a gravity inversion field at the player once three
 * or more are held. Only one field exists at a time, and it is destroyed after 3 seconds of scaled
 * time. Start replaces the serialized player with the first Player-tagged object.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

public class GravityInverter : MonoBehaviour
{
    int targets;
    
    [SerializeField]
    GameObject player;
    [SerializeField]
    GameObject gravityInversionField;
    GameObject newInversionField;

    bool inversionFieldCreated;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AddTargetLock()
    {
        UpdateTargetAmount(1);
    }

    public void RemoveTargetLock()
    {
        UpdateTargetAmount(-1);
    }

    public void UpdateTargetAmount(int amountToAdd)
    {
        // The count is clamped at zero. Example: 0 - 1 gives 0, and reaching 3 creates a field
        // unless one is still active.
        this.targets = (this.targets + amountToAdd) < 0? 0 : this.targets + amountToAdd;
        if(this.targets >=3 && !inversionFieldCreated)
        {
            CreateInversionField();
        }
    }

    void CreateInversionField()
    { 
        newInversionField = Instantiate(gravityInversionField, player.transform.position, player.transform.rotation);
        inversionFieldCreated = true;
        // After removal, a new field appears only on the next count update that finds 3 or more
        // locks.
        Invoke("RemoveInversionField", 3);
    }

    void RemoveInversionField()
    {
        Destroy(newInversionField);
        inversionFieldCreated = false;
    }
}
