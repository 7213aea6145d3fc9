using System;

/// <summary>
/// Selection for the costume carousels (role, cup, pet), driven through the scroller.
/// </summary>
public abstract class SelectableScrollView<TItemData> : FancyScrollView.FancyScrollView<TItemData>
{
    public void OnSelectLeft()
    {
        //scroller会限制在0..count-1
        scroller.ScrollTo(scroller.SelectedIndex - 1, 0.35f);
    }

    public void OnSelectRight()
    {
        scroller.ScrollTo(scroller.SelectedIndex + 1, 0.35f);
    }

    public void Jump2(int index)
    {
        scroller.JumpTo(index);
    }

    public void OnSelectionChanged(Action<int> callback)
    {
        scroller.OnSelectionChanged(callback);
    }
}
