// Stand-in for Unity's UnityEngine.InputSystem.PlayerInput and InputActionAsset: `actions[name]` gives this
// component's own action of that name (made on first use); disabling the component disables its actions.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        private InputActionAsset _actions;

        /// <summary>This component's own actions (an Instantiate copy gets its own, too).</summary>
        public InputActionAsset actions => _actions != null && _actions._owner == this ? _actions : _actions = new InputActionAsset(this);
    }

    public class InputActionAsset
    {
        internal readonly PlayerInput _owner;
        private readonly Dictionary<string, InputAction> _actions = new Dictionary<string, InputAction>();

        internal InputActionAsset(PlayerInput owner) => _owner = owner;

        public InputAction this[string actionNameOrId]
        {
            get
            {
                if (!_actions.TryGetValue(actionNameOrId, out InputAction action))
                {
                    action = new InputAction(actionNameOrId, _owner);
                    _actions.Add(actionNameOrId, action);
                    InputState._actions.Add(action);
                }
                return action;
            }
        }
    }
}
