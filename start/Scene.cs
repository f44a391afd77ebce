// The scene Unity would load for the game, built in code since the scene file isn't in the repository:
// a GameObject with GameSetUp, the game's singletons, PlayerInput on each input object and a camera.
// Also the settling that the start and the tests drive the frame loop with.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public static class Scene
{
    private static readonly Type[] _inputs = { typeof(MenuInput), typeof(TalkInput), typeof(TalkChoiceInput) };

    /// <summary>Builds the scene; GameSetUp.Start runs on the first frame.</summary>
    public static void Build()
    {
        var game = typeof(GameSetUp).Assembly;
        EngineLoop.RunInitializeOnLoadMethods(game);

        new GameObject("Main Camera").AddComponent<Camera>();
        foreach (var input in _inputs)
        {
            var inputObject = new GameObject(input.Name);
            inputObject.AddComponent<PlayerInput>();
            inputObject.AddComponent(input);
        }
        var managers = EngineLoop.CreateSceneObject("Managers");
        foreach (var type in game.GetTypes().Where(IsSingleton).Except(_inputs))
        {
            managers.AddComponent(type);
        }
        managers.AddComponent<FontManager>();
        EngineLoop.CreateSceneObject("GameSetUp").AddComponent<GameSetUp>();
    }

    /// <summary>The open part and the menu in focus, or null before the first part opens.</summary>
    public static string Status()
    {
        var partController = SingletonMonobehaviour<PartController>.instance;
        if (partController == null || partController.GetPart() < 0) return null;
        var focus = SingletonMonobehaviour<MenuManager>.instance.GetOperateMenu();
        return $"[part {partController.GetPart()}, focus {(focus != null ? focus.GetType().Name : "none")}]";
    }

    /// <summary>
    /// Runs frames until the part and the focus have held for a second with no menu opening or closing,
    /// calling on_change with each new status.
    /// </summary>
    public static void Settle(Action<string> on_change = null)
    {
        string last = Status();
        int still = 0;
        for (int frame = 0; frame < 36000 && still < 60 && !EngineLoop.quitRequested; frame++)
        {
            EngineLoop.Step();
            string status = Status();
            if (status != last && status != null) on_change?.Invoke(status);
            bool waiting = SingletonMonobehaviour<MenuManager>.instance != null && SingletonMonobehaviour<MenuManager>.instance.is_wait_open_or_close;
            still = status == last && !waiting ? still + 1 : 0;
            last = status;
        }
    }

    private static bool IsSingleton(Type type)
    {
        for (var t = type.BaseType; t != null; t = t.BaseType)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(SingletonMonobehaviour<>)) return !type.IsAbstract && !type.IsGenericType;
        }
        return false;
    }
}
