using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the player would, with its own folder for the saved files, and
/// fails when a script threw (the engine logs and goes on, so the throw is checked here).
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected GameScene scene;
    protected Commands commands;

    protected SceneTest()
    {
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
        Start();
    }

    // Starts the game again on the same saved files.
    protected void Start()
    {
        scene = GameScene.Build();
        commands = new Commands(scene);
    }

    protected string Run(params string[] lines)
    {
        string last = string.Empty;
        foreach (string line in lines) last = commands.Run(line);
        return last;
    }

    protected string Text(string target) { return commands.Find(target).GetComponent<Text>().text; }

    protected T Get<T>(string target) { return commands.Find(target).GetComponent<T>(); }

    protected SaveCell Save { get { return SaveManager.Instance.saveCell; } }

    public void Dispose()
    {
        string[] errors = Engine.Errors.ToArray();
        Directory.Delete(folder, true);
        Assert.Empty(errors);
    }
}
