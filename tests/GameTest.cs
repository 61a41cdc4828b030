// Base of the game's tests: each starts the game from the Loading scene, as the example does, with a
// PlayerPrefs file of its own.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefsFile);
        Start();
    }

    static void Start()
    {
        Engine.Reset();
        TextLang.texts.Clear();
        GameScene.Start();
    }

    // Sends the message to the object at path, as its button would.
    protected void Press(string path, string method, object arg = null) => GameScene.Press(path, method, arg);

    protected void Frames(int n) => Engine.Frames(n);

    // Types into the input field at path and ends its edit, as the keyboard would.
    protected void Type(string path, string text) => GameScene.Type(path, text);

    protected T Find<T>(string path)
    {
        GameScene.NameItems();
        var g = GameObject.Find(path);
        Assert.True(g != null, "no active object " + path);
        return g.GetComponent<T>();
    }

    protected string TextAt(string path) => Find<Text>(path).text;

    // Quits (the game saves), then starts again on the same PlayerPrefs file.
    protected void Restart()
    {
        Engine.Quit();
        Start();
    }

    public virtual void Dispose() => File.Delete(prefsFile);
}
