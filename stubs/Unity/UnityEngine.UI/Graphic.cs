// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: keep a colour and give the RectTransform; draw nothing.
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get => m_Color; set => m_Color = value; }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }
}
