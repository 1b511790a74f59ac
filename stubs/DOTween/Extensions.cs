// A small working replacement of DOTween (the tween library) for the Unity stand-in, written from the game's calls.
// This file: the settings and control extensions, and the Transform shortcuts. Rotations are about z.
// The snapping flags are accepted and ignored (the game only passes false).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object objectId) where T : Tween => Set(t, x => x.mId = objectId);

        // A tween whose target is destroyed stops.
        public static T SetTarget<T>(this T t, object target) where T : Tween => Set(t, x => x.mTarget = target as UnityEngine.Object);

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => Set(t, x => x.mEase = ease);

        // -1 loops forever (not inside a sequence); 0 counts as 1, as in DOTween.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
            => Set(t, x => x.mLoops = loops < 0 && x.mOwner == null ? -1 : Math.Max(1, loops));

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween => t.SetLoops(loops);

        public static T SetDelay<T>(this T t, float delay) where T : Tween => Set(t, x => x.mDelay = Math.Max(0, delay));

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
            => Set(t, x => x.mAutoKill = autoKillOnCompletion);

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onComplete = action);

        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.Duration, t, null, true);

        // Starts with the last tween appended or inserted.
        public static Sequence Join(this Sequence s, Tween t) => s.Add(s.mLastAt, t, null);

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t, null, true);

        public static Sequence AppendInterval(this Sequence s, float interval) => s.Stretch(interval);

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(s.Duration, null, callback);

        static T Set<T>(T t, Action<Tween> change) where T : Tween
        {
            change(t);
            return t;
        }
    }

    public static class TweenExtensions
    {
        // With complete, a tween that can end first jumps there, firing its callbacks and onComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete && !t.mKilled && !t.mComplete && t.mLoops > 0)
            {
                t.mElapsed = t.FullDuration;
                t.Goto(t.mElapsed);
            }
            t.DoKill();
        }

        // Replays a tween from its start values (a finished one too, when autoKill is off).
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t.mKilled)
            {
                return;
            }
            t.mDelay = changeDelayTo >= 0 ? changeDelayTo : t.mDelay;
            t.mRun++;
            t.Rewind();
            t.mElapsed = includeDelay ? 0 : t.mDelay;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Vec(target, () => target.position, v => target.position = v, endValue, duration, All);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Vec(target, () => target.position, v => target.position = v, new Vector3(endValue, 0), duration, OnlyX);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Vec(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, All);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Vec(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0), duration, OnlyX);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Vec(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue), duration, OnlyY);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Vec(target, () => target.localScale, v => target.localScale = v, endValue, duration, All);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, false, endValue.z, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, true, endValue.z, duration, mode);

        // A straight line through each point from the current position, at a constant speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] points = (Vector3[])path.Clone();
            return Tweener.Make(target, duration, () =>
            {
                Vector3 from = target.position;
                float total = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    total += Vector3.Distance(i == 0 ? from : points[i - 1], points[i]);
                }
                return f =>
                {
                    float left = total * f;
                    for (int i = 0; i < points.Length; i++)
                    {
                        Vector3 a = i == 0 ? from : points[i - 1];
                        float length = Vector3.Distance(a, points[i]);
                        if (left <= length || i == points.Length - 1)
                        {
                            target.position = length > 0 ? Vector3.Lerp(a, points[i], left / length) : points[i];
                            return;
                        }
                        left -= length;
                    }
                };
            });
        }

        // numJumps arcs of height jumpPower on the way to endValue. The inner tween keeps the default
        // ease (OutQuad), as DOTween eases the whole jump.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(1, numJumps);
            Tweener jump = Tweener.Make(target, duration, () =>
            {
                Vector3 from = target.position;
                return f =>
                {
                    float arc = f * jumps - (float)Math.Floor(f * jumps);
                    target.position = Vector3.Lerp(from, endValue, f) + new Vector3(0, jumpPower * 4 * arc * (1 - arc));
                };
            });
            Sequence s = DOTween.Sequence().Append(jump);
            s.mTarget = target;
            return s;
        }

        // The blendable ones add their own change each update, so several can share a target.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
            => By(target, byValue, duration, d => target.position += d);

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
            => By(target, byValue, duration, d => target.localPosition += d);

        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
            => By(target, byValue, duration, d => target.localEulerAngles += d);

        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
            => By(target, byValue, duration, d => target.localScale += d);

        // Kills the running tweens whose target is this component or its transform.
        public static int DOKill(this Component target, bool complete = false)
            => DOTween.Kill(target, complete) + (target is Transform ? 0 : DOTween.Kill(target.transform, complete));

        static Vector3 All(Vector3 now, Vector3 v) => v;
        static Vector3 OnlyX(Vector3 now, Vector3 v) => new Vector3(v.x, now.y, now.z);
        static Vector3 OnlyY(Vector3 now, Vector3 v) => new Vector3(now.x, v.y, now.z);

        // From the start value to mix(start, end); mix keeps the axes the tween leaves to others.
        static Tweener Vec(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration,
            Func<Vector3, Vector3, Vector3> mix)
        {
            return Tweener.Make(target, duration, () =>
            {
                Vector3 from = get();
                Vector3 to = mix(from, end);
                return f => set(mix(get(), Vector3.Lerp(from, to, f)));
            });
        }

        // Fast takes the shortest way to the angle z; the AxisAdd modes turn by z.
        static Tweener Rotate(Transform target, bool local, float z, float duration, RotateMode mode)
        {
            return Tweener.Make(target, duration, () =>
            {
                float from = local ? target.localEulerAngles.z : target.WorldAngle;
                float by = mode == RotateMode.Fast ? (z - from) % 360 : z;
                by = mode != RotateMode.Fast ? by : by > 180 ? by - 360 : by <= -180 ? by + 360 : by;
                return f =>
                {
                    Vector3 e = target.localEulerAngles;
                    e.z = from + by * f - (local || target.parent == null ? 0 : target.parent.WorldAngle);
                    target.localEulerAngles = e;
                };
            });
        }

        static Tweener By(Transform target, Vector3 byValue, float duration, Action<Vector3> add)
        {
            return Tweener.Make(target, duration, () =>
            {
                Vector3 done = Vector3.zero;
                return f =>
                {
                    add(byValue * f - done);
                    done = byValue * f;
                };
            });
        }
    }
}
