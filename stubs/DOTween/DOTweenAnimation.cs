// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening): an inspector-set tween; here it
// animates nothing and only keeps whether it is playing.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool IsPlaying { get; private set; }

        public void DOPlay()
        {
            IsPlaying = true;
        }

        public void DORewind()
        {
        }

        public void DOPause()
        {
            IsPlaying = false;
        }
    }
}
