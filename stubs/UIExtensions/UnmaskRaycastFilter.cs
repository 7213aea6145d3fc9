// Stand-in for Coffee.UIExtensions.UnmaskRaycastFilter: IsRaycastLocationValid() tells whether the
// pointer (Input.mousePosition through Camera.main) lies inside its Unmask's fitted hole.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UnmaskRaycastFilter : MonoBehaviour
    {
        [SerializeField] Unmask m_TargetUnmask;

        public Unmask targetUnmask
        {
            get { return m_TargetUnmask; }
            set { m_TargetUnmask = value; }
        }

        public bool IsRaycastLocationValid()
        {
            Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 offset = (Vector2)world - m_TargetUnmask.HoleCenter;
            Vector2 half = m_TargetUnmask.HoleSize / 2f;
            return Mathf.Abs(offset.x) <= half.x && Mathf.Abs(offset.y) <= half.y;
        }
    }
}
