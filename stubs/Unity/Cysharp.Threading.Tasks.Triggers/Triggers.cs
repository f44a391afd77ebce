// Stand-in for UniTask's Cysharp.Threading.Tasks.Triggers: src imports the namespace and uses nothing from it.
namespace Cysharp.Threading.Tasks.Triggers
{
    internal static class NamespacePlaceholder { }
}
