/*
 * Holds each player's current weapon and number of shots in flight as networked state, and fires
 * salvos on the server. OnNetworkSpawn links ammo-count changes to the PlayerController's shoot
 * and add-ammo events and loads the default weapon. The shoot server RPC copies the current type
 * onto the projectile prefab, spawns the salvo, raises the count and schedules a recharge three
 * seconds later. Destroyed projectiles call UpdateProjectileAmount, and the server lowers the
 * count but keeps it at zero or above. SetProjectileType flattens a PickupType into a serializable
 * struct that only the server stores.
 */
using System;
using Unity.Netcode.Components;
using Unity.Netcode;
using UnityEngine;
using TMPro;
using UnityEngine.UIElements;

public class ShootProjectile : NetworkBehaviour
{
    [SerializeField]
    private Transform projectilePrefab;

    [SerializeField]
    private PickupType defaultWeapon;

    [SerializeField]
    private TMP_Text weaponName;

    private Rigidbody rb;

    [SerializeField]
    private int projectileMaxAmount = 3;

    /// <summary>
    /// Only the server writes this value and every client reads it, so type changes made elsewhere
    /// have no network effect.
    /// </summary>
    public NetworkVariable<ProjectileTypeStruct> projectileType = new NetworkVariable<ProjectileTypeStruct>();

    /// <summary>
    /// It rises by one per salvo and falls through both RechargeAmmo and projectile destruction.
    /// </summary>
    private NetworkVariable<int> projectileAmount = new NetworkVariable<int>();


    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        projectileAmount.OnValueChanged += (previousValue, newValue) =>
        {
            // A rising count means a shot was fired; a falling one means ammo came back.
            if (newValue > previousValue)
                GetComponent<PlayerController>().onShoot.Invoke();
            else
                GetComponent<PlayerController>().addAmmo.Invoke();
        };

        // Every instance sets its own label, but only the server instance stores the type.
        SetProjectileType(defaultWeapon);
    }

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    [ServerRpc]
    public void ShootProjectileServerRpc(ServerRpcParams serverRpcParams = default)
    {
        // These assignments write to a new details object on the prefab's component, so every later
        // instance of the prefab inherits these values and earlier ones keep theirs.
        ProjectileMovement projectileMovement = projectilePrefab.GetComponent<ProjectileMovement>();
        projectileMovement.ammoTypeDetails = ScriptableObject.CreateInstance<PickupType>();
        projectileMovement.ammoTypeDetails.impulseVelocity = projectileType.Value.impulseVelocity;
        projectileMovement.ammoTypeDetails.secondarySalvoType = projectileType.Value.secondarySalvoType;
        projectileMovement.ammoTypeDetails.shouldFragment = projectileType.Value.shouldFragment;
        projectileMovement.ammoTypeDetails.secondarySalvoCount = projectileType.Value.secondarySalvoCount;

        {
            projectileMovement.ammoTypeDetails.explosionSound = projectileType.Value.explosionSound;
            projectileMovement.ammoTypeDetails.xplosionParticleFX = projectileType.Value.xplosionParticleFX;
            projectileMovement.ammoTypeDetails.explosionRadius = projectileType.Value.explosionRadius;
            projectileMovement.ammoTypeDetails.explosionStrength = projectileType.Value.explosionStrength;
            projectileMovement.ammoTypeDetails.damage = projectileType.Value.damage;
        }


        // With initialSalvoCount 3, three projectiles spawn and only the first is primary, so only
        // the first reports back when it is destroyed.
        for (int i = 0; i < projectileType.Value.initialSalvoCount; i++)
        {
            Quaternion rotation;
            // A single shot flies straight; in a salvo each shot gets up to 2 degrees of random
            // yaw plus a fixed 1-degree tilt on x and z.
            if(projectileType.Value.initialSalvoCount <= 1)
                rotation = rb.transform.rotation;
            else
                rotation = rb.transform.rotation * Quaternion.Euler(new Vector3(1, UnityEngine.Random.Range(-2f, 2f), 1));
            // Shots start 1.25 units up and one unit forward from the shooter's body.
            Transform projectile = Instantiate(projectilePrefab, rb.transform.position + new Vector3(0, 1.25f, 0) + rb.transform.forward, rotation);
            projectile.GetComponent<ProjectileMovement>().isFragment = i > 0;
            projectile.GetComponent<NetworkObject>().Spawn();
            // The shooter is assigned after Spawn and only on the server's instance.
            projectile.GetComponent<ProjectileMovement>().player = this;
        }
       
        projectileAmount.Value += 1;
        ShootProjectileClientRpc();
        // The recharge is called by name and lowers the count independently of projectile
        // destruction.
        Invoke("RechargeAmmo", 3);
    }

    [ClientRpc]
    void ShootProjectileClientRpc()
    {
    }

    public void UpdateProjectileAmount()
    {
        Debug.Log("Update projectile amount");

        // The client's current value is sent and the server decrements that copy: a value of 2
        // here becomes 1.
        UpdateProjectileAmountServerRpc(projectileAmount.Value);
    }

    [ServerRpc]
    void UpdateProjectileAmountServerRpc(int _projectileAmount, ServerRpcParams serverRpcParams = default)
    {
        Debug.Log("Client id: " + serverRpcParams.Receive.SenderClientId);

        _projectileAmount--;

        // Clamping stops an extra report from pushing the count below zero.
        if (_projectileAmount < 0)
            _projectileAmount = 0;

        projectileAmount.Value = _projectileAmount;

        // The reply goes only to the client that sent the request.
        ClientRpcParams clientRpcParams = new ClientRpcParams
        {
            Send = new ClientRpcSendParams
            {
                TargetClientIds = new ulong[] { serverRpcParams.Receive.SenderClientId }
            }
        };
        UpdateProjectileAmountClientRpc(_projectileAmount, clientRpcParams);
    }

    [ClientRpc]
    private void UpdateProjectileAmountClientRpc(int _projectileAmount, ClientRpcParams clientRpcParams = default)
    {
        Debug.Log("Projectile amount: " + _projectileAmount);
    }

    public void SetProjectileType(PickupType newType)
    {
        ProjectileTypeStruct projectileTypeStruct = new ProjectileTypeStruct()
        {
            pickupMesh = newType.pickupMesh,
            pickupName = newType.pickupName,
            initialSalvoCount = newType.initialSalvoCount,
            shouldFragment = newType.shouldFragment,
            secondarySalvoCount = newType.secondarySalvoCount,
            secondarySalvoType = newType.secondarySalvoType,
            explosionStrength = newType.explosionStrength,
            explosionRadius = newType.explosionRadius,
            impulseVelocity = newType.impulseVelocity,
            damage = newType.damage,
            xplosionParticleFX = newType.xplosionParticleFX,
            explosionSound = newType.explosionSound
        };
        // Clients skip the write because the variable is server-written, and they only update the
        // weapon label.
        if (IsServer) projectileType.Value = projectileTypeStruct;
        weaponName.text = newType.pickupName;
    }

    public string GetProjectileType()
    {
        return projectileType.Value.pickupName;
    }

    public int GetAmmoCount()
    {
        return projectileAmount.Value;
    }

    public int GetMaxAmmocount()
    {
        return projectileMaxAmount;
    }

    void RechargeAmmo()
    {
        // It decrements first, then resets to zero if the result went negative.
        projectileAmount.Value--;
        if (projectileAmount.Value < 0)
            projectileAmount.Value = 0;
    }

    /// <summary>
    /// Copies a PickupType's fields so the weapon can be held in a NetworkVariable, serialized as a
    /// raw memory copy.
    /// </summary>
    public struct ProjectileTypeStruct : INetworkSerializeByMemcpy
    {
        public Mesh pickupMesh;

        public string pickupName;

        public int initialSalvoCount;

        public bool shouldFragment;

        public int secondarySalvoCount;

        public PickupType secondarySalvoType;

        public float explosionStrength;

        public float explosionRadius;

        public float impulseVelocity;

        public int damage;

        public Transform xplosionParticleFX;

        public AudioClip explosionSound;
    }
}
