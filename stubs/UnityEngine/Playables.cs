// Stand-in for Unity's Timeline (UnityEngine.Playables, UnityEngine.Timeline): a director is a
// plain clock over its asset's duration, and a timeline asset holds named output tracks that can be
// muted. The host makes timeline assets (UnityHost.Timeline); nothing is animated.
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        internal double mDuration;
    }

    public class PlayableDirector : Behaviour
    {
        public bool playOnAwake = true;

        public PlayableAsset playableAsset { get; set; }
        public PlayState state { get; private set; }
        public double time { get; set; }

        public double duration
        {
            get { return playableAsset == null ? 0 : playableAsset.mDuration; }
        }

        public void Play()
        {
            state = PlayState.Playing;
            UnityHost.Trace("timeline " + name + " play");
        }

        void OnEnable()
        {
            if (playOnAwake && state != PlayState.Playing)
            {
                time = 0;
                Play();
            }
        }

        void Update()
        {
            if (state != PlayState.Playing)
            {
                return;
            }
            time += Time.deltaTime;
            // Reaching the end always pauses the director here, with time held at the duration. In
            // Unity the director's extrapolationMode (wrap mode) decides whether it stops, holds
            // or loops.
            if (time >= duration)
            {
                time = duration;
                state = PlayState.Paused;
                UnityHost.Trace("timeline " + name + " stopped");
            }
        }
    }
}

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : Playables.PlayableAsset
    {
        public bool muted { get; set; }
    }

    internal sealed class Track : TrackAsset
    {
    }

    public class TimelineAsset : Playables.PlayableAsset
    {
        internal readonly List<TrackAsset> mTracks = new List<TrackAsset>();

        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            return mTracks;
        }
    }
}
