/*
 * Checks movement, jumping, falling, the game-over zone, the gravity inversion field and detached
 * limbs by building small scenes, running the engine for set times and asserting on positions,
 * velocities, animator flags and spawned objects. Times and expected values are paired: each
 * Engine.Run duration is chosen so that a rate, a delay or a lifetime must have taken effect, or
 * must not yet have.
 */
using UnityEngine;
using Xunit;
using static Round;

/// <summary>Jobs that run through the physics stand-in: moving, jumping, falling, zones, gravity fields, detaching limbs.</summary>
public class PhysicsTests : Scene
{
    /// <summary>
    /// Builds a bare object with a Rigidbody and BoxCollider at the given position; the tests use
    /// it as a crate and, once tagged, as the player.
    /// </summary>
    static GameObject Crate(Vector3 position)
    {
        var crate = new GameObject("Crate");
        crate.transform.position = position;
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<BoxCollider>();
        return crate;
    }

    [Fact]
    public void PlayerMovesAlongItsFacingTurnsAndTheCameraFollowsTheMouseWhileStill()
    {
        GameObject player = Host();
        Animator leg = GameObject.Find("legL").GetComponent<Animator>();
        Transform cameraOrigin = GameObject.Find("CameraOrigin").transform;
        // With Mouse X held at 1, the expected 30 degrees after 0.06 s works out to 500 degrees
        // per second of camera yaw.
        Input.SetAxis("Mouse X", 1);
        Engine.Run(0.06f);
        Near(30, cameraOrigin.eulerAngles.y, 0.1f);
        Assert.False(leg.GetBool("IsMoving"));
        float x = player.transform.position.x;
        Input.SetAxis("Vertical", 1);
        Engine.Run(1f);
        // Forward input for 1 s must leave x exactly unchanged and bring z, rounded to one
        // decimal, to 5, so the player moves 5 units per second along its facing.
        Assert.Equal((x, 5f), (player.transform.position.x, (float)System.Math.Round(player.transform.position.z, 1)));
        Assert.True(leg.GetBool("IsMoving"));
        // Mouse X is still 1 here, yet the yaw ends within 0 to 5 degrees, so the mouse turns the
        // camera only while the player stands still.
        Assert.InRange(cameraOrigin.eulerAngles.y, 0f, 5f);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 1);
        Engine.Run(0.2f);
        // Horizontal input for 0.2 s gives 100 degrees, again 500 degrees per second, and turning
        // alone leaves IsMoving false.
        Near(100, player.transform.eulerAngles.y, 0.1f);
        Assert.False(leg.GetBool("IsMoving"));
    }

    [Fact]
    public void JumpPushesUpWithItsSoundOnTheGroundAndNothingInTheAir()
    {
        GameObject player = Host();
        // Gives the player time to land so the first jump starts from the ground.
        Engine.Run(0.2f);
        Input.PressButton("Jump");
        Engine.Frame();
        Near(5, player.GetComponent<Rigidbody>().velocity.y);
        Assert.Equal("Jump", GameObject.Find("One shot audio").GetComponent<AudioSource>().clip.name);
        Engine.Run(0.2f);
        float falling = player.GetComponent<Rigidbody>().velocity.y;
        Input.PressButton("Jump");
        Engine.Frame();
        // The mid-air press must change the velocity only by one 0.02 s step of gravity, with no
        // jump impulse added.
        Near(falling - 9.81f * 0.02f, player.GetComponent<Rigidbody>().velocity.y, 0.001f);
        // A single one-shot audio object means the mid-air press played no second sound.
        Assert.Equal(1, Count("One shot audio"));
    }

    [Fact]
    public void FallingDestroysACrateAndSendsTheOwnersPlayerToASpawnPoint()
    {
        GameObject player = Host();
        GameObject crate = Crate(new Vector3(30, 0, 5));
        player.transform.position = new Vector3(30, 0, 0);
        Engine.Run(3f);
        Assert.True(crate == null);
        // After falling for 3 s the player must stand at one of the two spawn x positions, with a
        // vertical speed between -1 and 0.
        Assert.Contains(player.transform.position.x, new[] { -0.5f, 0.5f });
        Assert.InRange(player.GetComponent<Rigidbody>().velocity.y, -1f, 0f);
    }

    [Fact]
    public void GameOverZoneMovesWhatEntersToItsRespawnPointOnTheServer()
    {
        Arena.Open();
        GameObject crate = Crate(new Vector3(15, 0.5f, 0));
        Engine.Run(0.1f);
        // Before hosting, the zone leaves the crate where it is.
        Assert.Equal(15f, crate.transform.position.x);
        Click("Host");
        // Moving the crate out to x 25 for a frame and back to x 15 makes it enter the zone again
        // after hosting.
        crate.transform.position = new Vector3(25, 0.5f, 0);
        Engine.Frame();
        crate.transform.position = new Vector3(15, 0.5f, 0);
        Engine.Frame();
        Assert.Equal(-3f, crate.transform.position.z);
    }

    [Fact]
    public void ThreeLocksMakeOneFieldAtThePlayerThatLiftsBodiesForThreeSeconds()
    {
        var floor = new GameObject("Floor");
        floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
        // Tagged Player so the field is placed at its x of 2.
        GameObject player = Crate(new Vector3(2, 1, 0));
        player.tag = "Player";
        GameObject crate = Crate(new Vector3(2.5f, 1, 0.5f));
        GravityInverter inverter = new GameObject("GravityInverter").AddComponent<GravityInverter>().Set("gravityInversionField", Arena.Field());
        Engine.Run(0.1f);
        inverter.AddTargetLock();
        inverter.AddTargetLock();
        Assert.Null(GameObject.Find("GravityInversionField(Clone)"));
        // The field appears only on the third lock.
        inverter.AddTargetLock();
        GameObject field = GameObject.Find("GravityInversionField(Clone)");
        Assert.Equal(2f, field.transform.position.x);
        Engine.Run(1f);
        Assert.True(crate.transform.position.y > 1f);
        Assert.True(field.GetComponent<AudioSource>().isPlaying);
        Assert.NotNull(GameObject.Find("FieldParticles(Clone)"));
        // Together with the earlier 1 s, this passes the three-second lifetime.
        Engine.Run(2.1f);
        Assert.True(field == null);
    }

    [Fact]
    public void DetachedLimbsGetBodiesFlyAndAreGoneAfterDespawnTime()
    {
        CharacterAnimator character = Arena.Character(new GameObject("Character"), out _);
        character.DetachAllLimbs();
        character.ToggleIsMoving(true);
        foreach (string part in new[] { "body", "legL", "legR", "armL", "armR" })
        {
            var limb = (GameObject)character.Get(part);
            Assert.NotNull(limb.GetComponent<Collider>());
            Assert.True(limb.GetComponent<Rigidbody>().velocity.magnitude > 0);
            // A limb with no Animator counts as not moving, and toggling IsMoving after detaching
            // must leave every limb false.
            Assert.False(limb.GetComponent<Animator>()?.GetBool("IsMoving") ?? false);
        }
        Engine.Run(2.9f);
        Assert.True((GameObject)character.Get("legL") != null);
        // Limbs still exist at 2.9 s and are gone by 3.1 s, so the despawn time lies between them.
        Engine.Run(0.2f);
        Assert.True((GameObject)character.Get("legL") == null && (GameObject)character.Get("body") == null);
    }
}
