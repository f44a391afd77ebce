// Stand-in for Unity's UnityEngine.UI.Mask: gives its RectTransform; clips nothing.
namespace UnityEngine.UI
{
    public class Mask : Behaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
    }
}
