// Stand-in for the Spine runtime (spine-csharp: Spine.AnimationState, TrackEntry, Skeleton). Nothing is drawn:
// an animation set on a track plays for AnimationState.animationDuration seconds of scaled time (advanced on
// EngineHost.onFrame) and raises Complete at its end (at each loop end when looping).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        // Host-side (start/tests): how long every stand-in animation lasts, in seconds.
        public static float animationDuration = 1f;

        static readonly List<AnimationState> playing = new List<AnimationState>();

        public event TrackEntryDelegate Complete;

        readonly Behaviour owner;   // the component that owns this state; it stops once that is destroyed
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        internal AnimationState(Behaviour owner)
        {
            this.owner = owner;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(trackIndex, animationName, loop, animationDuration);
            tracks[trackIndex] = entry;
            if (!playing.Contains(this))
                playing.Add(this);
            // Removing first keeps exactly one subscription, also after EngineHost.Reset.
            EngineHost.onFrame -= Tick;
            EngineHost.onFrame += Tick;
            return entry;
        }

        public bool Apply(Skeleton skeleton)
        {
            return true;
        }

        bool OwnerGone { get { return !ReferenceEquals(owner, null) && !owner; } }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (AnimationState state in playing.ToArray())
            {
                if (state.OwnerGone) { playing.Remove(state); continue; }
                // Like the components' Update: nothing moves while the component is disabled or inactive.
                if (!ReferenceEquals(state.owner, null) && !(state.owner.enabled && state.owner.gameObject.activeInHierarchy))
                    continue;
                state.Update(dt);
            }
        }

        void Update(float dt)
        {
            var entries = new List<TrackEntry>(tracks.Values);
            foreach (TrackEntry entry in entries)
            {
                if (!tracks.TryGetValue(entry.trackIndex, out TrackEntry current) || current != entry)
                    continue;   // replaced by a callback
                int completions = entry.Advance(dt);
                for (int i = 0; i < completions; i++)
                {
                    TrackEntryDelegate handler = Complete;
                    if (handler == null) break;
                    try { handler(entry); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }

    public class TrackEntry
    {
        internal readonly int trackIndex;
        internal readonly string animationName;
        readonly bool loop;
        readonly float duration;
        float trackTime;
        bool completedOnce;

        public float timeScale { get; set; } = 1f;

        internal TrackEntry(int trackIndex, string animationName, bool loop, float duration)
        {
            this.trackIndex = trackIndex;
            this.animationName = animationName;
            this.loop = loop;
            this.duration = duration;
        }

        // Moves on by dt scaled by timeScale; returns how many times the animation reached its end.
        internal int Advance(float dt)
        {
            float before = trackTime;
            trackTime += dt * timeScale;
            if (duration <= 0f)
            {
                if (loop) return 1;
                if (completedOnce) return 0;
                completedOnce = true;
                return 1;
            }
            if (!loop)
            {
                if (completedOnce || trackTime < duration) return 0;
                completedOnce = true;
                return 1;
            }
            int n = (int)Math.Floor(trackTime / duration) - (int)Math.Floor(before / duration);
            return n > 0 ? n : 0;
        }
    }

    public class Skeleton
    {
        string skinName;
        bool setupPose;

        public void SetSkin(string skinName)
        {
            this.skinName = skinName;
            setupPose = false;
        }

        public void SetSlotsToSetupPose()
        {
            setupPose = true;
        }
    }
}

namespace Spine.Unity
{
    // Stand-in for spine-unity's SkeletonAnimation (a skeleton drawn by a MeshRenderer).
    public class SkeletonAnimation : MonoBehaviour
    {
        Spine.AnimationState state;
        Skeleton skel;

        public Spine.AnimationState AnimationState
        {
            get { return state ?? (state = new Spine.AnimationState(this)); }
        }

        public Skeleton skeleton
        {
            get { return skel ?? (skel = new Skeleton()); }
        }
    }

    // Stand-in for spine-unity's SkeletonGraphic (a skeleton drawn on a UI canvas).
    public class SkeletonGraphic : MonoBehaviour
    {
        Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get { return state ?? (state = new Spine.AnimationState(this)); }
        }
    }
}
