using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game as the start plays it (start/Scene.cs), on a copy of Assets so that saves stay out
/// of the checkout. Keys are pressed by input action name, each followed by frames until the game settles.
/// </summary>
public sealed class GameScene : IDisposable
{
    private readonly string _root;

    public GameScene(bool boot = true)
    {
        EngineLoop.Reset();
        _root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        string assets = Path.Combine(Path.GetDirectoryName(FindAssets()), "Assets");
        CopyFolder(assets, Path.Combine(_root, "Assets"));
        Application.dataPath = Path.Combine(_root, "Assets");
        Scene.Build();
        if (boot) Scene.Settle();
    }

    public string dataPath => Application.dataPath;

    public PartController.ePartType Part => SingletonMonobehaviour<PartController>.instance.GetPart();

    public MenuBase Focus => SingletonMonobehaviour<MenuManager>.instance.GetOperateMenu();

    public T Menu<T>() where T : MenuBase => SingletonMonobehaviour<MenuManager>.instance.GetMenu<T>();

    public PlayerData Player => SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData;

    /// <summary>Presses each action for a frame, letting the game settle after each.</summary>
    public void Press(params string[] actions)
    {
        foreach (var action in actions)
        {
            InputSystem.Tap(action);
            Scene.Settle();
        }
    }

    public void Settle() => Scene.Settle();

    /// <summary>Exceptions thrown by the game's scripts during the run.</summary>
    public System.Collections.Generic.List<Exception> Errors => EngineLoop.exceptions;

    public void Dispose()
    {
        EngineLoop.Reset();
        Application.dataPath = null;
        try { Directory.Delete(_root, true); } catch (IOException) { }
    }

    private static string FindAssets()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string assets = Path.Combine(dir.FullName, "Assets");
            if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj"))) return assets;
        }
        throw new DirectoryNotFoundException("project root");
    }

    /// <summary>Copies the shipped data: of Save/, only the default data (a run's own saves stay behind).</summary>
    private static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        bool save = Path.GetFileName(from) == "Save";
        foreach (var file in Directory.GetFiles(from))
        {
            if (!save) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }
        foreach (var dir in Directory.GetDirectories(from))
        {
            if (!save || Path.GetFileName(dir) == "DefaultData") CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}
