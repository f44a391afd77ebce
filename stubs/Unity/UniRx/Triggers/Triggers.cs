// Stand-in for UniRx's UniRx.Triggers: src imports the namespace and uses nothing from it.
namespace UniRx.Triggers
{
    internal static class NamespacePlaceholder { }
}
