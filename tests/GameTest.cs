using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh install in English, in a folder of its own, with its console
/// captured.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter console = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Environment.SetEnvironmentVariable("SIGNIN_ACCOUNT", null);
        Console.SetOut(console);
        Console.SetError(console);
        SeniaPlayerData.ResetPlayerPrefs();
        PlayerLoop.LoadScene(new Newtonsoft.Json.Linq.JArray());
    }

    protected static SeniaPlayerData Save
    {
        get { return SeniaPlayerData.instance; }
    }

    protected static string Tap(string name)
    {
        Host.Run("tap " + name);
        return Host.Screen();
    }

    /// <summary>
    /// The component T of the topmost screen that has one.
    /// </summary>
    protected static T Top<T>() where T : class
    {
        return PlayerLoop.roots.Select(root => root.GetComponent<T>()).LastOrDefault(found => found != null);
    }
}
