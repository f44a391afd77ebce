// Stand-in for DOTween's shortcuts (DG.Tweening): the DO* extension methods on Transform, RectTransform, CanvasGroup, Graphic and TMP_Text that src calls.
using System;
using System.Text;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Transform shortcuts.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>
        /// In this stub the snapping argument is ignored here and in DOLocalMoveX, DOLocalMoveY and
        /// DOAnchorPos, so positions are never rounded, unlike DOTween, which snaps the tweened
        /// values to whole numbers when snapping is true.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweens.To<Vector3, Vector3, VectorOptions>(target, () => target.localPosition, (s, e, t) => target.localPosition = Tweens.Lerp(s, e, t), Tweens.Resolve, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Tweens.To<Vector3, Vector3, VectorOptions>(target, () => target.localPosition,
                (s, e, t) => { Vector3 p = target.localPosition; p.x = s.x + (e.x - s.x) * t; target.localPosition = p; }, Tweens.Resolve, new Vector3(endValue, 0f, 0f), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Tweens.To<Vector3, Vector3, VectorOptions>(target, () => target.localPosition,
                (s, e, t) => { Vector3 p = target.localPosition; p.y = s.y + (e.y - s.y) * t; target.localPosition = p; }, Tweens.Resolve, new Vector3(0f, endValue, 0f), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Tweens.To<Vector3, Vector3, VectorOptions>(target, () => target.localScale, (s, e, t) => target.localScale = Tweens.Lerp(s, e, t), Tweens.Resolve, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration) =>
            Tweens.To<Vector3, Vector3, VectorOptions>(target, () => target.localScale,
                (s, e, t) => { Vector3 v = target.localScale; v.y = s.y + (e.y - s.y) * t; target.localScale = v; }, Tweens.Resolve, new Vector3(0f, endValue, 0f), duration);

        /// <summary>Turns transform.rotation to the Euler angles, each axis the short way round (DOTween's RotateMode.Fast).</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration) =>
            Tweens.To<Quaternion, Vector3, QuaternionOptions>(target, () => target.rotation.eulerAngles,
                (s, e, t) => target.rotation = Quaternion.Euler(Tweens.Lerp(s, e, t)),
                (s, e, relative) => relative ? s + e : s + new Vector3(Tweens.ShortAngle(e.x - s.x), Tweens.ShortAngle(e.y - s.y), Tweens.ShortAngle(e.z - s.z)),
                endValue, duration);
    }

    /// <summary>UI shortcuts (DOTween's UI module).</summary>
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) =>
            Tweens.To<float, float, FloatOptions>(target, () => target.alpha, (s, e, t) => target.alpha = s + (e - s) * t, Tweens.Resolve, endValue, duration);

        /// <summary>Fades the colour's alpha (Image, Text and the other Graphics).</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration) =>
            Tweens.To<Color, Color, ColorOptions>(target, () => target.color,
                (s, e, t) => { Color c = target.color; c.a = s.a + (e.a - s.a) * t; target.color = c; }, Tweens.Resolve, new Color(0f, 0f, 0f, endValue), duration);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration) =>
            Tweens.To<Color, Color, ColorOptions>(target, () => target.color, (s, e, t) => target.color = Tweens.Lerp(s, e, t), Tweens.Resolve, endValue, duration);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Tweens.To<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition,
                (s, e, t) => target.anchoredPosition = s + (e - s) * t, (s, e, relative) => relative ? s + e : e, endValue, duration);
    }

    /// <summary>TextMeshPro shortcuts.</summary>
    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration) =>
            Tweens.To<Color, Color, ColorOptions>(target, () => target.color,
                (s, e, t) => target.alpha = s.a + (e.a - s.a) * t, Tweens.Resolve, new Color(0f, 0f, 0f, endValue), duration);

        /// <summary>Types the text out: the eased share of its visible characters (rich-text tags come whole), over what was there.</summary>
        public static TweenerCore<string, string, StringOptions> DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled = true) =>
            Tweens.To<string, string, StringOptions>(target, () => target.text ?? "",
                (s, e, t) => target.text = Tweens.Typed(s, e, t, richTextEnabled), (s, e, relative) => relative ? s + e : e, endValue ?? "", duration);
    }

    internal static class Tweens
    {
        /// <summary>A new playing tweener with DOTween's default ease.</summary>
        internal static TweenerCore<T1, T2, TOptions> To<T1, T2, TOptions>(UnityEngine.Object target, Func<T2> getter, Action<T2, T2, float> setter,
            Func<T2, T2, bool, T2> resolveEnd, T2 endValue, float duration) where TOptions : struct
        {
            var t = new TweenerCore<T1, T2, TOptions>
            {
                target = target, getter = getter, setter = setter, resolveEnd = resolveEnd, endValue = endValue,
                duration = duration > 0f ? duration : 0f, easeType = DOTween.DefaultEase,
            };
            TweenManager.Add(t);
            return t;
        }

        internal static float Resolve(float s, float e, bool relative) => relative ? s + e : e;
        internal static Vector3 Resolve(Vector3 s, Vector3 e, bool relative) => relative ? s + e : e;
        internal static Color Resolve(Color s, Color e, bool relative) => relative ? new Color(s.r + e.r, s.g + e.g, s.b + e.b, s.a + e.a) : e;

        internal static Vector3 Lerp(Vector3 s, Vector3 e, float t) => s + (e - s) * t;
        internal static Color Lerp(Color s, Color e, float t) =>
            new Color(s.r + (e.r - s.r) * t, s.g + (e.g - s.g) * t, s.b + (e.b - s.b) * t, s.a + (e.a - s.a) * t);

        /// <summary>An angle difference brought into [-180, 180].</summary>
        internal static float ShortAngle(float d)
        {
            d %= 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        internal static string Typed(string start, string end, float t, bool rich)
        {
            int visible = 0;
            for (int i = 0; i < end.Length; i++)
            {
                int close = rich && end[i] == '<' ? end.IndexOf('>', i) : -1;
                if (close > 0) i = close;
                else visible++;
            }
            int shown = Math.Clamp((int)Math.Round(visible * t), 0, visible);
            var sb = new StringBuilder();
            int count = 0;
            for (int i = 0; i < end.Length; i++)
            {
                int close = rich && end[i] == '<' ? end.IndexOf('>', i) : -1;
                if (close > 0)
                {
                    sb.Append(end, i, close - i + 1);
                    i = close;
                }
                else if (count < shown)
                {
                    sb.Append(end[i]);
                    count++;
                }
                else break;
            }
            if (shown < visible && start.Length > sb.Length) sb.Append(start, sb.Length, start.Length - sb.Length);
            return sb.ToString();
        }
    }
}
