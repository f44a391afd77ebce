// The engine's part for one run of the game: builds the scene (Scene.cs), runs the frame loop, reads
// action names from standard input as the keyboard, each pressed for a frame once the game has settled,
// prints the Debug.Log lines, and prints the open part and the menu in focus whenever either changes.
// It ends at Application.Quit or at the end of the input.
using System;
using UnityEngine;
using UnityEngine.InputSystem;

Scene.Build();
Scene.Settle(Console.WriteLine);
string action;
while (!EngineLoop.quitRequested && (action = Console.ReadLine()) != null)
{
    action = action.Trim();
    if (action.Length == 0 || action.StartsWith("#")) continue;
    Console.WriteLine("> " + action);
    InputSystem.Tap(action);
    Scene.Settle(Console.WriteLine);
}
if (EngineLoop.quitRequested) Console.WriteLine("[quit]");
