// Stand-in for DOTween's tween manager and ease functions (DG.Tweening): UnityEngine.EngineLoop advances every playing tween once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        internal static void Add(Tween t) => _tweens.Add(t);

        /// <summary>Advances the top-level playing tweens (those created before this call) by deltaTime; completed ones are killed.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active || t.parent != null || !t.isPlaying) continue;
                if (t.TargetGone)
                {
                    t.DoKill(); // safe mode / SetLink: the object is gone
                    continue;
                }
                try
                {
                    t.Goto(t.FullPosition + deltaTime, true);
                }
                catch (Exception e)
                {
                    EngineLoop.ReportException(e);
                    t.DoKill();
                }
                if (t.active && t.isComplete && t.autoKill) t.DoKill();
            }
            _tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        /// <summary>Drops every tween without callbacks.</summary>
        internal static void Reset()
        {
            foreach (var t in _tweens) t.active = t.isPlaying = false;
            _tweens.Clear();
        }

        /// <summary>Runs a tween callback; as in DOTween's safe mode an exception is reported and does not stop the tween.</summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { EngineLoop.ReportException(e); }
        }
    }

    internal static class Easing
    {
        /// <summary>Eased 0..1 progress at a time within a duration. Flash is taken as Linear; Unset is DOTween's default, OutQuad.</summary>
        internal static float Evaluate(Ease ease, float time, float duration)
        {
            if (duration <= 0f) return 1f;
            float t = Math.Clamp(time / duration, 0f, 1f);
            switch (ease)
            {
                case Ease.Linear:
                case Ease.Flash: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2f);
                case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutBounce: return OutBounce(t);
                default: return -t * (t - 2f); // OutQuad
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
