/*
 * Shows and hides one popup window by playing its Animator's on and off states. Its
 * GraphicRaycaster is turned on only while the popup is visible, so the popup takes clicks only
 * then. Hide also calls the overridable OnPopupClosed, and OnEndHide destroys the whole popup
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(GraphicRaycaster))]
[RequireComponent(typeof(Image))]
public class PopupWindowContainer : MonoBehaviour
{
    GraphicRaycaster gr;
    Animator m_animator;
    /// <summary>
    /// State names are hashed once per instance, so Play avoids a string lookup on each call.
    /// </summary>
    int on = Animator.StringToHash("on");
    int off = Animator.StringToHash("off");
    [Header("Main")]
    public PopupIDs popupId;
    public GameObject cancelButton;

    [Header("Title")]
    public Text titleText;

    [Header("Message + (optional) Image")]
    public Text messageText;
    public Transform imageContainer;

    [Header("Buttons")]
    public Text confirmButtonText;
    public Text cancelButtonText;

    bool isvisible;
    public bool IsVisible
    {
        get
        {
            return isvisible;
        }
    }
    private void Awake()
    {
        m_animator = GetComponent<Animator>();
        gr = GetComponent<GraphicRaycaster>();
    }
    public void Show()
    {
        gr.enabled = true;
        isvisible = true;
        m_animator.Play(on);

    }

    /// <summary>
    /// Closing goes through the static Popup.Hide, after the click sound, rather than through this
    /// instance's Hide.
    /// </summary>
    public void OnClickClose()
    {
        AudioPlayer.instance.Play(AudioSources.Instance.clickBtn);
        Popup.Hide();
    }

    public void Hide()
    {
        gr.enabled = false;
        isvisible = false;
        m_animator.Play(off);
        OnPopupClosed();
    }

    public virtual void OnPopupClosed()
    {
        Debug.Log("<color=yellow>close popup </color>");
    }
    public void OnEndHide()
    {
        Destroy(gameObject);
    }
}
