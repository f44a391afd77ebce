// Stand-in for Unity's UnityEngine.SceneManagement: src imports the namespace and uses nothing from it.
namespace UnityEngine.SceneManagement
{
    internal static class NamespacePlaceholder { }
}
