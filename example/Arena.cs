using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scene's part, as the editor's scene and prefabs would hold it: builds the arena from the
/// components of src/, wired as the inspector would, and registers it under its name.
/// </summary>
public static class Arena
{
    public const string Level = "Arena";

    /// <summary>The NetworkManager, kept across loads, and the arena loaded.</summary>
    public static NetworkManager Open()
    {
        NetworkManager manager = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        SceneManager.Register(Level, Build);
        SceneManager.LoadScene(Level);
        return manager;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    public static TMP_Text Label(string name, string text, GameObject parent = null)
    {
        GameObject go = parent == null ? new GameObject(name) : Child(parent, name);
        TMP_Text label = go.AddComponent<TMP_Text>();
        label.text = text;
        return label;
    }

    public static PickupType Weapon(string name, int salvo, PickupType fragmentsInto = null)
    {
        var weapon = ScriptableObject.CreateInstance<PickupType>();
        weapon.name = name + "Type";
        weapon.pickupName = name;
        weapon.initialSalvoCount = salvo;
        weapon.shouldFragment = fragmentsInto != null;
        weapon.secondarySalvoType = fragmentsInto;
        weapon.secondarySalvoCount = 2;
        weapon.impulseVelocity = 2f;
        weapon.explosionStrength = 30f;
        weapon.explosionSound = new AudioClip { name = "Boom" };
        weapon.xplosionParticleFX = Engine.Prefab("Explosion").transform;
        weapon.xplosionParticleFX.gameObject.AddComponent<ParticleSystem>();
        weapon.xplosionParticleFX.gameObject.AddComponent<NetworkObject>();
        return weapon;
    }

    /// <summary>A body with four limbs, each with an Animator, under the root.</summary>
    public static CharacterAnimator Character(GameObject root, out Renderer body)
    {
        var animator = root.AddComponent<CharacterAnimator>();
        body = Child(root, "Body", new Vector3(0, 1, 0)).AddComponent<MeshRenderer>();
        animator.Set("body", body.gameObject);
        foreach (string limb in new[] { "legL", "legR", "armL", "armR" })
        {
            GameObject part = Child(root, limb, new Vector3(limb.EndsWith("L") ? -0.3f : 0.3f, limb.StartsWith("leg") ? 0.8f : 1.6f, 0));
            part.AddComponent<Animator>();
            animator.Set(limb, part);
        }
        return animator;
    }

    public static GameObject Projectile()
    {
        GameObject projectile = Engine.Prefab("Projectile");
        projectile.AddComponent<ProjectileMovement>().ammoTypeDetails = ScriptableObject.CreateInstance<PickupType>();
        projectile.AddComponent<Rigidbody>();
        projectile.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        projectile.AddComponent<NetworkObject>();
        return projectile;
    }

    public static GameObject Player(GameObject projectile, PickupType weapon, TMP_Text weaponLabel, AmmoCalculator ammo)
    {
        GameObject player = Engine.Prefab("Player");
        player.tag = "Player";
        GameObject cameraOrigin = Child(player, "CameraOrigin", new Vector3(0, 2, 0));
        Camera camera = Child(cameraOrigin, "Camera", new Vector3(0, 1, -4)).AddComponent<Camera>();
        CharacterAnimator animator = Character(player, out _);
        ShootProjectile shooter = player.AddComponent<ShootProjectile>().Set("projectilePrefab", projectile.transform).Set("defaultWeapon", weapon).Set("weaponName", weaponLabel);
        PlayerController controller = player.AddComponent<PlayerController>().Set("cameraOrigin", cameraOrigin).Set("cameraHolder", camera)
            .Set("jumpSound", new AudioClip { name = "Jump" }).Set("characterAnimator", animator).Set("weapon", shooter);
        controller.onShoot.AddListener(ammo.ReduceAmmoCount);
        controller.addAmmo.AddListener(ammo.AddAmmoCount);
        player.AddComponent<PlayerHealth>();
        player.AddComponent<SpawnInfo>();
        player.AddComponent<ClientNetworkTransform>();
        player.AddComponent<NetworkObject>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        return player;
    }

    public static GameObject Enemy(EnemyType type)
    {
        GameObject enemy = Engine.Prefab("Enemy");
        enemy.tag = "Enemy";
        CharacterAnimator animator = Character(enemy, out Renderer body);
        body.material.color = new Color(0.8f, 0.2f, 0.2f);
        Slider bar = Child(enemy, "HealthBar", new Vector3(0, 2.2f, 0)).AddComponent<Slider>();
        bar.value = 1;
        enemy.AddComponent<EnemyController>().Set("enemyType", type).Set("characterAnimator", animator).Set("healthBar", bar).Set("meshRenderer", body);
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        return enemy;
    }

    public static GameObject Field()
    {
        GameObject field = Engine.Prefab("GravityInversionField");
        field.AddComponent<AudioSource>();
        field.AddComponent<GravityInversionField>().Set("playerParticleFX", Engine.Prefab("FieldParticles").AddComponent<ParticleSystem>())
            .Set("inversionFieldSoundFX", new AudioClip { name = "Inversion" });
        return field;
    }

    public static EnemyType Grunt()
    {
        var type = ScriptableObject.CreateInstance<EnemyType>();
        type.targetLockDistance = 2.5f;
        type.attackDuration = 2f;
        type.maxDetectionDistance = 14f;
        type.maxSpeed = 2f;
        type.jumpForce = 4f;
        type.health = 6;
        return type;
    }

    static T Networked<T>(string name, Vector3 position) where T : NetworkBehaviour, new()
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<NetworkObject>();
        return go.AddComponent<T>();
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>The heads-up, inactive while it is wired, as a scene file would load it.</summary>
    public static UI_HeadsUp HeadsUp(TMP_Text scoreLabel)
    {
        GameObject hud = new GameObject("HeadsUp");
        hud.SetActive(false);
        UI_HeadsUp headsUp = hud.AddComponent<UI_HeadsUp>().Set("hostButton", Child(hud, "Host").AddComponent<Button>())
            .Set("clientButton", Child(hud, "Client").AddComponent<Button>()).Set("startCamera", Child(hud, "StartCamera").AddComponent<Camera>())
            .Set("headsUpCanvas", hud.AddComponent<Canvas>()).Set("headsUpHeader", Label("Header", "Arena", hud))
            .Set("headsUpText", Label("Text", "Fight until the time runs out.", hud)).Set("scoreText", scoreLabel).Set("playButtonText", Label("PlayText", "Play", hud));
        hud.SetActive(true);
        return headsUp;
    }

    /// <summary>The arena's content: what the editor's scene holds.</summary>
    public static void Build()
    {
        GameObject floor = new GameObject("Floor");
        floor.transform.position = new Vector3(0, -0.5f, 10);
        Box(floor, new Vector3(40, 1, 60), false);

        SpawnPoints spawnPoints = new GameObject("SpawnPoints").AddComponent<SpawnPoints>();
        spawnPoints.Set("points", new[] { Child(spawnPoints.gameObject, "A", new Vector3(-0.5f, 0, 0)).transform, Child(spawnPoints.gameObject, "B", new Vector3(0.5f, 0, 0)).transform });
        GameObject respawn = new GameObject("ReSpawnPoint");
        respawn.transform.position = new Vector3(0, 0, -3);

        PickupType blaster = Weapon("Blaster", 1);
        PickupType cluster = Weapon("Cluster", 2, blaster);
        Pickup pickup = Networked<Pickup>("Pickup", new Vector3(0, 0, 3));
        Box(pickup.gameObject, new Vector3(1, 2, 1), true).center = new Vector3(0, 1, 0);
        pickup.Set("type", cluster).Set("meshFilter", pickup.gameObject.AddComponent<MeshFilter>()).Set("pickupSound", new AudioClip { name = "Pickup" });

        TMP_Text scoreLabel = Label("Score", "0");
        ScoreCalculator score = scoreLabel.gameObject.AddComponent<ScoreCalculator>().Set("scoreText", scoreLabel);
        Timer timer = Networked<Timer>("Timer", Vector3.zero);
        timer.Set("t_Time", timer.gameObject.AddComponent<TMP_Text>());
        TMP_Text ammoLabel = Label("Ammo", "3");
        AmmoCalculator ammo = ammoLabel.gameObject.AddComponent<AmmoCalculator>().Set("counter", ammoLabel);
        NetworkManager.Singleton.playerPrefab = Player(Projectile(), blaster, Label("Weapon", ""), ammo);

        GameObject spawners = new GameObject("Spawners");
        spawners.SetActive(false);
        GravityInverter inverter = Child(spawners, "GravityInverter").AddComponent<GravityInverter>().Set("gravityInversionField", Field());
        GameObject enemy = Enemy(Grunt());
        foreach (float x in new[] { -4f, 0f, 4f })
        {
            Child(spawners, "EnemySpawner", new Vector3(x, 0, 16 - Mathf.Abs(x) / 4)).AddComponent<EnemySpawner>().Set("enemy", enemy)
                .Set("spawnFX", Engine.Prefab("SpawnFX").AddComponent<ParticleSystem>()).Set("maxSpawnDistance", 12f)
                .Set("gravityInverter", inverter).Set("scoreCalculator", score).Set("timer", timer).Set("spawnSound", new AudioClip { name = "Spawn" });
        }

        GameManager gameManager = Networked<GameManager>("GameManager", Vector3.zero);
        Box(Networked<FallToDeath>("FallToDeath", new Vector3(0, -30, 0)).gameObject, new Vector3(500, 1, 500), true);
        GameOver gameOver = Networked<GameOver>("GameOverZone", new Vector3(15, 0, 0));
        gameOver.respawn = respawn.transform;
        Box(gameOver.gameObject, new Vector3(2, 2, 2), true);

        GameObject platform = new GameObject("Platform");
        platform.transform.position = new Vector3(-12, 0, 0);
        platform.AddComponent<Rigidbody>().isKinematic = true;
        Box(platform, new Vector3(3, 0.5f, 3), false);
        platform.AddComponent<MeshRenderer>();
        var ice = ScriptableObject.CreateInstance<SurfaceMaterialType>();
        ice.materialColor = new Color(0.6f, 0.8f, 1f);
        ice.physicMaterial = new PhysicMaterial { name = "Ice" };
        platform.AddComponent<MaterialColorSwitcher>().Set("SurfaceMaterialType", ice);
        platform.AddComponent<PlatformMovement>().Set("destinationReference", new GameObject("PlatformEnd") { transform = { position = new Vector3(-12, 0, 8) } });

        Child(new GameObject("ColorTry"), "Mesh").AddComponent<MeshRenderer>();
        GameObject.Find("ColorTry").AddComponent<ColorTry>().hue = 0.6f;
        new GameObject("Fade").AddComponent<UI_Fade>().Set("fadeimage", GameObject.Find("Fade").AddComponent<RawImage>());

        UI_HeadsUp headsUp = HeadsUp(scoreLabel);
        var host = (Button)headsUp.Get("hostButton");
        host.onClick.AddListener(gameManager.OnResume);
        host.onClick.AddListener(() => headsUp.ToggleCanvasVisibility(false));
        host.onClick.AddListener(() => spawners.SetActive(true));
        Child(headsUp.gameObject, "Quit").AddComponent<Button>().onClick.AddListener(gameManager.QuitGame);

        timer.timeOut.AddListener(gameManager.SetShouldReset);
        timer.timeOut.AddListener(gameManager.PauseGame);
        timer.timeOut.AddListener(() => headsUp.SetHeadsUpText(false));
        timer.timeOut.AddListener(() => headsUp.ToggleCanvasVisibility(true));
    }
}
