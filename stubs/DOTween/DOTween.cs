// A small working replacement of DOTween (the tween library) for the Unity stand-in, written from the game's calls.
// This file: the DOTween statics (the tween list run once a frame on scaled time), the enums and the delegates.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

// Imported by a game file; nothing in it is used.
namespace DG.Tweening.Plugins.Options
{
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InQuad,
        InCirc,
        OutCirc,
        OutBack,
        InOutBack
    }

    public enum LoopType
    {
        Restart
    }

    public enum PathMode
    {
        Full3D,
        Sidescroller2D
    }

    public enum PathType
    {
        Linear
    }

    public enum RotateMode
    {
        Fast,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public static class DOTween
    {
        // Tweens that run on their own (not inside a sequence), in creation order.
        static readonly List<Tween> sTweens = new List<Tween>();

        static DOTween()
        {
            Engine.Updated += Update;
            UnityHost.Resetting += Clear;
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Make(null, duration, () =>
            {
                float from = getter();
                return f => setter(from + (endValue - from) * f);
            });
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweener.Make(null, duration, () =>
            {
                Color from = getter();
                return f => setter(Color.Lerp(from, endValue, f));
            });
        }

        // Tweens only the alpha; the other channels keep whatever the getter answers each frame.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Tweener.Make(null, duration, () =>
            {
                float from = getter().a;
                return f =>
                {
                    Color c = getter();
                    c.a = from + (endValue - from) * f;
                    setter(c);
                };
            });
        }

        // Kills the running tweens (not those inside a sequence) whose id or target is targetOrId.
        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = Find(targetOrId);
            found.ForEach(t => t.Kill(complete));
            return found.Count;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
            => Find(targetOrId).Exists(t => !alsoCheckIfIsPlaying || !t.mComplete);

        static List<Tween> Find(object key) => sTweens.FindAll(t => key != null && t.IsLive
            && (ReferenceEquals(key, t.mTarget) || (t.mId != null && key.Equals(t.mId))));

        internal static void Add(Tween t) => sTweens.Add(t);

        // Once a frame after the scripts' Update, on scaled time.
        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in sTweens.ToArray())
            {
                if (!t.IsLive || t.mComplete)
                {
                    continue;
                }
                t.mElapsed += dt;
                t.Goto(t.mElapsed);
                if (t.mComplete && !t.mKilled && t.mAutoKill)
                {
                    t.DoKill();
                }
            }
            sTweens.RemoveAll(t => !t.IsLive);
        }

        static void Clear()
        {
            sTweens.ForEach(t => t.DoKill());
            sTweens.Clear();
        }
    }
}
