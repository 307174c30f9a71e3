/*
 * Most tests start a host through Host and then read the player objects, the timer or the player's
 * health while running simulated time. The first builds a NetworkManager by hand to check that the
 * heads-up and connection buttons start the host and client modes.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Round;

/// <summary>Jobs that run through the Netcode stand-in: starting, spawning, naming, timer, health, transform authority.</summary>
public class NetcodeTests : Scene
{
    [Fact]
    public void HostAndClientButtonsStartTheNetworkManager()
    {
        NetworkManager manager = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        manager.playerPrefab = Engine.Prefab("Player");
        manager.playerPrefab.AddComponent<NetworkObject>();
        Arena.HeadsUp(Arena.Label("Score", "0"));
        var buttons = new GameObject("Buttons");
        // The object is inactive while ConnectionButtons is added and its buttons are set, so the
        // component wakes only on activation, with both buttons already filled in.
        buttons.SetActive(false);
        buttons.AddComponent<ConnectionButtons>().Set("hostBtn", Arena.Child(buttons, "HostBtn").AddComponent<Button>()).Set("clientBtn", Arena.Child(buttons, "ClientBtn").AddComponent<Button>());
        buttons.SetActive(true);
        foreach (var (host, client) in new[] { ("Host", "Client"), ("HostBtn", "ClientBtn") })
        {
            Click(host);
            // A second host click changes nothing: still one host, with id 0 and one connected
            // client.
            Click(host);
            Assert.True(manager.IsHost);
            Assert.Equal(0ul, manager.LocalClientId);
            Assert.Single(manager.ConnectedClientsList);
            manager.Shutdown();
            // A client alone is not a server and lists no connected clients.
            Click(client);
            Assert.True(manager.IsClient && !manager.IsServer);
            Assert.Empty(manager.ConnectedClientsList);
            manager.Shutdown();
        }
    }

    [Fact]
    public void HostsPlayerStandsOnASpawnPointWithItsCameraOn()
    {
        GameObject player = Host();
        // The host's player stands on one of the two spawn points, x -0.5 or 0.5 at z 0.
        Assert.Contains(player.transform.position.x, new[] { -0.5f, 0.5f });
        Assert.Equal(0f, player.transform.position.z);
        Assert.NotNull(GameObject.Find("Camera"));
    }

    [Fact]
    public void EveryPlayerIsNamedAndColouredByIdWhenOneJoins()
    {
        GameObject host = Host();
        host.name = "renamed";
        // A remote client joining renames every player by id, so the host's changed name goes back
        // to Player 0.
        ulong id = NetworkManager.Singleton.ConnectRemoteClient();
        Assert.Equal(1ul, id);
        var clients = NetworkManager.Singleton.ConnectedClientsList;
        Assert.Equal(new[] { "Player 0", "Player 1" }, new[] { clients[0].PlayerObject.name, clients[1].PlayerObject.name });
        Near(new Color(0.5f, 0, 0), host.GetComponentInChildren<Renderer>().material.color);
        // Colours follow the id too; the remote player is not owned locally and gets no camera,
        // leaving one.
        Near(new Color(0, 0.5f, 0.311f), clients[1].PlayerObject.GetComponentInChildren<Renderer>().material.color);
        Assert.False(clients[1].PlayerObject.GetComponent<PlayerController>().IsOwner);
        Assert.Equal(1, Count("Camera"));
    }

    [Fact]
    public void TimerCountsDownTakesAddedTimeAndTimesOutAfterTheLastSecond()
    {
        Host();
        Timer timer = GameObject.Find("Timer").GetComponent<Timer>();
        int timeOuts = 0;
        timer.timeOut.AddListener(() => timeOuts++);
        Assert.Equal("01:00", Label("Timer"));
        Engine.Run(1f);
        Assert.Equal("00:59", Label("Timer"));
        // AddTime adds 3 s: 59 + 3 - 1 = 61 s, which reads 01:01 after the next second.
        timer.AddTime();
        Engine.Run(1f);
        Assert.Equal("01:01", Label("Timer"));
        // With outTime at 1 the label still reads 00:01 after a second and nothing has fired; the
        // time-out fires once in the second after.
        timer.outTime = 1;
        Engine.Run(1f);
        Assert.Equal(("00:01", 0), (Label("Timer"), timeOuts));
        Engine.Run(1f);
        Assert.Equal(1, timeOuts);
    }

    [Fact]
    public void PlayerHealthStartsAt100SpaceTakesTenAndZeroRespawns()
    {
        PlayerHealth health = null;
        string log = Log(() => health = Host().GetComponent<PlayerHealth>());
        Assert.Contains("Vida del jugador ha cambiado: 100", log);
        Input.PressKey(KeyCode.Space);
        Engine.Frame();
        // Space takes 10 points, 100 to 90; from 10 it reaches 0, which restores 100 and moves the
        // player to the respawn point's z.
        Assert.Equal(90, health.health.Value);
        health.health.Value = 10;
        Input.PressKey(KeyCode.Space);
        Engine.Frame();
        Assert.Equal(100, health.health.Value);
        Assert.Equal(GameObject.Find("ReSpawnPoint").transform.position.z, health.transform.position.z);
    }

    [Fact]
    public void ClientNetworkTransformIsNotServerAuthoritative()
    {
        Assert.False(new GameObject("Player").AddComponent<ClientNetworkTransform>().IsServerAuthoritative());
    }
}
