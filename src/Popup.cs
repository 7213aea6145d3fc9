/*
 * Static shortcuts to the PopupWindowUI instance: two ways to open a popup and fetch its component
 * of type T, and one way to cancel. GetComponent returns null when the popup object lacks T.
 */
using UnityEngine;
using System;

public class Popup : MonoBehaviour
{
    public static T ShowEnQueue<T>(PopupIDs _popupIDs, Action closePopup = null) where T : PopupWindowContainer
    {
        return PopupWindowUI.instance.PopupEnQueue(_popupIDs, closePopup).GetComponent<T>();
    }

    public static T Show<T>(PopupIDs _popupIDs) where T : PopupWindowContainer
    {
        return PopupWindowUI.instance.PopUp(_popupIDs).GetComponent<T>();
    }

    public static void Hide()
    {
        PopupWindowUI.instance.PopupCancelled();
    }
}
