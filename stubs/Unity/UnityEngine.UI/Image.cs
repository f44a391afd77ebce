// Stand-in for Unity's UnityEngine.UI.Image: keeps sprite, fill amount and fill origin; draws nothing.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum OriginHorizontal { Left, Right }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private int m_FillOrigin;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        /// <summary>Clamped to 0..1 as in Unity.</summary>
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = System.Math.Clamp(value, 0f, 1f); }

        public int fillOrigin { get => m_FillOrigin; set => m_FillOrigin = value; }
    }
}
