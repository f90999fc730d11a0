/*
 * Stands in for Spine's TrackEntry: one clip playing or queued on a track of an AnimationState,
 * with the Complete event fired each time the clip reaches its end.
 */
namespace Spine
{
    public class TrackEntry
    {
        public Animation Animation { get; private set; }

        public bool Loop { get; set; }

        public event AnimationState.TrackEntryDelegate Complete;

        /// Time into the current pass of the clip.
        internal float Time;

        /// A non-looping clip that has reached its end and holds there.
        internal bool Done;

        internal TrackEntry(string animationName, bool loop)
        {
            Animation = new Animation(animationName);
            Loop = loop;
        }

        internal void RaiseComplete()
        {
            Complete?.Invoke(this);
        }
    }
}
