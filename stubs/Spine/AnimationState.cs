/*
 * Stands in for Spine's AnimationState: per track, the clip playing and the clips queued after it.
 * Every clip lasts a fixed second of game time: at its end it fires the entry's Complete; a looping
 * clip then goes on, a non-looping one holds; a queued clip then takes over.
 */
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private const float ClipDuration = 1f;

        /// Per track: the current entry first, then the queued ones.
        private readonly Dictionary<int, List<TrackEntry>> _tracks = new Dictionary<int, List<TrackEntry>>();

        internal AnimationState()
        {
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(animationName, loop);
            _tracks[trackIndex] = new List<TrackEntry> { entry };
            return entry;
        }

        /// Queues the clip after the track's last one (the delay is ignored), or plays it at once on an empty track.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            if (GetCurrent(trackIndex) == null)
            {
                return SetAnimation(trackIndex, animationName, loop);
            }
            var entry = new TrackEntry(animationName, loop);
            _tracks[trackIndex].Add(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return _tracks.TryGetValue(trackIndex, out var track) && track.Count > 0 ? track[0] : null;
        }

        public void ClearTracks()
        {
            _tracks.Clear();
        }

        internal void Update(float delta)
        {
            foreach (var index in _tracks.Keys.ToList())
            {
                var current = GetCurrent(index);
                if (current == null)
                {
                    continue;
                }
                if (!current.Done)
                {
                    current.Time += delta;
                    if (current.Time < ClipDuration)
                    {
                        continue;
                    }
                    current.Time -= ClipDuration;
                    current.Done = !current.Loop;
                    current.RaiseComplete();
                }
                // A Complete handler may have changed the track; only the entry that ended gives way.
                if (_tracks.TryGetValue(index, out var track) && track.Count > 1 && track[0] == current)
                {
                    track.RemoveAt(0);
                }
            }
        }
    }
}
