/*
 * Base class that adds left and right stepping and direct jumps to a FancyScrollView carousel
 * through its Scroller. The scroller's position drives UpdatePosition, and selectedIndex follows
 * the scroller's selection so that each step starts from the current item.
 */
using System;
using FancyScrollView;
using UnityEngine;

/// <summary>
/// Selection for the costume carousels (role, cup, pet), driven through the scroller.
/// </summary>
public abstract class SelectableScrollView<TItemData> : FancyScrollView<TItemData>
{
    [SerializeField] protected Scroller scroller;
    int selectedIndex;

    void Awake()
    {
        scroller.OnValueChanged(UpdatePosition);
    }

    public void OnSelectLeft()
    {
        //scroller会限制在0..count-1
        scroller.ScrollTo(selectedIndex - 1, 0.35f);
    }

    public void OnSelectRight()
    {
        scroller.ScrollTo(selectedIndex + 1, 0.35f);
    }

    public void Jump2(int index)
    {
        scroller.JumpTo(index);
    }

    public void OnSelectionChanged(Action<int> callback)
    {
        // selectedIndex changes only through this wrapper, so it stays 0 until OnSelectionChanged
        // has been called.
        scroller.OnSelectionChanged(index =>
        {
            selectedIndex = index;
            callback(index);
        });
    }
}
