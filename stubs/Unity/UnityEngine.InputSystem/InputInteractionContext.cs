// Stand-in for Unity's UnityEngine.InputSystem.InputInteractionContext: lets an interaction read its action's
// key and move its phase; Performed() makes the action triggered this frame. Timers run on Time.unscaledTime.
namespace UnityEngine.InputSystem
{
    public struct InputInteractionContext
    {
        private readonly InputAction _action;
        private readonly bool _timerHasExpired;

        internal InputInteractionContext(InputAction action, bool timerHasExpired)
        {
            _action = action;
            _timerHasExpired = timerHasExpired;
        }

        public InputActionPhase phase => _action._interactionPhase;

        /// <summary>True when this call was made because the timeout set by SetTimeout ran out.</summary>
        public bool timerHasExpired => _timerHasExpired;

        /// <summary>A key's value is 1 while held, else 0.</summary>
        public bool ControlIsActuated(float threshold = 0)
        {
            float value = InputState.IsDown(_action.name) ? 1f : 0f;
            return threshold > 0f ? value >= threshold : value > 0f;
        }

        public void Started() => _action.ChangeInteractionPhase(InputActionPhase.Started);

        /// <summary>Fires the action (triggered this frame); the interaction goes back to Waiting, as in Unity.</summary>
        public void Performed()
        {
            _action._triggeredFrame = InputState._frame;
            _action.ChangeInteractionPhase(InputActionPhase.Waiting);
        }

        public void Canceled() => _action.ChangeInteractionPhase(InputActionPhase.Waiting);

        public void SetTimeout(float seconds) => _action._timeoutAt = Time.unscaledTime + seconds;
    }
}
