// Stand-in for the Spine runtime (namespace Spine): Skeleton and AnimationState take what the game
// sets (the skin, the animation per track, the time scale); nothing is drawn.
namespace Spine
{
    public class Skeleton
    {
        public void SetSkin(string skinName)
        {
        }
    }

    public class TrackEntry
    {
    }

    public class AnimationState
    {
        public float TimeScale = 1;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry();
        }
    }
}
