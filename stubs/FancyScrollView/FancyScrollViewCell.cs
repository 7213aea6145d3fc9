// Stand-in for FancyScrollView's FancyScrollViewCell<TItemData> (namespace FancyScrollView): a cell
// shows one item (UpdateContent) at a place 0..1 in the view (UpdatePosition).
using UnityEngine;

namespace FancyScrollView
{
    public abstract class FancyScrollViewCell<TItemData> : MonoBehaviour
    {
        public abstract void UpdateContent(TItemData itemData);

        public abstract void UpdatePosition(float position);
    }
}
