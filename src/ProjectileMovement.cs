/*
 * Launches a networked projectile and runs its explosion. On the owner, Start pushes the body
 * forward with the ammo's impulse, gives it a random spin and sets a three-second fuse; touching
 * an object tagged Player detonates it early. Detonation asks the server to play the sound and
 * effect on clients, push and damage whatever lies in the blast sphere, and, for fragmenting ammo,
 * clone the projectile carrying the secondary ammo type. When a primary projectile is destroyed it
 * reports back to its shooter's ammo count.
 */
using System;
using Unity.Netcode;
using UnityEngine;

public class ProjectileMovement : NetworkBehaviour
{
    [SerializeField]
    private ParticleSystem xplosionParticleFX;
    public PickupType ammoTypeDetails;
    public ShootProjectile player;
    private Rigidbody rb;
    private Transform explosion;
    public bool isFragment = false;
    public float explosionForce = 300f;
    public float explosionRadius = 5f;

    // Start is called before the first frame update
    void Start()
    {
        if(IsOwner)
        {
            rb = GetComponent<Rigidbody>();
            if(rb != null)
            {
                // ForceMode.Impulse applies the whole push in one step, so launch speed is
                // impulseVelocity divided by the body's mass.
                rb.AddForce(rb.transform.forward * ammoTypeDetails.impulseVelocity, ForceMode.Impulse);
                // The integer overload of Random.Range excludes its maximum, giving -180 to 179
                // per axis; the rigidbody's maxAngularVelocity caps the resulting spin.
                Vector3 rotation = new Vector3(UnityEngine.Random.Range(-180,180), UnityEngine.Random.Range(-180, 180), UnityEngine.Random.Range(-180, 180));
                rb.angularVelocity = rotation;
            }
            // The fuse is called by method name, so renaming DestroyProjectile silently disables
            // it.
            Invoke("DestroyProjectile", 3);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only Player-tagged objects end the flight early; any other contact just bounces until
        // the fuse fires.
        if(collision.gameObject.CompareTag("Player"))
        {
            DestroyProjectile();
        }
    }

    private void DestroyProjectile()
    {
        // The RPC is sent before Destroy so the blast is resolved at the projectile's last
        // position.
        ExplosionServerRpc();
        Destroy(gameObject);
    }

    private void Explosion()
    {
    }

    [ServerRpc]
    void ExplosionServerRpc()
    {
        ExplosionClientRpc();
        // The radius comes from ammoTypeDetails, not the explosionRadius field.
        Collider[] colliders = Physics.OverlapSphere(transform.position, ammoTypeDetails.explosionRadius);
        Debug.Log("Found " + colliders.Length.ToString() + " colliders.");
        foreach (var item in colliders)
        {
            Rigidbody rb = item.GetComponent<Rigidbody>();
            if(rb != null)
            {
                rb.AddExplosionForce(ammoTypeDetails.explosionStrength, transform.position, ammoTypeDetails.explosionRadius);
            }
            EnemyController enemy = item.GetComponent<EnemyController>();
            if(enemy != null)
            {
                enemy.UpdateHealth(ammoTypeDetails.damage);
            }
        }

        if (ammoTypeDetails.shouldFragment)
        {
            // The count must be read before the swap, because afterwards ammoTypeDetails refers to
            // the secondary type and its own count.
            int secondarySalvoCount = ammoTypeDetails.secondarySalvoCount;
            ammoTypeDetails = ammoTypeDetails.secondarySalvoType;

            for (int i = 0; i < secondarySalvoCount; i++)
            {
                // Instantiate clones this object with the swapped details, so a count of 4 makes
                // four fragments using the secondary type, and a secondary that also fragments
                // repeats the process.
                GameObject fragment = Instantiate(gameObject, rb.transform.position + new Vector3(UnityEngine.Random.Range(0.2f, 1f), UnityEngine.Random.Range(0.2f, 1f), UnityEngine.Random.Range(0.2f, 1f)), Quaternion.Euler(Vector3.forward));
                fragment.GetComponent<NetworkObject>().Spawn();
                // Each fragment is thrown upward at 5 with horizontal spread between -5 and 5.
                fragment.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-1f, 1f), 1, UnityEngine.Random.Range(-1f, 1f)) * 5, ForceMode.Impulse);
                // Marking it as a fragment stops OnDestroy from reporting it to the shooter.
                fragment.GetComponent<ProjectileMovement>().isFragment = true;
            }
        }
    }

    void DespawnExplosion()
    {
        explosion.GetComponent<NetworkObject>().Despawn();
        Destroy(explosion.gameObject);
    }

    [ClientRpc]
    void ExplosionClientRpc()
    {
        AudioSource.PlayClipAtPoint(ammoTypeDetails.explosionSound, transform.position);
        // Only the server spawns the networked effect; clients receive it through the spawn and
        // remove it after eight seconds.
        if (IsServer)
        {
            explosion = Instantiate(ammoTypeDetails.xplosionParticleFX, transform.position, Quaternion.identity);
            explosion.GetComponent<NetworkObject>().Spawn();
            Destroy(explosion.gameObject, 8);
        }
    }

    private void OnDestroy()
    {
        // Only primary projectiles that know their shooter report, so one salvo lowers the count
        // once.
        if (!isFragment && player)
        {
            player.GetComponent<ShootProjectile>().UpdateProjectileAmount();
        }
    }

    [ServerRpc]
    void OnDestroyServerRpc()
    {
    }
}
