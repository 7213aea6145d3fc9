/*
 * Keeps a linked list of popup containers, each parented under this object and stretched to its
 * anchors, in the order they will be shown. loadContainerEnqueue puts a new, inactive popup at the
 * back and loadContainer puts one at the front. ShowContainer takes the front popup off the list,
 * activates it and shows it. Hide and IsShowing act on CurrentVisiblePopUp, not on the list.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// An example of a custom PopupMessage UI.
// Demonstrates making a more interesting popup UI 
// with animated appear / disappear.
public class PopupWindowUI : PopupMessageBase
{
    /// <summary>
    /// Singleton accessor property
    /// </summary>
    public static PopupWindowUI instance;

    public RectTransform Rect { get { return GetComponent<RectTransform>(); } }
    LinkedList<PopupWindowContainer> popups;

    /// <summary>
    /// Only the first instance becomes the static instance, but each instance still gets its own
    /// list.
    /// </summary>
    void Awake()
    {
        // Set global instance if not set
        if (instance == null)
        {
            instance = this; // if instantiating this class manually, don't do this
        }
        popups = new LinkedList<PopupWindowContainer>();

    }

    void OnDisable()
    {

    }

    protected override PopupWindowContainer loadContainerEnqueue(PopupIDs _popupId)
    {

        var popup = PopupSets.GetPopup(_popupId);
        popup.transform.SetParent(transform);
        popup.transform.localScale = Vector3.one;
        RectTransform rt = popup.GetComponent<RectTransform>();
        // Zero offsets put the rect's edges on its anchors, and the local position is then set to
        // the parent's origin.
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        rt.localPosition = Vector3.zero;
        popup.gameObject.SetActive(false);
        popups.AddLast(popup);
        return popup;
    }

    protected override PopupWindowContainer loadContainer(PopupIDs _popupId)
    {

        var popup = PopupSets.GetPopup(_popupId);
        popup.transform.SetParent(transform);
        popup.transform.localScale = Vector3.one;
        RectTransform rt = popup.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        rt.localPosition = Vector3.zero;
        popup.gameObject.SetActive(false);
        popups.AddFirst(popup);
        return popup;
    }
    protected override PopupWindowContainer ShowContainer(PopupIDs _popupId)
    {
        // The popup shown is the one at the front of the list, whatever _popupId says, since
        // _popupId is only logged. An empty list makes First null, and this line throws.
        PopupWindowContainer popup = popups.First.Value;
        popup.gameObject.SetActive(true);
        popups.RemoveFirst();
        popup.Show();
        Debug.Log(string.Format("show {0}", _popupId));
        return popup;
    }

    public override void Show()
    {

    }

    public override void Hide()
    {
        if (CurrentVisiblePopUp)
        {
            CurrentVisiblePopUp.Hide();
        }
    }

    public override bool IsShowing()
    {
        if (CurrentVisiblePopUp == null) return false;
        return CurrentVisiblePopUp.IsVisible;
    }
}
