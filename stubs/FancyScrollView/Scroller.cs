// Stand-in for FancyScrollView's Scroller (namespace FancyScrollView): keeps the total count, the
// selected index and the scroll position; JumpTo and ScrollTo select an index (clamped to the count),
// report it through OnSelectionChanged, and move the position there at once or over the duration
// (eased out, in Update), reporting each position through OnValueChanged.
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

        public int SelectedIndex { get; private set; }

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
            Select(index);
            UpdatePosition(SelectedIndex);
        }

        public void ScrollTo(int index, float duration)
        {
            if (duration <= 0f)
            {
                JumpTo(index);
                return;
            }
            Select(index);
            scrollFrom = position;
            scrollTarget = SelectedIndex;
            scrollTime = 0f;
            scrollDuration = duration;
            scrolling = true;
        }

        void Select(int index)
        {
            SelectedIndex = Mathf.Clamp(index, 0, Mathf.Max(0, totalCount - 1));
            onSelectionChanged?.Invoke(SelectedIndex);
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
