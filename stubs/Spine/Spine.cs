// A plain stand-in for the Spine runtime (Spine, Spine.Unity): an animation clock with no
// skeleton data and no rendering. Each animation lasts a duration, 1 s unless the host sets one
// (UnityHost.SetAnimationDuration); Complete fires when an entry ends, and at each loop of a
// looping one. An entry that starts playing is listed in UnityHost.Events as "spine obj animation".
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        internal static readonly Dictionary<string, float> sDurations = new Dictionary<string, float>();
        internal string name;
        internal float duration;

        internal Animation(string name)
        {
            this.name = name;
            if (!sDurations.TryGetValue(name, out duration))
            {
                duration = 1;
            }
        }
    }

    public class TrackEntry
    {
        internal Animation animation;
        internal bool mLoop;
        internal float mDelay;
        internal float mTime;
        internal int mLoopsDone;

        public float TimeScale { get; set; } = 1;
        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnComplete()
        {
            if (Complete != null)
            {
                Complete(this);
            }
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        // Per track: the current entry first, then the queued ones.
        readonly Dictionary<int, List<TrackEntry>> mTracks = new Dictionary<int, List<TrackEntry>>();

        public event TrackEntryDelegate Complete;
        internal Component mOwner;

        void Played(TrackEntry entry)
        {
            if (mOwner != null)
            {
                UnityHost.Trace("spine " + mOwner.name + " " + entry.animation.name);
            }
        }

        List<TrackEntry> Track(int index)
        {
            List<TrackEntry> track;
            if (!mTracks.TryGetValue(index, out track))
            {
                mTracks[index] = track = new List<TrackEntry>();
            }
            return track;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { animation = new Animation(animationName), mLoop = loop };
            List<TrackEntry> track = Track(trackIndex);
            track.Clear();
            track.Add(entry);
            Played(entry);
            return entry;
        }

        // A delay of 0 or less starts the entry when the previous one ends (plus the delay); a
        // positive delay counts from the previous entry's start.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry { animation = new Animation(animationName), mLoop = loop };
            List<TrackEntry> track = Track(trackIndex);
            if (track.Count > 0)
            {
                TrackEntry last = track[track.Count - 1];
                entry.mDelay = delay <= 0 ? last.animation.duration + delay : delay;
            }
            else
            {
                Played(entry);
            }
            track.Add(entry);
            return entry;
        }

        public void ClearTracks()
        {
            mTracks.Clear();
        }

        internal void Update(float delta)
        {
            foreach (List<TrackEntry> track in new List<List<TrackEntry>>(mTracks.Values))
            {
                if (track.Count == 0)
                {
                    continue;
                }
                TrackEntry entry = track[0];
                entry.mTime += delta * entry.TimeScale;
                float duration = entry.animation.duration;
                while (entry.mLoop || entry.mLoopsDone == 0)
                {
                    if (entry.mTime < duration * (entry.mLoopsDone + 1) || duration <= 0 && entry.mLoopsDone > 0)
                    {
                        break;
                    }
                    entry.mLoopsDone++;
                    entry.OnComplete();
                    if (Complete != null)
                    {
                        Complete(entry);
                    }
                    if (track.Count == 0 || track[0] != entry)
                    {
                        break;
                    }
                }
                if (track.Count > 1 && track[0] == entry && entry.mTime >= track[1].mDelay)
                {
                    TrackEntry next = track[1];
                    next.mTime = entry.mTime - next.mDelay;
                    track.RemoveAt(0);
                    Played(next);
                }
            }
        }
    }

    public class Skeleton
    {
        internal string mSkin;

        public bool FlipX { get; set; }

        public void SetSkin(string skinName)
        {
            mSkin = skinName;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public string initialSkinName;
        public bool initialFlipX;
        [System.NonSerialized] Skeleton mSkeleton;

        // The skeleton is set up on first use, so one that a page sets up before Awake keeps its
        // skin and flip.
        public Skeleton skeleton
        {
            get
            {
                Initialize(false);
                return mSkeleton;
            }
        }

        // Sets the skeleton up with the initial skin and flip: once, unless overwrite builds a new
        // skeleton and animation state.
        public virtual void Initialize(bool overwrite)
        {
            if (mSkeleton != null && !overwrite)
            {
                return;
            }
            mSkeleton = new Skeleton();
            mSkeleton.SetSkin(initialSkinName);
            mSkeleton.FlipX = initialFlipX;
        }

        protected void Awake()
        {
            Initialize(false);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [System.NonSerialized] public AnimationState state = new AnimationState();

        public SkeletonAnimation()
        {
            state.mOwner = this;
        }

        public override void Initialize(bool overwrite)
        {
            if (overwrite)
            {
                state = new AnimationState { mOwner = this };
            }
            base.Initialize(overwrite);
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }
}
