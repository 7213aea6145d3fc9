// Stand-in for Coffee.UIExtensions.Unmask (UIEffect's Unmask): FitTo takes the target's rect in world
// space - its position and sizeDelta times its lossy scale (pivot 0.5) - as the hole in the mask.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class Unmask : MonoBehaviour
    {
        public Vector2 HoleCenter { get; private set; }
        public Vector2 HoleSize { get; private set; }

        public void FitTo(RectTransform target)
        {
            Vector3 scale = target.lossyScale;
            HoleCenter = target.position;
            HoleSize = new Vector2(target.sizeDelta.x * scale.x, target.sizeDelta.y * scale.y);
        }
    }
}
