// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening): an inspector-set tween; here it
// animates nothing.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DOPlay()
        {
        }

        public void DORewind()
        {
        }

        public void DOPause()
        {
        }
    }
}
