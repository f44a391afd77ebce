// Stand-in for the Input System's per-frame update: applies queued key changes, runs the registered
// interaction (or plain press detection) for every live action. The engine loop calls BeginFrame each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    internal static class InputState
    {
        internal static readonly List<(string action, bool down, bool tap)> _queue = new List<(string, bool, bool)>();
        internal static readonly HashSet<string> _down = new HashSet<string>();
        internal static readonly List<InputAction> _actions = new List<InputAction>();
        internal static Type _interactionType;
        internal static int _frame; // never reset, so an old action can't look triggered in a new run

        internal static bool IsDown(string action) => _down.Contains(action);

        /// <summary>Called at the start of every frame, before Update.</summary>
        internal static void BeginFrame()
        {
            _frame++;
            _actions.RemoveAll(a => a._owner._destroyed);
            foreach (InputAction a in _actions)
            {
                bool enabled = a.enabled;
                if (!enabled && a._wasEnabled) a.ResetInteraction();
                a._wasEnabled = enabled;
            }

            var events = _queue.ToArray();
            _queue.Clear();
            foreach (var e in events)
            {
                if (e.tap) _queue.Add((e.action, false, false)); // released next frame
                bool changed = e.down ? _down.Add(e.action) : _down.Remove(e.action);
                if (!changed || _interactionType == null) continue;
                foreach (InputAction a in _actions.ToArray())
                {
                    if (a.name == e.action && a.enabled) a.Process(false);
                }
            }

            foreach (InputAction a in _actions.ToArray())
            {
                if (_interactionType != null)
                {
                    // The small tolerance keeps float drift in unscaledTime from costing a frame.
                    if (a.enabled && a._timeoutAt is float at && Time.unscaledTime + 1e-4f >= at)
                    {
                        a._timeoutAt = null;
                        a.Process(true);
                    }
                }
                else
                {
                    bool down = IsDown(a.name);
                    if (a.enabled && down && !a._prevDown) a._triggeredFrame = _frame;
                    a._prevDown = down;
                }
            }
        }

        /// <summary>Releases every key, drops queued presses and forgets all actions; a registered interaction stays.</summary>
        internal static void Reset()
        {
            _queue.Clear();
            _down.Clear();
            _actions.Clear();
        }
    }
}
