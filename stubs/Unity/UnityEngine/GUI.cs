// Stand-in for Unity's immediate-mode GUI used by the debug panels: nothing is drawn and no button is
// ever clicked; the scroll position is handed back unchanged.
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUISkin
    {
        private readonly System.Collections.Generic.Dictionary<string, GUIStyle> _styles = new System.Collections.Generic.Dictionary<string, GUIStyle>();
        public GUIStyle GetStyle(string name) => _styles.TryGetValue(name, out var s) ? s : _styles[name] = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
        public static bool Button(Rect position, string text) => false;
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
    }
}
