// Stand-in for spine-unity's components (namespace Spine.Unity): SkeletonAnimation, SkeletonMecanim
// and SkeletonGraphic, each holding its own recording Skeleton / AnimationState (made on first use,
// never shared with a copy).
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        [NonSerialized] AnimationState state;

        public AnimationState AnimationState
        {
            get { return state ?? (state = new AnimationState()); }
        }
    }

    public class SkeletonMecanim : MonoBehaviour
    {
        [NonSerialized] Skeleton skel;

        public Skeleton skeleton
        {
            get { return skel ?? (skel = new Skeleton()); }
        }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        [NonSerialized] AnimationState state;

        public AnimationState AnimationState
        {
            get { return state ?? (state = new AnimationState()); }
        }
    }
}
