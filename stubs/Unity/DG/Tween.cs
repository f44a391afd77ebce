// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): a play head over a duration with loops, ease and callbacks, driven by TweenManager.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>DOTween's ease values (same numbers, for serialized fields); the ones the game uses.</summary>
    public enum Ease { Unset = 0, Linear = 1, InSine = 2, OutSine = 3, InOutSine = 4, InQuad = 5, OutQuad = 6, OutBounce = 30, Flash = 32 }

    public enum LoopType { Restart = 0, Yoyo = 1 }

    public abstract class Tween
    {
        private const float EndMargin = 0.00001f;

        internal bool active = true, isPlaying = true, autoKill = true, isComplete, isRelative;
        internal bool started; // start values taken (at the first update, or when a Sequence reaches it)
        internal bool applied; // the play head has been applied at least once
        internal float duration;
        internal int loops = 1; // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal int cycle;      // index of the current loop
        internal float cyclePos; // position inside the current loop
        internal Sequence parent;
        internal GameObject link;
        internal TweenCallback onUpdate, onComplete, onKill;

        /// <summary>Loops and relative values are fixed once the tween has started or been nested.</summary>
        internal bool CreationLocked => started || parent != null;
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal float FullPosition => cycle * duration + cyclePos;

        /// <summary>Takes the start values.</summary>
        internal abstract void Startup();

        /// <summary>Applies the move inside one loop from one position to another (positions after yoyo; to &lt; from plays back).</summary>
        internal abstract void Apply(float from, float to, bool callbacks);

        /// <summary>True when the tween's target or link was destroyed (DOTween's safe mode then kills it).</summary>
        internal virtual bool TargetGone => !(link is null) && link == null;

        /// <summary>
        /// Moves the play head to a position over all loops, then fires OnUpdate and, when it reaches the end, OnComplete.
        /// With callbacks false (Complete, Kill(true)) a Sequence's own AppendCallbacks are skipped, as in DOTween.
        /// </summary>
        internal void Goto(float position, bool callbacks)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            bool was_complete = isComplete;
            if (duration <= 0f)
            {
                if (!applied || !isComplete) Apply(0f, 0f, callbacks);
                applied = true;
                if (!active) return;
                cycle = Math.Max(loops, 1) - 1;
                isComplete = true;
            }
            else
            {
                float target = Math.Clamp(position, 0f, FullDuration);
                if (FullDuration - target < EndMargin) target = FullDuration; // frame times don't add up exactly
                float current = FullPosition;
                if (target < current)
                {
                    // Only a yoyo Sequence plays its nested tweens backwards.
                    float from = Effective(cycle, cyclePos);
                    SetHead(target);
                    Apply(from, Effective(cycle, cyclePos), false);
                    isComplete = false;
                }
                else if (target > current || !applied)
                {
                    float remaining = target - current;
                    do
                    {
                        if (cyclePos >= duration)
                        {
                            if (loops >= 0 && cycle + 1 >= loops) break;
                            cycle++;
                            cyclePos = 0f;
                            if (loopType == LoopType.Restart) Apply(duration, 0f, false); // rewind for the next loop
                        }
                        float step = Math.Min(duration - cyclePos, remaining);
                        float from = cyclePos;
                        cyclePos += step;
                        remaining -= step;
                        applied = true;
                        Apply(Effective(cycle, from), Effective(cycle, cyclePos), callbacks);
                        if (!active) return; // killed by a callback
                    } while (remaining > 0f);
                }
                isComplete = loops >= 0 && cycle >= loops - 1 && cyclePos >= duration;
            }
            TweenManager.Fire(onUpdate);
            if (active && isComplete && !was_complete) TweenManager.Fire(onComplete);
        }

        private float Effective(int loop, float pos) => loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - pos : pos;

        private void SetHead(float target)
        {
            cycle = Math.Min((int)(target / duration), loops < 0 ? int.MaxValue : loops - 1);
            cyclePos = target - cycle * duration;
        }

        /// <summary>Stops the tween for good: OnKill, then the nested tweens' OnKill.</summary>
        internal void DoKill()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            TweenManager.Fire(onKill);
            if (this is Sequence s) foreach (var item in s.items) item.tween?.DoKill();
        }

        /// <summary>Goes to the end (not for endless loops); a top-level autoKill tween is then killed.</summary>
        internal void DoComplete()
        {
            if (!active || parent != null || loops < 0) return;
            if (!isComplete) Goto(FullDuration, false);
            if (active && isComplete && autoKill) DoKill();
        }
    }

    public abstract class Tweener : Tween { }
}

namespace DG.Tweening.Core
{
    /// <summary>A shortcut's tween: reads the target's value at start-up and writes the eased value each update.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal UnityEngine.Object target;
        internal Func<T2> getter;
        internal Action<T2, T2, float> setter;         // (start, end, eased 0..1)
        internal Func<T2, T2, bool, T2> resolveEnd;     // (start, end, relative) -> absolute end
        internal T2 startValue, endValue;

        internal override bool TargetGone => base.TargetGone || (!(target is null) && target == null);

        internal override void Startup()
        {
            if (TargetGone) return;
            startValue = getter();
            endValue = resolveEnd(startValue, endValue, isRelative);
        }

        internal override void Apply(float from, float to, bool callbacks)
        {
            if (TargetGone) return; // a nested tween on a destroyed object does nothing
            setter(startValue, endValue, Easing.Evaluate(easeType, to, duration));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct ColorOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
    public struct StringOptions { }
}

namespace DG.Tweening
{
    /// <summary>A timeline of nested tweens, intervals and callbacks; it drives its nested tweens itself.</summary>
    public sealed class Sequence : Tween
    {
        internal sealed class Item
        {
            public float start, end;
            public Tween tween;             // null for a callback
            public TweenCallback callback;
        }

        internal List<Item> items = new List<Item>();
        internal float lastInsertTime;

        internal Sequence() { easeType = Ease.Linear; }

        internal void Insert(float at, Tween t)
        {
            if (CreationLocked || t == null || !t.active || t.parent != null || t == this) return;
            t.parent = this;
            t.autoKill = false;
            if (t.loops < 0) t.loops = 1; // DOTween plays an endless nested tween once
            lastInsertTime = at;
            items.Add(new Item { start = at, end = at + t.FullDuration, tween = t });
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal void InsertCallback(float at, TweenCallback callback)
        {
            if (CreationLocked) return;
            lastInsertTime = at;
            items.Add(new Item { start = at, end = at, callback = callback });
            duration = Math.Max(duration, at);
        }

        internal void AppendInterval(float interval)
        {
            if (CreationLocked) return;
            lastInsertTime = duration;
            duration += interval;
        }

        internal override void Startup() => items = items.OrderBy(i => i.start).ToList(); // stable: same-time items keep their order

        internal override void Apply(float from, float to, bool callbacks)
        {
            if (duration > 0f)
            {
                from = duration * Easing.Evaluate(easeType, from, duration);
                to = duration * Easing.Evaluate(easeType, to, duration);
            }
            if (to >= from)
            {
                foreach (var item in items)
                {
                    if (!active) return;
                    if (item.start > to) break;
                    if (item.start > 0f ? item.end <= from : item.end < from) continue;
                    if (item.tween == null)
                    {
                        if (callbacks) TweenManager.Fire(item.callback);
                    }
                    else item.tween.Goto(to - item.start, callbacks);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    var item = items[i];
                    if (item.tween == null || !item.tween.started || item.end < to || item.start > from) continue;
                    if (item.tween.duration <= 0f)
                    {
                        item.tween.isComplete = item.tween.applied = false; // plays again on the way forward
                        continue;
                    }
                    item.tween.Goto(Math.Max(0f, to - item.start), false);
                }
            }
        }
    }
}
