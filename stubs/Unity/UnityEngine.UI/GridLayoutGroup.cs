// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup: only a name for src's `using static`; lays nothing out.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : Behaviour { }
}
