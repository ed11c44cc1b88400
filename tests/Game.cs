using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from a fresh device: the statics of the game and of the stand-ins as
/// they were at start, an empty persistentDataPath (so fresh prefs and database), the host's scenes.</summary>
public static class Game
{
    private static readonly List<KeyValuePair<FieldInfo, object>> initial = Snapshot();

    private static List<KeyValuePair<FieldInfo, object>> Snapshot()
    {
        List<KeyValuePair<FieldInfo, object>> fields = new List<KeyValuePair<FieldInfo, object>>();
        foreach (Assembly assembly in new[] { typeof(DAL).Assembly, typeof(Engine).Assembly })
            foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) fields.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
        return fields;
    }

    /// <summary>A fresh device, the game launched on its loading screen; online unless said.</summary>
    public static void Launch(bool online = true, Action beforeLaunch = null)
    {
        foreach (KeyValuePair<FieldInfo, object> f in initial)
        {
            object value = f.Value;
            bool fresh = value is IEnumerable && !(value is string) || value != null && value.GetType().Assembly == typeof(Engine).Assembly;
            f.Key.SetValue(null, fresh ? Activator.CreateInstance(value.GetType(), true) : value);
        }
        string root = Path.Combine(Path.GetTempPath(), "adjustaball-tests");
        if (Directory.Exists(root)) Directory.Delete(root, true);
        Application.persistentDataPath = Path.Combine(root, Guid.NewGuid().ToString());
        Engine.reachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        if (beforeLaunch != null) beforeLaunch();
        Scenes.Register();
        Engine.LoadScene("LoadingScreen");
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands) Shell.Execute(command);
    }

    public static void ToMainMenu(bool online = true, Action beforeLaunch = null)
    {
        Launch(online, beforeLaunch);
        Run("frames 420");
        Assert.Equal("MainMenu", Engine.activeScene);
    }

    public static void Play()
    {
        Run("send PlayButton OnClick", "frames 40");
        if (Engine.activeScene != "Gameplay") Run("frames 60");
        Assert.Equal("Gameplay", Engine.activeScene);
    }

    /// <summary>Holds and releases in turn, which keeps the ball between its limits, until the saved
    /// level changes or the frames run out.</summary>
    public static void PlayWell(int frames = 1200)
    {
        int level = AdjustaballPrefs.getLevelReached();
        for (int i = 0; i < frames / 24 && AdjustaballPrefs.getLevelReached() == level; i++) Run("hold 12", "frames 12");
    }

    /// <summary>Holds until the ball bursts, and lets the game-over screen come.</summary>
    public static void Explode()
    {
        Run("hold 150", "frames 150");
        Assert.Equal("MainMenu", Engine.activeScene);
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects().FirstOrDefault(go => go.name == name);
    }

    public static bool Printed(string text)
    {
        return Engine.output.Any(line => line.Contains(text));
    }
}
