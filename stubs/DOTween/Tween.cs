// A small working replacement of DOTween (the tween library) for the Unity stand-in, written from the game's calls.
// This file: Tween (timing, loops, ease, completion), Tweener (a value from its start to its end) and
// Sequence (a timeline of tweens and callbacks).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // Times this close to a boundary count as having reached it (frame times add up in floats).
        internal const float Eps = 1e-4f;

        public TweenCallback onComplete;

        internal object mId;
        internal UnityEngine.Object mTarget;
        internal Ease? mEase;
        internal int mLoops = 1;
        internal float mDelay;
        internal bool mAutoKill = true;
        internal bool mKilled;
        internal bool mComplete;
        internal Sequence mOwner;
        // Time since the tween (re)started, delay included; only for tweens that run on their own.
        internal float mElapsed;
        // Bumped by Restart, so a callback that restarts its tween stops the pass it was called from.
        internal int mRun;
        int mLoop = -1;
        float mPos = -1;

        internal Tween()
        {
            DOTween.Add(this);
        }

        // One loop, without the delay.
        internal abstract float Duration { get; }

        // Renders the loop going from one eased position to another (from is -Infinity at a loop's start).
        internal abstract void Render(float from, float to);

        internal float FullDuration => mLoops < 0 ? float.PositiveInfinity : mDelay + Duration * mLoops;
        internal bool IsLive => !mKilled && mOwner == null;
        internal Tween Root => mOwner == null ? this : mOwner.Root;
        internal bool Stopped(int run) => mKilled || Root.mKilled || Root.mRun != run;
        bool TargetGone => !ReferenceEquals(mTarget, null) && mTarget == null;

        // Moves to a time since the start (delay included), firing what lies on the way.
        internal void Goto(float elapsed)
        {
            if (TargetGone)
            {
                // As DOTween's safe mode: the tween stops, and a sequence holding only it stops too.
                Tween gone = this;
                while (gone.mOwner != null && gone.mOwner.Count == 1)
                {
                    gone = gone.mOwner;
                }
                gone.DoKill();
                return;
            }
            if (elapsed < mDelay - Eps)
            {
                return;
            }
            float d = Duration;
            int loop = mLoops > 0 ? mLoops - 1 : 0;
            float pos = 0;
            if (d > 0)
            {
                float t = Math.Max(0, elapsed - mDelay);
                loop = Math.Max(0, (int)Math.Ceiling((t - Eps) / d) - 1);
                if (mLoops > 0 && loop >= mLoops)
                {
                    loop = mLoops - 1;
                }
                pos = Math.Min(d, t - loop * d);
                if (pos > d - Eps)
                {
                    pos = d;
                }
            }
            int run = Root.mRun;
            if (loop != mLoop)
            {
                if (mLoop >= 0)
                {
                    // Ends the loop that was playing, then rewinds for the new one (LoopType.Restart).
                    if (mPos < d)
                    {
                        Render(Eased(mPos), Eased(d));
                        if (Stopped(run))
                        {
                            return;
                        }
                    }
                    Rewind();
                }
                mLoop = loop;
                mPos = -1;
            }
            float from = mPos < 0 ? float.NegativeInfinity : Eased(mPos);
            mPos = pos;
            Render(from, Eased(pos));
            if (Stopped(run))
            {
                return;
            }
            if (mLoops > 0 && loop == mLoops - 1 && pos >= d && !mComplete)
            {
                mComplete = true;
                Call(onComplete);
            }
        }

        // As DOTween's safe mode: an error in a callback is logged and kills the tween.
        internal void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Root.DoKill();
            }
        }

        // Back to the start, before the delay.
        internal virtual void Rewind()
        {
            mLoop = -1;
            mPos = -1;
            mComplete = false;
        }

        internal virtual void DoKill()
        {
            mKilled = true;
        }

        float Eased(float pos)
        {
            float d = Duration;
            float x = d > 0 ? pos / d : 0;
            // DOTween's default ease: OutQuad for tweeners, Linear for sequences.
            return d * (mEase.HasValue ? Curve(mEase.Value, x) : this is Tweener ? x * (2 - x) : x);
        }

        // Robert Penner's curves, as DOTween has them (back overshoot 1.70158).
        static float Curve(Ease ease, float x)
        {
            const float s = 1.70158f;
            const float s2 = s * 1.525f;
            float y = x < 0.5f ? 2 * x : 2 * x - 2;
            return ease switch
            {
                Ease.InSine => 1 - (float)Math.Cos(x * Math.PI / 2),
                Ease.OutSine => (float)Math.Sin(x * Math.PI / 2),
                Ease.InQuad => x * x,
                Ease.InCirc => 1 - (float)Math.Sqrt(Math.Max(0, 1 - x * x)),
                Ease.OutCirc => (float)Math.Sqrt(Math.Max(0, 1 - (x - 1) * (x - 1))),
                Ease.OutBack => (x - 1) * (x - 1) * ((s + 1) * (x - 1) + s) + 1,
                Ease.InOutBack => x < 0.5f ? 0.5f * y * y * ((s2 + 1) * y - s2) : 0.5f * (y * y * ((s2 + 1) * y + s2) + 2),
                _ => x
            };
        }
    }

    public abstract class Tweener : Tween
    {
        readonly float mDuration;
        // Called when the tween first runs: captures the start value and answers the function that
        // applies an eased fraction (0 = start, 1 = end).
        readonly Func<Action<float>> mStartup;
        Action<float> mApply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            mTarget = target;
            mDuration = Math.Max(0, duration);
            mStartup = startup;
        }

        internal static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> startup)
            => new ValueTweener(target, duration, startup);

        internal override float Duration => mDuration;

        internal override void Render(float from, float to)
        {
            mApply = mApply ?? mStartup();
            mApply(mDuration > 0 ? to / mDuration : 1);
        }

        internal override void Rewind()
        {
            base.Rewind();
            mApply?.Invoke(0);
        }

        sealed class ValueTweener : Tweener
        {
            internal ValueTweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
                : base(target, duration, startup)
            {
            }
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float mAt;
            internal Tween mTween;
            internal TweenCallback mCallback;
        }

        // Sorted by time; items at the same time keep the order they were added in.
        readonly List<Item> mItems = new List<Item>();
        float mLength;
        internal float mLastAt;

        internal Sequence()
        {
        }

        internal override float Duration => mLength;
        internal int Count => mItems.Count;

        // A tween or a callback at a time (not named Append etc.: the game's calls must reach the
        // extension methods). last: Join puts the next tween at this time.
        internal Sequence Add(float at, Tween tween, TweenCallback callback, bool last = false)
        {
            if (tween != null && (tween.mKilled || tween.mOwner != null || tween == this))
            {
                return this;
            }
            if (tween != null)
            {
                tween.mOwner = this;
                tween.mLoops = Math.Max(1, tween.mLoops);
            }
            mLastAt = last ? at : mLastAt;
            mLength = Math.Max(mLength, at + (tween == null ? 0 : tween.FullDuration));
            int i = mItems.FindLastIndex(item => item.mAt <= at) + 1;
            mItems.Insert(i, new Item { mAt = at, mTween = tween, mCallback = callback });
            return this;
        }

        internal Sequence Stretch(float interval)
        {
            mLength += Math.Max(0, interval);
            return this;
        }

        internal override void Render(float from, float to)
        {
            float d = mLength;
            to = Math.Max(0, Math.Min(d, to));
            if (!float.IsNegativeInfinity(from))
            {
                from = Math.Max(0, Math.Min(d, from));
            }
            int run = Root.mRun;
            for (int i = 0; i < mItems.Count; i++)
            {
                Item item = mItems[i];
                if (item.mCallback != null)
                {
                    if (item.mAt > from + Eps && item.mAt <= to + Eps)
                    {
                        Call(item.mCallback);
                    }
                }
                else if (!item.mTween.mKilled && to + Eps >= item.mAt && from < item.mAt + item.mTween.FullDuration)
                {
                    item.mTween.Goto(Math.Max(0, Math.Min(item.mTween.FullDuration, to - item.mAt)));
                }
                if (Stopped(run))
                {
                    return;
                }
            }
        }

        // Later items first, so each target ends at the value it had when the sequence began.
        internal override void Rewind()
        {
            base.Rewind();
            for (int i = mItems.Count - 1; i >= 0; i--)
            {
                Tween t = mItems[i].mTween;
                if (t != null && !t.mKilled)
                {
                    t.Rewind();
                }
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Item item in mItems)
            {
                item.mTween?.DoKill();
            }
        }
    }
}
