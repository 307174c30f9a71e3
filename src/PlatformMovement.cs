/*
 * Shuttles a rigidbody back and forth between its start position and a reference object, reversing
 * each time it has covered the full distance of the current leg.
 */
using UnityEngine;

public class PlatformMovement : MonoBehaviour
{
    [SerializeField]
    private float movementSpeed = 10;

    [SerializeField]
    private GameObject destinationReference;

    private Rigidbody rb;

    private Vector3 direction;

    private Vector3 destination; 

    private Vector3 initialLocation;

    private Vector3 startLocation;

    private float initialDistance;

    private bool isReturn; 
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();

        if (destinationReference != null) {
            initialLocation = transform.position;
            startLocation = initialLocation;

            destination = destinationReference.transform.position;
            direction = (destination - transform.position).normalized;

            initialDistance = Vector3.Distance(destination, initialLocation);
        }
    }

    void FixedUpdate()
    {
       // Moves movementSpeed * 0.01 units per physics step, so 10 gives 0.1; with no
       // destinationReference, direction stays zero and the body does not move.
       rb.MovePosition(transform.position + direction * movementSpeed * 0.01f);

        if (destinationReference != null && Vector3.Distance(transform.position, startLocation) >= initialDistance) {
            // When isReturn is false the outbound leg has just ended, so the platform heads back
            // to initialLocation; the reference position is read again here, so moving the
            // reference shifts the far end.
            destination = (isReturn) ? destinationReference.transform.position : initialLocation;
            direction = (destination - transform.position).normalized;

            startLocation = (isReturn) ? initialLocation : destinationReference.transform.position;
            initialDistance = Vector3.Distance(destination, startLocation);

            isReturn = !isReturn; 
        }
    }

    private void Update() {

    }
}
