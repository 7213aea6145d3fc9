/*
 * Keeps one visible popup and a queue of waiting ones, and leaves loading, showing and hiding to
 * subclasses. PopupEnQueue loads a popup at once but shows it straight away only when nothing is
 * showing; otherwise it waits in order. A close callback is stored per popup object and runs after
 * PopupCancelled hides that popup. Update shows the next queued popup once nothing is showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup queue: PopUp shows a popup at once, PopupEnQueue waits behind the queued ones and
/// PopupCancelled closes the visible one and shows the next.
/// </summary>
public abstract class PopupMessageBase : MonoBehaviour
{
    public PopupWindowContainer CurrentVisiblePopUp { get; private set; }

    //已加载未显示的弹窗
    Queue<PopupIDs> waitingPopups = new Queue<PopupIDs>();
    Dictionary<PopupWindowContainer, Action> onCloseCallbacks = new Dictionary<PopupWindowContainer, Action>();

    public PopupWindowContainer PopUp(PopupIDs _popupId)
    {
        loadContainer(_popupId);
        // PopUp bypasses the queue and replaces CurrentVisiblePopUp without touching the waiting
        // ones.
        CurrentVisiblePopUp = ShowContainer(_popupId);
        return CurrentVisiblePopUp;
    }

    public PopupWindowContainer PopupEnQueue(PopupIDs _popupId, Action onClose = null)
    {
        var popup = loadContainerEnqueue(_popupId);
        // Assigning through the indexer means queuing the same popup object again overwrites its
        // earlier callback; a null callback is stored and skipped when the popup closes.
        onCloseCallbacks[popup] = onClose;
        waitingPopups.Enqueue(_popupId);
        if (!IsShowing())
        {
            showNext();
        }
        return popup;
    }

    public void PopupCancelled()
    {
        var closed = CurrentVisiblePopUp;
        Hide();
        if (closed != null && onCloseCallbacks.TryGetValue(closed, out Action onClose))
        {
            onCloseCallbacks.Remove(closed);
            onClose?.Invoke();
        }

        if (waitingPopups.Count > 0)
        {
            showNext();
        }
    }

    //弹窗自己Hide()关闭后，显示排队的下一个
    void Update()
    {
        if (waitingPopups.Count > 0 && !IsShowing())
        {
            showNext();
        }
    }

    void showNext()
    {
        CurrentVisiblePopUp = ShowContainer(waitingPopups.Dequeue());
    }

    protected abstract PopupWindowContainer loadContainerEnqueue(PopupIDs _popupId);
    protected abstract PopupWindowContainer loadContainer(PopupIDs _popupId);
    protected abstract PopupWindowContainer ShowContainer(PopupIDs _popupId);
    public abstract void Show();
    public abstract void Hide();
    public abstract bool IsShowing();
}
