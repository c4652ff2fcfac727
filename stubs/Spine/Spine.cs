// Stand-in for the Spine runtime (Spine, Spine.Unity). Spine is a renderer and nothing is drawn
// here: a skeleton asset names its animations with their durations and event times, and the
// animation state plays a track in game time, firing Event as the track passes each event time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Skeleton
    {
        /// <summary>
        /// Has an empty body here, whereas the Spine runtime sets every slot back to its setup
        /// pose.
        /// </summary>
        public void SetSlotsToSetupPose()
        {
        }
    }

    public class Animation
    {
        public string Name { get; internal set; }
        public float Duration { get; internal set; }
    }

    /// <summary>
    /// Carries no data here, unlike the runtime's Event, which holds its event data and time.
    /// </summary>
    public class Event
    {
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        public float TrackTime { get; internal set; }
        internal float[] events;
    }

    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private readonly Unity.SkeletonDataAsset data;
        private TrackEntry current;

        public AnimationState(Unity.SkeletonDataAsset data)
        {
            this.data = data;
        }

        public event TrackEntryEventDelegate Event;

        /// <summary>
        /// Ignores trackIndex and returns the single track kept. The runtime keeps one entry per
        /// track index and gives null for an unused index.
        /// </summary>
        public TrackEntry GetCurrent(int trackIndex) => current;

        /// <summary>Sets the track's animation by name; an unknown name throws, as the runtime does.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Unity.SkeletonDataAsset.AnimationData a = data.animations.FirstOrDefault(x => x.name == animationName)
                ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            current = new TrackEntry
            {
                Animation = new Animation { Name = a.name, Duration = a.duration },
                Loop = loop,
                events = a.events ?? new float[0]
            };
            return current;
        }

        public void Update(float delta)
        {
            if (current == null)
            {
                return;
            }
            float from = current.TrackTime, to = from + delta, d = current.Animation.Duration;
            current.TrackTime = to;
            if (d <= 0)
            {
                return;
            }
            for (int cycle = (int)(from / d); cycle <= (int)(to / d) && (current.Loop || cycle == 0); cycle++)
            {
                foreach (float t in current.events)
                {
                    float at = cycle * d + t;
                    if (at > from && at <= to)
                    {
                        Event?.Invoke(current, new Event());
                    }
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class AnimationData
        {
            public string name;
            public float duration;
            public float[] events;
        }

        public List<AnimationData> animations = new List<AnimationData>();
    }

    public class SkeletonGraphic : Graphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton Skeleton { get; private set; }
        public AnimationState AnimationState { get; private set; }

        /// <summary>Builds a new Skeleton and AnimationState from skeletonDataAsset.</summary>
        public void Initialize(bool overwrite)
        {
            if (skeletonDataAsset == null)
            {
                Debug.LogError("Missing SkeletonData asset on " + name);
                Skeleton = null;
                AnimationState = null;
                return;
            }
            if (overwrite || Skeleton == null)
            {
                Skeleton = new Skeleton();
                AnimationState = new AnimationState(skeletonDataAsset);
            }
        }

        private void Update() => AnimationState?.Update(Time.deltaTime);
    }
}
