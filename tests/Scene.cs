using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Round;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from empty scenes; helpers to click, count objects and read the log.</summary>
public abstract class Scene
{
    protected Scene()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
    }

    /// <summary>The arena loaded and Host clicked: the host's player is there.</summary>
    protected static GameObject Host()
    {
        Arena.Open();
        Engine.Frame();
        Click("Host");
        return GameObject.FindWithTag("Player");
    }

    /// <summary>How many active objects bear that name.</summary>
    protected static int Count(string name)
    {
        int n = 0;
        for (GameObject go; (go = GameObject.Find(name)) != null; n++)
        {
            go.name = "counted " + name;
        }
        for (GameObject go; (go = GameObject.Find("counted " + name)) != null;)
        {
            go.name = name;
        }
        return n;
    }

    protected static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    protected static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    protected static void Near(Color expected, Color actual)
    {
        Near(expected.r, actual.r);
        Near(expected.g, actual.g);
        Near(expected.b, actual.b);
    }
}
