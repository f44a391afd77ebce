// Stand-in for Unity's UnityEngine.InputSystem.InputAction: a button action read by name from the stand-in
// keyboard (InputSystem.Press/Release/Tap); enabled while its PlayerInput is active and enabled.
using System;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal readonly PlayerInput _owner;
        internal IInputInteraction _interaction;
        internal InputActionPhase _interactionPhase = InputActionPhase.Waiting;
        internal float? _timeoutAt;
        internal int _triggeredFrame = -1;
        internal bool _prevDown;
        internal bool _wasEnabled;

        internal InputAction(string name, PlayerInput owner)
        {
            this.name = name;
            _owner = owner;
            _prevDown = InputState.IsDown(name);
            _wasEnabled = enabled;
        }

        public string name { get; }

        public bool enabled => !_owner._destroyed && _owner.isActiveAndEnabled;

        public bool IsPressed() => enabled && InputState.IsDown(name);

        /// <summary>True only in the frame the action fired (pressed, or Performed() by the registered interaction).</summary>
        public bool triggered => enabled && _triggeredFrame == InputState._frame;

        internal void Process(bool timerHasExpired)
        {
            _interaction ??= (IInputInteraction)Activator.CreateInstance(InputState._interactionType);
            var context = new InputInteractionContext(this, timerHasExpired);
            _interaction.Process(ref context);
        }

        /// <summary>Any phase change stops a running timeout, as in Unity.</summary>
        internal void ChangeInteractionPhase(InputActionPhase phase)
        {
            _interactionPhase = phase;
            _timeoutAt = null;
        }

        internal void ResetInteraction()
        {
            _interactionPhase = InputActionPhase.Waiting;
            _timeoutAt = null;
            _interaction?.Reset();
        }
    }
}
