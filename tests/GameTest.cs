using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a cleared world with the startup scene, and drives it with the start's commands.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Reset();
        Scenes.LoadStartup();
        Engine.RunFrame(Program.FRAME);
    }

    /// <summary>Typed commands, one per line, as on the start's standard input.</summary>
    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line.Split(' '));
        }
    }

    /// <summary>An object by path: a name, then child names after slashes.</summary>
    protected static GameObject At(string path)
    {
        string[] names = path.Split('/');
        Transform found = Engine.Find(names[0]).transform;
        foreach (string name in names.Skip(1))
        {
            found = Enumerable.Range(0, found.childCount).Select(found.GetChild).First(c => c.gameObject.name == name);
        }
        return found.gameObject;
    }

    protected static T Get<T>(string path) { return At(path).GetComponent<T>(); }
    protected static string Label(string path) { return Get<UILabel>(path).text; }
    protected static bool Up(string path) { return At(path).activeInHierarchy; }
    protected static string Value(string key) { return UIDataManager.Instance.Values[key]; }
    protected static GameData Data { get { return GameData.Instance; } }
    protected static System.Collections.Generic.List<string> Events { get { return TSPlugin.Instance.Events; } }

    /// <summary>A run past its countdown.</summary>
    protected static void StartRun()
    {
        Do("click ApplicationMain StartGame", "wait 3.1");
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
    }
}
