// Stand-in for FancyScrollView's FancyScrollView<TItemData> (namespace FancyScrollView): makes one cell
// from its cell prefab per item under its cell container (itself when none is set), gives each its
// item, and places the cells at (index - scroll position) * cellInterval + scrollOffset, showing only
// those inside 0..1 for a scroll position given to UpdatePosition.
using System.Collections.Generic;
using UnityEngine;

namespace FancyScrollView
{
    public abstract class FancyScrollView<TItemData> : MonoBehaviour
    {
        [SerializeField] protected GameObject cellPrefab;
        [SerializeField] protected Transform cellContainer;
        [SerializeField] protected float cellInterval = 0.2f;
        [SerializeField] protected float scrollOffset = 0.5f;

        readonly List<FancyScrollViewCell<TItemData>> cells = new List<FancyScrollViewCell<TItemData>>();
        int itemCount;
        float currentPosition;

        protected void UpdateContents(IList<TItemData> items)
        {
            itemCount = items.Count;
            while (cells.Count < itemCount)
            {
                GameObject cell = Instantiate(cellPrefab, cellContainer != null ? cellContainer : transform);
                cells.Add(cell.GetComponent<FancyScrollViewCell<TItemData>>());
            }
            for (int i = 0; i < itemCount; i++)
            {
                cells[i].UpdateContent(items[i]);
            }
            UpdatePosition(currentPosition);
        }

        protected void UpdatePosition(float position)
        {
            currentPosition = position;
            for (int i = 0; i < cells.Count; i++)
            {
                float cellPosition = (i - position) * cellInterval + scrollOffset;
                bool visible = i < itemCount && cellPosition >= 0f && cellPosition <= 1f;
                cells[i].gameObject.SetActive(visible);
                if (visible)
                {
                    cells[i].UpdatePosition(cellPosition);
                }
            }
        }
    }
}
