// Stand-in for Unity's UnityEngine.InputSystem.InputSystem: interaction registration, plus the stand-in's
// keyboard, pressed by ACTION NAME (e.g. "Decision", "LeftMove"); presses take effect at the next frame's start.
using System;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        /// <summary>Every action then runs through a T of its own each frame (see InputState).</summary>
        public static void RegisterInteraction<T>(string name = null)
        {
            if (!typeof(IInputInteraction).IsAssignableFrom(typeof(T)))
                throw new ArgumentException($"{typeof(T).Name} does not implement IInputInteraction");
            InputState._interactionType = typeof(T);
        }

        /// <summary>Stand-in only: the key of this action goes down at the start of the next frame and stays held.</summary>
        public static void Press(string action) => InputState._queue.Add((action, true, false));

        /// <summary>Stand-in only: the key of this action goes up at the start of the next frame.</summary>
        public static void Release(string action) => InputState._queue.Add((action, false, false));

        /// <summary>Stand-in only: the key goes down at the start of the next frame and up one frame later.</summary>
        public static void Tap(string action) => InputState._queue.Add((action, true, true));
    }
}
