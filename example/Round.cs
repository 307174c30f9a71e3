using System;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>What the heads-up showed when the time ran out.</summary>
public class Round
{
    public string Header;
    public string Text;
    public int Score;

    public static string Label(string name)
    {
        return GameObject.Find(name).GetComponent<TMP_Text>().text;
    }

    public static void Click(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Clicks Host, walks forward and fires now and then until the time runs out, then clicks
    /// Retry and Quit. Prints the labels every five seconds of game time.
    /// </summary>
    public static Round Play(Action<string> print)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Arena.Open();
        Engine.Run(0.5f);
        Click("Host");
        float nextShot = 1f, nextPrint = 0f;
        while (Label("Header") != "Game over")
        {
            GameObject player = GameObject.FindWithTag("Player");
            Input.SetAxis("Vertical", player.transform.position.z < 6 ? 1 : 0);
            if (Time.time >= nextShot)
            {
                Input.PressButton("Fire1");
                nextShot += 3f;
            }
            if (Time.time >= nextPrint)
            {
                print($"[{Time.time:F0} s] timer {Label("Timer")}, score {Label("Score")}, ammo {Label("Ammo")}, weapon {Label("Weapon")}");
                nextPrint += 5f;
            }
            Engine.Frame();
        }
        var round = new Round { Header = Label("Header"), Text = Label("Text"), Score = int.Parse(Label("Score")) };
        print($"Heads-up: {round.Header} / {round.Text} / button {Label("PlayText")}; paused: {Time.timeScale == 0}");
        Click("Host");
        Engine.Run(1f);
        print($"After Retry: level {SceneManager.GetActiveScene().name}, heads-up {Label("Header")}, paused: {Time.timeScale == 0}, hosting: {NetworkManager.Singleton.IsHost}");
        Click("Quit");
        Engine.Run(1f);
        return round;
    }
}
