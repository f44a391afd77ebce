// Stand-in for Unity's UnityEngine.InputSystem.IInputInteraction: an interaction that InputState runs for each action.
namespace UnityEngine.InputSystem
{
    public interface IInputInteraction
    {
        void Process(ref InputInteractionContext context);
        void Reset();
    }
}
