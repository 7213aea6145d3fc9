// Stand-in for the Spine runtime (namespace Spine): Skeleton and AnimationState only record what the
// game sets (the skin, the animation per track, the time scale) so the host and tests can read it.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        public string SkinName { get; private set; }

        public void SetSkin(string skinName)
        {
            SkinName = skinName;
        }
    }

    public class TrackEntry
    {
        public string AnimationName;
        public bool Loop;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public float TimeScale = 1;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return tracks[trackIndex] = new TrackEntry { AnimationName = animationName, Loop = loop };
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out TrackEntry entry) ? entry : null;
        }
    }
}
