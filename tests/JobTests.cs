/*
 * The tests mostly start a host through Host, after which the arena's Timer, GravityInverter,
 * HeadsUp and enemy spawners are in place, then drive the game by pressing inputs, invoking
 * components' events and running simulated seconds. Objects are found by the names clones get,
 * such as Enemy(Clone), and some are renamed once seen so that the next GameObject.Find returns
 * another one.
 */
using System;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Round;
using Object = UnityEngine.Object;

/// <summary>Jobs that rest on the joins mended in src/: shooting, projectiles, pickups, enemies, game over, scenes, platform.</summary>
public class JobTests : Scene
{
    /// <summary>
    /// Spawners produce nothing while the player stays at its start, so the player is moved to z 6
    /// and 1.1 s is run; the spawner test then counts 3 enemies.
    /// </summary>
    static EnemyController EnemyNearPlayer(GameObject player)
    {
        player.transform.position = new Vector3(0, 0, 6);
        Engine.Run(1.1f);
        return GameObject.Find("Enemy(Clone)").GetComponent<EnemyController>();
    }

    static Animator Limb(EnemyController enemy, string limb)
    {
        return ((GameObject)enemy.Get("characterAnimator").Get(limb)).GetComponent<Animator>();
    }

    [Fact]
    public void ShootingSpendsAmmoUpToTheMaximumAndTheLabelFollowsTheCount()
    {
        Host();
        Assert.Equal(("Blaster", "3"), (Label("Weapon"), Label("Ammo")));
        for (int shot = 0; shot < 4; shot++)
        {
            // Each press is read on the following frame; the fourth finds the count at 0 and
            // spawns nothing, and 4 s later every projectile is gone and the count is back at 3.
            Input.PressButton("Fire1");
            Engine.Frame();
        }
        Assert.Equal((3, "0"), (Count("Projectile(Clone)"), Label("Ammo")));
        Engine.Run(4f);
        Assert.Equal((0, "3"), (Count("Projectile(Clone)"), Label("Ammo")));
    }

    [Fact]
    public void FragmentingSalvoSpreadsExplodesPushesDamagesAndSplits()
    {
        GameObject player = Host();
        PickupType cluster = Arena.Weapon("Cluster", 2, Arena.Weapon("Blaster", 1));
        cluster.secondarySalvoCount = 3;
        cluster.damage = 3;
        player.GetComponent<ShootProjectile>().SetProjectileType(cluster);
        Slider health = Object.Instantiate(Arena.Enemy(Arena.Grunt()), new Vector3(0, 0, 9), Quaternion.identity).GetComponentInChildren<Slider>();
        GameObject crate = new GameObject("Crate");
        crate.transform.position = new Vector3(2, 0.5f, 7);
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<BoxCollider>();
        Input.PressButton("Fire1");
        Engine.Frame();
        GameObject first = GameObject.Find("Projectile(Clone)");
        // Renaming the first projectile makes Find return the second, whose forward must differ
        // from the first's, so the salvo spreads; the name is then put back.
        first.name = "first";
        Assert.True(Vector3.Distance(first.transform.forward, GameObject.Find("Projectile(Clone)").transform.forward) > 0.001f);
        first.name = "Projectile(Clone)";
        player.GetComponent<ShootProjectile>().SetProjectileType(Arena.Weapon("Blaster", 1));
        Input.PressButton("Fire1");
        Engine.Run(3.1f);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.True(crate.GetComponent<Rigidbody>().velocity.magnitude > 0);
        // A null bar means the enemy was destroyed, since a destroyed Unity object compares equal
        // to null; otherwise the hit must have taken at least half its health.
        Assert.True(health == null || health.value <= 0.5f);
        var sideways = new List<float>();
        // Each fragment found is renamed to fragment, so the next Find returns another and
        // Count("fragment") can track them later; the loop ends when none is left.
        for (GameObject f; (f = GameObject.Find("Projectile(Clone)(Clone)")) != null; f.name = "fragment")
        {
            sideways.Add(f.GetComponent<Rigidbody>().velocity.x);
        }
        // Six fragments are expected with secondarySalvoCount at 3, and at least one moves
        // sideways faster than 1 along x.
        Assert.Equal(6, sideways.Count);
        Assert.Contains(sideways, x => x > 1);
        Engine.Run(3.1f);
        Assert.Equal(0, Count("fragment"));
        Engine.Run(8f);
        Assert.Equal(0, Count("Explosion(Clone)"));
    }

    [Fact]
    public void PickupGivesAnotherWeaponHidesForTenSecondsAndLeavesTheSameWeaponAlone()
    {
        GameObject player = Host();
        // Moving to z 3 brings the player to the pickup; one frame swaps the weapon to Cluster and
        // plays the Pickup clip.
        player.transform.position = new Vector3(0, 0, 3);
        Engine.Frame();
        Assert.Equal("Cluster", Label("Weapon"));
        Assert.Equal("Pickup", GameObject.Find("One shot audio").GetComponent<AudioSource>().clip.name);
        // The pickup is still hidden at 9.9 s and back by 10.9 s, bracketing the ten seconds.
        Engine.Run(9.9f);
        Assert.Null(GameObject.Find("Pickup"));
        Engine.Run(1f);
        Assert.NotNull(GameObject.Find("Pickup"));
    }

    [Fact]
    public void SpawnersSpawnNearThePlayerTiedToInverterScoreAndTimerAndRespawnAfterDeath()
    {
        GameObject player = Host();
        // Two seconds at the start spawn nothing; only with the player near do the spawners fill
        // to 3.
        Engine.Run(2f);
        Assert.Equal(0, Count("Enemy(Clone)"));
        EnemyController enemy = EnemyNearPlayer(player);
        Assert.Equal(3, Count("Enemy(Clone)"));
        var inverter = GameObject.Find("GravityInverter").GetComponent<GravityInverter>();
        var timer = GameObject.Find("Timer").GetComponent<Timer>();
        int locks = (int)inverter.Get("targets");
        float time = timer.outTime;
        // Invoking the enemy's events directly checks their wiring: 7 points reach the score
        // label, a lock adds one inverter target, and a death adds 3 s.
        enemy.addScore.Invoke(7);
        enemy.targetLockAcquiredEvent.Invoke();
        enemy.onDeathAddTime.Invoke();
        Assert.Equal(("7", locks + 1, time + 3), (Label("Score"), (int)inverter.Get("targets"), timer.outTime));
        Object.Destroy(enemy.gameObject);
        // One enemy gone leaves 2 at 0.9 s, and its replacement arrives within 3.1 s of the death.
        Engine.Run(0.9f);
        Assert.Equal(2, Count("Enemy(Clone)"));
        Engine.Run(2.2f);
        Assert.Equal(3, Count("Enemy(Clone)"));
    }

    [Fact]
    public void EnemyChasesLocksOnJumpsAndChecksAgainAfterTheAttack()
    {
        GameObject player = Host();
        // The enemy starts at the player's x and at z 8, straight ahead of the player at z 0.
        var enemy = Object.Instantiate(Arena.Enemy(Arena.Grunt()), new Vector3(player.transform.position.x, 0, 8), Quaternion.identity).GetComponent<EnemyController>();
        int locks = 0, losses = 0;
        enemy.targetLockAcquiredEvent.AddListener(() => locks++);
        enemy.targetLockLostEvent.AddListener(() => losses++);
        Engine.Run(1f);
        Near(6, enemy.transform.position.z, 0.1f);
        Assert.True(Limb(enemy, "legL").GetBool("IsMoving"));
        float highest = 0;
        // Over 200 frames it locks on, jumps above 0.3 with raised hands, loses the lock and locks
        // on again: 2 locks and 1 loss.
        for (int frame = 0; frame < 200; frame++)
        {
            Engine.Frame();
            highest = Math.Max(highest, enemy.transform.position.y);
        }
        Assert.Equal((2, 1), (locks, losses));
        Assert.True(highest > 0.3f && Limb(enemy, "armL").GetBool("RaiseHands"));
    }

    [Fact]
    public void EnemyLosesHealthScoresDarkensAndDiesWithLimbsTimeAndRespawn()
    {
        EnemyController enemy = EnemyNearPlayer(Host());
        var timer = GameObject.Find("Timer").GetComponent<Timer>();
        float time = timer.outTime;
        GameObject leg = Limb(enemy, "legL").gameObject;
        Slider bar = (Slider)enemy.Get("healthBar");
        // One point of damage gives 11 score, leaves 5/6 of the bar and darkens the red channel
        // from 0.8 in the same proportion, 0.8 × 5/6 ≈ 0.667.
        enemy.UpdateHealth(1);
        Assert.Equal("11", Label("Score"));
        Near(5f / 6, bar.value);
        Near(0.8f * 5 / 6, ((Renderer)enemy.Get("meshRenderer")).material.color.r);
        Assert.True(leg.GetComponent<Animator>().GetBool("ReceiveHit"));
        // Five more empties the bar: after a frame the score reads 167, 156 more, and the timer
        // has gained 3 s.
        enemy.UpdateHealth(5);
        Engine.Frame();
        Assert.Equal(("167", time + 3), (Label("Score"), timer.outTime));
        Assert.True(enemy == null && bar.gameObject == null && leg != null && leg.transform.parent == null && leg.GetComponent<Rigidbody>() != null);
        Assert.Equal(2, Count("Enemy(Clone)"));
        Engine.Run(3f);
        Assert.Equal(3, Count("Enemy(Clone)"));
    }

    [Fact]
    public void TimeOutShowsGameOverPausedAndRetryReloadsTheLevelPausedWithNetworkingDown()
    {
        Host();
        // With outTime at 1 the timer runs out within 2.1 s; the score is still 0, so the lowest
        // tier shows.
        GameObject.Find("Timer").GetComponent<Timer>().outTime = 1;
        Engine.Run(2.1f);
        GameObject headsUp = GameObject.Find("HeadsUp");
        Assert.Equal(("Game over", "You didn't even try, did you?", "Retry"), (Label("Header"), Label("Text"), Label("PlayText")));
        Assert.True(headsUp.GetComponent<Canvas>().enabled && GameObject.Find("StartCamera") != null && Time.timeScale == 0);
        // Clicking Host reloads the Arena scene; after one frame the old heads-up is destroyed,
        // networking is down and the new scene begins paused.
        Assert.Contains("Loaded the Arena scene on server-(0).", Log(() => Click("Host")));
        Engine.Frame();
        Assert.True(headsUp == null);
        Assert.Equal(("Arena", "Play"), (Label("Header"), Label("PlayText")));
        Assert.False(NetworkManager.Singleton.IsServer || NetworkManager.Singleton.IsClient);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void GameManagerPausesResumesAndQuits()
    {
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        Engine.Frame();
        // After the first frame the game is paused, with time stopped, audio paused and the cursor
        // free; OnResume reverses all three and locks the cursor.
        Assert.Equal((0f, true, CursorLockMode.None), (Time.timeScale, AudioListener.pause, Cursor.lockState));
        manager.OnResume();
        Assert.Equal((1f, false, CursorLockMode.Locked), (Time.timeScale, AudioListener.pause, Cursor.lockState));
        manager.QuitGame();
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void SceneLoadedThroughTheNetworkSceneManagerIsLoggedAndUnloads()
    {
        Host();
        // The Extra scene's content is the code registered here, so loading it creates Extra crate
        // and unloading must destroy it.
        SceneManager.Register("Extra", () => new GameObject("Extra crate"));
        var manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        string log = Log(() => NetworkManager.Singleton.SceneManager.LoadScene("Extra", LoadSceneMode.Additive));
        Assert.Contains("Loaded the Extra scene on server-(0).", log);
        Assert.Contains("Load event completed", log);
        Assert.True(manager.SceneIsLoaded);
        Assert.Contains("Unloaded the Extra scene on server-(0).", Log(manager.UnloadScene));
        Assert.Null(GameObject.Find("Extra crate"));
        Assert.False(manager.SceneIsLoaded);
    }

    [Fact]
    public void PlatformGoesToItsDestinationAndBackAndNoFurther()
    {
        var platform = new GameObject("Platform");
        platform.AddComponent<Rigidbody>().isKinematic = true;
        var end = new GameObject("End");
        // The end point is at x 2.95; the platform goes there and back, overshooting by at most
        // 0.1 past it and 0.15 below its start.
        end.transform.position = new Vector3(2.95f, 0, 0);
        platform.AddComponent<PlatformMovement>().Set("destinationReference", end);
        var still = new GameObject("Still");
        still.AddComponent<Rigidbody>().isKinematic = true;
        still.AddComponent<PlatformMovement>();
        float min = 0, max = 0;
        for (int frame = 0; frame < 250; frame++)
        {
            Engine.Frame();
            min = Math.Min(min, platform.transform.position.x);
            max = Math.Max(max, platform.transform.position.x);
        }
        Assert.InRange(min, -0.15f, 0f);
        Assert.InRange(max, 2.95f, 3.05f);
        Assert.Equal(Vector3.zero, still.transform.position);
    }
}
