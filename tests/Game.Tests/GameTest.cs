using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game for each test: an empty world, the host's scenes, settings in a file of the
/// test's own, and what the game prints kept in Output. No script may throw.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;
    private readonly string prefs = Path.GetTempFileName();
    protected readonly Player player = new Player();

    protected GameTest()
    {
        File.Delete(prefs);
        PlayerPrefs.UseFile(prefs);
        Engine.Reset();
        Scenes.Register();
        Console.SetOut(output);
    }

    protected string Output { get { return output.ToString(); } }

    protected GameLevel Level { get { return Singleton<GameState>.Instance.loadedLevel; } }

    protected string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    /// <summary>Opens the level from the menu and taps its panel to draw the board.</summary>
    protected void Open(string levelName)
    {
        player.Start();
        player.Do("press " + levelName);
        player.Do("press LevelInfo");
    }

    protected void Frames(int count)
    {
        for (; count > 0; count--) Engine.RunFrame();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
        Assert.Empty(Engine.errors);
    }
}
