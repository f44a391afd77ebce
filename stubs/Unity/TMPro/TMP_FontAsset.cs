// Stand-in for TextMeshPro's TMPro.TMP_FontAsset: a font only by identity (no glyphs).
namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }
}
