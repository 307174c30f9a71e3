/*
 * Handles owner-only input for a networked character: movement and turning on the physics step,
 * jumping, firing through ShootProjectile, and a mouse camera that recentres while the character
 * moves. On spawn, only the owner's camera is enabled and the owner moves to a random spawn point.
 */
using UnityEngine;
using UnityEngine.Events;
using Unity.Netcode;

public class PlayerController : NetworkBehaviour
{

    [SerializeField]
    private float moveSpeed = 5f;

    [SerializeField]
    private float rotationSpeed = 10f;

    [SerializeField]
    private float jumpForce = 5f;

    [SerializeField]
    private Transform groundCheck;

    [SerializeField]
    private LayerMask groundLayer;

    [SerializeField]
    private GameObject cameraOrigin;

    [SerializeField]
    private Camera cameraHolder;

    [SerializeField]
    private AudioClip jumpSound;

    [SerializeField]
    private CharacterAnimator characterAnimator;
    private Rigidbody rb;

    private bool isGrounded;

    [SerializeField]
    private ShootProjectile weapon;

    public UnityEvent onShoot;
    public UnityEvent addAmmo;
    public UnityEvent onDeath;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }


    void FixedUpdate()
    {        
        // Every peer runs this script, so input is read only on the owning instance.
        if (!IsOwner) return;

        if (rb != null)
        {
            float vertical = Input.GetAxis("Vertical");
            float horizontal = Input.GetAxis("Horizontal");

            if(vertical != 0)
            {
                // Time.deltaTime inside FixedUpdate returns the fixed step, so moveSpeed 5 at 0.02
                // s moves 0.1 units per step along the facing direction.
                Vector3 movement = rb.transform.forward * vertical * moveSpeed * Time.deltaTime;
                rb.MovePosition(transform.position + movement);
            }

            if(horizontal != 0)
            {
                // The turn is applied per physics step and not scaled by time: full input with
                // rotationSpeed 10 turns 10 degrees each step.
                Quaternion rotationQ = Quaternion.Euler(0f, horizontal * rotationSpeed, 0f);
                rb.MoveRotation(rb.rotation * rotationQ);
            }
            
            characterAnimator.ToggleIsMoving(Mathf.Abs(vertical) > 0f);
        }

    }

    private bool IsGrounded()
    {
        return Mathf.Abs(rb.velocity.y) < 1f && Physics.Raycast(transform.position, -Vector3.up, 0.25f);
    }

    void Update()
    {
        if (!IsOwner) return;

        isGrounded = IsGrounded();

        if (Input.GetButtonDown("Jump"))
        {
            // On a jump press, the raycast result from IsGrounded is replaced by a 0.5-radius
            // overlap test that treats any nearby collider not tagged Player as ground.
            Collider[] colliders = Physics.OverlapSphere(rb.transform.position, 0.5f);

            isGrounded = false;

            foreach (Collider coll in colliders)
            {

                if (coll.gameObject != null && coll.gameObject.tag != "Player")
                {
                    isGrounded = true;
                    break;
                }
            }

            if (isGrounded)
            {
                rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
                AudioSource.PlayClipAtPoint(jumpSound, transform.position);
            }
        }

        // Firing is allowed only while the weapon's ammo count is below its max.
        if (Input.GetButtonDown("Fire1") && weapon.GetAmmoCount() < weapon.GetMaxAmmocount() && IsOwner)
        {
            weapon.ShootProjectileServerRpc();
        }
        
        if (cameraOrigin != null)
        {

            // Mouse look applies only when both movement axes are under 0.2; otherwise the camera
            // eases back to its default local rotation.
            if (Mathf.Abs(Input.GetAxis("Horizontal")) < 0.2f && Mathf.Abs(Input.GetAxis("Vertical")) < 0.2f)
            {

                // Negating here and then subtracting adds Mouse Y and Mouse X times rotationSpeed
                // to the pitch and yaw.
                Vector3 rotateX = new Vector3(Input.GetAxis("Mouse Y") * rotationSpeed, Input.GetAxis("Mouse X") * rotationSpeed, 0f) * -1;
                cameraOrigin.transform.eulerAngles -= rotateX;
            }

            else
            {
                cameraOrigin.transform.localRotation = Quaternion.Lerp(cameraOrigin.transform.localRotation, Quaternion.identity, 2 * Time.deltaTime);
            }
        }


    }

    public override void OnNetworkSpawn()
    {
        // Non-owner copies disable their camera, so each client renders only its own player's
        // view.
        cameraHolder.gameObject.SetActive(IsOwner);
        base.OnNetworkSpawn();
        if (IsOwner)
        {
            this.transform.position = GameObject.Find("SpawnPoints").GetComponent<SpawnPoints>().getRandomSpawn();
        }
    }
}
