/*
 * Drives Animator parameters on four limb objects and, on death, turns the body and limbs into
 * loose physics pieces. ToggleIsMoving, RaiseHands and TakeHit write bool parameters on whichever
 * limbs are assigned. TakeHit schedules ResetHit by name so its flag clears 0.2 seconds later.
 * DetachAllLimbs sets the shared detached flag first, so later walking requests leave IsMoving
 * false. It then gives each piece a collider, a rigidbody, a random push and a timed destruction.
 */
using System;
using UnityEngine;
using Unity.Netcode;

public class CharacterAnimator : NetworkBehaviour
{
    /// <summary>
    /// detached is only ever set to true, and ToggleIsMoving combines it with isMoving into each
    /// limb's IsMoving parameter.
    /// </summary>
    bool isMoving;
    bool detached;
    bool handsRaised;
    [SerializeField]
    float despawnTime = 3f;
    /// <summary>
    /// Upper bound of each random force axis; every component is drawn from -detachForce to
    /// detachForce.
    /// </summary>
    [SerializeField]
    float detachForce = 100f;

    [SerializeField]
    GameObject legL;
    [SerializeField]
    GameObject legR;
    [SerializeField]
    GameObject armL;
    [SerializeField]
    GameObject armR;
    [SerializeField]
    GameObject body;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Mirror is written with a fixed pairing here: true on legR and armL, false on legL and armR.
    /// </summary>
    public void ToggleIsMoving(bool _isMoving)
    {
        isMoving = _isMoving;
        // A Unity object in a condition is false when it is unassigned or destroyed, so limbs
        // already removed after detachment are skipped.
        if (legL)
        {
            legL.GetComponent<Animator>().SetBool("IsMoving", (!detached && isMoving));
            legL.GetComponent<Animator>().SetBool("Mirror", false);
        }
        if (legR)
        {
            legR.GetComponent<Animator>().SetBool("IsMoving", (!detached && isMoving));
            legR.GetComponent<Animator>().SetBool("Mirror", true);
        }
        if (armL)
        {
            armL.GetComponent<Animator>().SetBool("IsMoving", (!detached && isMoving));
            armL.GetComponent<Animator>().SetBool("Mirror", true);
        }
        if (armR)
        {
            armR.GetComponent<Animator>().SetBool("IsMoving", (!detached && isMoving));
            armR.GetComponent<Animator>().SetBool("Mirror", false);
        }
    }

    public void RaiseHands(bool shouldRaise)
    {
        handsRaised = shouldRaise;

        if (armL)
        {
            armL.GetComponent<Animator>().SetBool("RaiseHands", handsRaised);
        }
        if (armR)
        {
            armR.GetComponent<Animator>().SetBool("RaiseHands", handsRaised);
        }
    }

    /// <summary>
    /// Mirror here is true for every limb except armR, so it overrides what ToggleIsMoving last
    /// wrote until that method runs again.
    /// </summary>
    public void TakeHit()
    {
        if (legL)
        {
            legL.GetComponent<Animator>().SetBool("ReceiveHit", true);
            legL.GetComponent<Animator>().SetBool("Mirror", true);
        }
        if (legR)
        {
            legR.GetComponent<Animator>().SetBool("ReceiveHit", true);
            legR.GetComponent<Animator>().SetBool("Mirror", true);
        }
        if (armL)
        {
            armL.GetComponent<Animator>().SetBool("ReceiveHit", true);
            armL.GetComponent<Animator>().SetBool("Mirror", true);
        }
        if (armR)
        {
            armR.GetComponent<Animator>().SetBool("ReceiveHit", true);
            armR.GetComponent<Animator>().SetBool("Mirror", false);
        }

        // Invoke looks the method up by name, so renaming ResetHit stops the flag from clearing;
        // the delay runs on scaled time and stalls while Time.timeScale is 0.
        Invoke("ResetHit", 0.2f);
    }

    void ResetHit()
    {
        if (legL)
        {
            legL.GetComponent<Animator>().SetBool("ReceiveHit", false);
        }
        if (legR)
        {
            legR.GetComponent<Animator>().SetBool("ReceiveHit", false);
        }
        if (armL)
        {
            armL.GetComponent<Animator>().SetBool("ReceiveHit", false);
        }
        if (armR)
        {
            armR.GetComponent<Animator>().SetBool("ReceiveHit", false);
        }
    }

    public void DetachAllLimbs()
    {
        // Setting detached before ToggleIsMoving(false) makes this call and every later walking
        // request resolve IsMoving to false.
        detached = true;
        ToggleIsMoving(false);

        body.AddComponent<CapsuleCollider>();
        body.AddComponent<Rigidbody>();
        // With detachForce 100, each axis is a value in [-100, 100], for example (37, -82, 5),
        // applied in AddForce's default continuous mode.
        body.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-detachForce, detachForce), UnityEngine.Random.Range(-detachForce, detachForce), UnityEngine.Random.Range(-detachForce, detachForce)));
        GameObject.Destroy(body, despawnTime);

        BoxCollider legLCollider = legL.AddComponent<BoxCollider>();
        // A 0.25 by 1 by 0.25 box centred 0.5 below the origin spans local y from 0 down to -1, so
        // it hangs below the limb's origin.
        legLCollider.size = new Vector3(0.25f, 1, 0.25f);
        legLCollider.center = new Vector3(0, -0.5f, 0);
        legL.AddComponent<Rigidbody>();
        legL.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-detachForce, detachForce), UnityEngine.Random.Range(-detachForce, detachForce), UnityEngine.Random.Range(-detachForce, detachForce)));
        GameObject.Destroy(legL, despawnTime);

        BoxCollider legRCollider = legR.AddComponent<BoxCollider>();
        legRCollider.size = new Vector3(0.25f, 1, 0.25f);
        legRCollider.center = new Vector3(0, -0.5f, 0);
        legR.AddComponent<Rigidbody>();
        legR.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-detachForce, detachForce), UnityEngine.Random.Range(-detachForce, detachForce), UnityEngine.Random.Range(-detachForce, detachForce)));
        GameObject.Destroy(legR, despawnTime);

        CapsuleCollider armLCollider = armL.AddComponent<CapsuleCollider>();
        // The arm capsule has the same -0.5 offset and height 1, so it covers the same local y
        // range as the leg boxes.
        armLCollider.radius = 0.25f; armLCollider.height = 1; armLCollider.center = new Vector3(0, -0.5f, 0);
        armL.AddComponent<Rigidbody>();
        armL.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-detachForce, detachForce), UnityEngine.Random.Range(-detachForce, detachForce), UnityEngine.Random.Range(-detachForce, detachForce)));
        GameObject.Destroy(armL, despawnTime);

        CapsuleCollider armRCollider = armR.AddComponent<CapsuleCollider>();
        armRCollider.radius = 0.25f; armRCollider.height = 1; armRCollider.center = new Vector3(0, -0.5f, 0);
        armR.AddComponent<Rigidbody>();
        armR.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-detachForce, detachForce), UnityEngine.Random.Range(-detachForce, detachForce), UnityEngine.Random.Range(-detachForce, detachForce)));
        GameObject.Destroy(armR, despawnTime);
    }
}
