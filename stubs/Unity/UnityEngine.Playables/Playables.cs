// Stand-in for Unity's UnityEngine.Playables: src imports the namespace and uses nothing from it.
namespace UnityEngine.Playables
{
    internal static class NamespacePlaceholder { }
}
