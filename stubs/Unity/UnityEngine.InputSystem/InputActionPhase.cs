// Stand-in for Unity's UnityEngine.InputSystem.InputActionPhase: the phases an action or interaction goes through.
namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }
}
