using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Plays a round of the arena through the engine stand-in's loop with scripted input: host, walk
/// forward and fire, let the timer run out, Retry, Quit. The game's own log is printed as it runs.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Round result = Round.Play(Console.WriteLine);
        Console.WriteLine($"Heads-up: \"{result.Header}\" / \"{result.Text}\" / score {result.Score}");
    }
}
