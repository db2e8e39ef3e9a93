// Stand-in for the Spine runtime: animations on numbered tracks, advanced by time, raising
// start, end, complete (loop) and timed key events.
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackDelegate(AnimationState state, int trackIndex);
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

    public class Event
    {
        public string Name { get; }
        public float Time { get; }

        public Event(string name, float time) { Name = name; Time = time; } // host only

        public override string ToString() { return Name; }
    }

    public class Animation
    {
        public string Name { get; }
        public float Duration { get; }
        internal readonly Event[] events;

        public Animation(string name, float duration, params Event[] events) // host only
        {
            Name = name;
            Duration = duration;
            this.events = events;
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; }
        public float time;
        public float timeScale = 1f;
        public bool loop;
        internal bool updated, ended;

        internal TrackEntry(Animation animation, bool loop) { Animation = animation; this.loop = loop; }

        public float TimeScale { get { return timeScale; } set { timeScale = value; } }
    }

    public class AnimationState
    {
        private readonly SkeletonData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackDelegate Start;
        public event TrackDelegate End;
        public event CompleteDelegate Complete;
        public event EventDelegate Event;

        internal AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.FindAnimation(animationName);
            if (animation == null) { throw new ArgumentException("Animation not found: " + animationName); }
            while (tracks.Count <= trackIndex) { tracks.Add(null); }
            TrackEntry old = tracks[trackIndex];
            if (old != null) { EndEntry(trackIndex, old); }
            TrackEntry entry = new TrackEntry(animation, loop);
            tracks[trackIndex] = entry;
            Start?.Invoke(this, trackIndex);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry entry = GetCurrent(trackIndex);
            if (entry == null) { return; }
            EndEntry(trackIndex, entry);
            if (tracks[trackIndex] == entry) { tracks[trackIndex] = null; }
        }

        // End is raised once per entry, while the entry is still on its track.
        private void EndEntry(int trackIndex, TrackEntry entry)
        {
            if (entry.ended) { return; }
            entry.ended = true;
            End?.Invoke(this, trackIndex);
        }

        // Listeners may change the tracks from inside a callback: each entry is re-checked after
        // every callback and left alone once it is no longer on its track.
        public void Update(float delta)
        {
            // Here key events and Complete fire inside Update itself; in the Spine runtime they
            // come when the state is applied to a skeleton, and this stub has no such step.
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) { continue; }
                bool first = !e.updated;
                e.updated = true;
                float from = e.time;
                e.time += delta * e.timeScale;
                float to = e.time;
                float d = e.Animation.Duration;
                if (to < from || (to == from && !first)) { continue; }

                int lastPass = e.loop && d > 0f ? (int)Math.Floor(to / d) : 0;
                int pass = e.loop && d > 0f ? Math.Max(0, (int)Math.Floor(from / d)) : 0;
                for (; pass <= lastPass && tracks[i] == e; pass++)
                {
                    foreach (Event ev in e.Animation.events)
                    {
                        float t = pass * d + ev.Time;
                        if (Within(t, from, to, first))
                        {
                            Event?.Invoke(this, i, ev);
                            if (tracks[i] != e) { break; }
                        }
                    }
                    float end = (pass + 1) * d;
                    if (tracks[i] == e && Within(end, from, to, first)) { Complete?.Invoke(this, i, pass + 1); }
                }
                if (!e.loop && to >= d && tracks[i] == e)
                {
                    EndEntry(i, e);
                    if (tracks[i] == e) { tracks[i] = null; }
                }
            }
        }

        // The update window is (from, to], and [from, to] on an entry's first update.
        private static bool Within(float t, float from, float to, bool first)
        {
            return (t > from || (first && t == from)) && t <= to;
        }

        public override string ToString()
        {
            List<string> names = new List<string>();
            foreach (TrackEntry e in tracks) { if (e != null) { names.Add(e.Animation.Name); } }
            return string.Join(", ", names);
        }
    }
}
