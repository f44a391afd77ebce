// Stand-in for Unity's UnityEngine.UI.CanvasScaler: only a name for src's `using static`; scales nothing.
namespace UnityEngine.UI
{
    public class CanvasScaler : Behaviour { }
}
