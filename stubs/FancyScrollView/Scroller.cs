// Stand-in for FancyScrollView's Scroller (namespace FancyScrollView): keeps the total count and the
// scroll position; JumpTo and ScrollTo select an index (clamped to the count), report it through
// OnSelectionChanged, and move the position there at once or over the duration (eased out, in
// Update), reporting each position through OnValueChanged.
using System;
using UnityEngine;

namespace FancyScrollView
{
    public class Scroller : MonoBehaviour
    {
        int totalCount;
        float position;
        float scrollFrom;
        float scrollTarget;
        float scrollTime;
        float scrollDuration;
        bool scrolling;
        Action<float> onValueChanged;
        Action<int> onSelectionChanged;

        public void SetTotalCount(int totalCount)
        {
            this.totalCount = totalCount;
        }

        public void OnValueChanged(Action<float> callback)
        {
            onValueChanged = callback;
        }

        public void OnSelectionChanged(Action<int> callback)
        {
            onSelectionChanged = callback;
        }

        public void JumpTo(int index)
        {
            scrolling = false;
            UpdatePosition(Select(index));
        }

        public void ScrollTo(int index, float duration)
        {
            if (duration <= 0f)
            {
                JumpTo(index);
                return;
            }
            scrollTarget = Select(index);
            scrollFrom = position;
            scrollTime = 0f;
            scrollDuration = duration;
            scrolling = true;
        }

        int Select(int index)
        {
            index = Mathf.Clamp(index, 0, Mathf.Max(0, totalCount - 1));
            onSelectionChanged?.Invoke(index);
            return index;
        }

        void Update()
        {
            if (!scrolling)
            {
                return;
            }
            scrollTime += Time.deltaTime;
            float t = Mathf.Min(scrollTime / scrollDuration, 1f);
            scrolling = t < 1f;
            UpdatePosition(scrolling ? scrollFrom + (scrollTarget - scrollFrom) * (1f - (1f - t) * (1f - t) * (1f - t)) : scrollTarget);
        }

        void UpdatePosition(float position)
        {
            this.position = position;
            onValueChanged?.Invoke(position);
        }
    }
}
