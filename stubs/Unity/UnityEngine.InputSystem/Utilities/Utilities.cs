// Stand-in for Unity's UnityEngine.InputSystem.Utilities: src imports the namespace and uses nothing from it.
namespace UnityEngine.InputSystem.Utilities
{
    internal static class NamespacePlaceholder { }
}
