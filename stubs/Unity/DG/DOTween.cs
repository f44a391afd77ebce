// Stand-in for DOTween's entry point and its settings/control extensions (DG.Tweening): DOTween.Sequence, SetEase/SetLoops/..., Play/Kill/Complete/...
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>DOTween's default ease for tweeners (sequences use Linear).</summary>
        internal const Ease DefaultEase = Ease.OutQuad;

        /// <summary>An empty Sequence, playing from its first update.</summary>
        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        /// <summary>Pool sizes only; nothing to reserve here.</summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }
    }

    /// <summary>Settings. Like DOTween, each accepts a null or killed tween and does nothing.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) t.easeType = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.active && !t.CreationLocked) t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.active && !t.CreationLocked) t.loopType = loopType;
            return t.SetLoops(loops);
        }

        /// <summary>Kills the tween when the GameObject is destroyed.</summary>
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween
        {
            if (t != null && t.active) t.link = gameObject;
            return t;
        }

        /// <summary>The end value is added to the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.CreationLocked) t.isRelative = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onKill = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onUpdate = action;
            return t;
        }

        /// <summary>Adds the tween at the end of the timeline.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active) s.Insert(s.duration, t);
            return s;
        }

        /// <summary>Adds the tween at the start time of the last one added.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active) s.Insert(s.lastInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active) s.Insert(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active) s.AppendInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && callback != null) s.InsertCallback(s.duration, callback);
            return s;
        }
    }

    /// <summary>Control. A null or killed tween is ignored; a nested tween is controlled by its Sequence.</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.isPlaying = true;
            return t;
        }

        /// <summary>Kills the tween (OnKill fires); with complete, first sends it to its end (OnComplete fires, AppendCallbacks are skipped).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete) t.DoComplete();
            t.DoKill();
        }

        /// <summary>Sends the tween to its end; endless loops are left alone.</summary>
        public static void Complete(this Tween t)
        {
            if (t != null) t.DoComplete();
        }

        public static bool IsActive(this Tween t) => t != null && t.active;

        public static bool IsComplete(this Tween t) => t != null && t.active && t.isComplete;

        /// <summary>A Sequence's is the length of its timeline so far.</summary>
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            return includeLoops ? t.FullDuration : t.duration;
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            if (t.duration <= 0f) return t.isComplete ? 1f : 0f;
            return includeLoops && t.loops >= 0 ? t.FullPosition / t.FullDuration : t.cyclePos / t.duration;
        }
    }
}
