/*
 * Acts as a single scene-wide controller that finds every child Panel, including inactive ones,
 * and stores each in a slot indexed by its Panel_ID. SwitchTo first runs the Off transition on the
 * current panel and, when it ends, the On transition on the target, which then becomes current. A
 * cover Animation masks switches, and the GraphicRaycaster can be turned off to block UI input.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public static UIController Instance;
    GraphicRaycaster m_graphicRaycaster;
    private Panel[] panels;
    private Panel_ID currentPanel;
    public Image cover;
    Animation m_animation;

    private void Awake()
    {
        if (Instance != null)
        {
            throw new UnityException("Singleton Instance trying to be set multiple times");
        }

        Instance = this;
        Initialize();

        m_graphicRaycaster = GetComponent<GraphicRaycaster>();
        m_animation = GetComponent<Animation>();
    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            Panel panel = panels[i];
            if (panel != null)
            {
                // Panels not shown at start get SetState(Off), which reactivates them until the
                // Off state is seen finished and then deactivates them.
                panel.gameObject.SetActive(panel.ShowAtStart);
                if (panel.ShowAtStart)
                {
                    panel.SetState(Panel.OnTransition);
                }
                else
                {
                    panel.SetState(Panel.OffTransition);
                }
            }
        }
        HideCover();
    }

    private void Initialize()
    {
        Panel[] gamePanels = GetComponentsInChildren<Panel>(true);
        // There is one slot per Panel_ID value, so each Id cast to int must lie between 0 and the
        // value count minus 1.
        panels = new Panel[System.Enum.GetValues(typeof(Panel_ID)).Length];
        for (int i = 0; i < gamePanels.Length; i++)
        {
            int index = (int)gamePanels[i].Id;
            if (panels[index] != null)
            {
                // A duplicate is only logged, and the later panel in child order takes the slot.
                Debug.LogErrorFormat("Multiple panels share same ID:{0}", gamePanels[i].Id);
            }

            panels[index] = gamePanels[i];
        }

        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i] != null)
            {
                panels[i].Initialize();
            }
        }
    }

    /// <summary>
    /// Show the panel with the given id
    /// </summary>
    public void EnableScene(Panel_ID id, System.Action action = null, bool isMain = true)
    {
        if (panels[(int)id] != null)
        {
            panels[(int)id].Transition(Panel.OnTransition, action);
            if (isMain)
            {
                currentPanel = id;
            }
        }
    }

    public void DisableScene(Panel_ID id, System.Action action = null)
    {
        if (panels[(int)id] != null && panels[(int)id].gameObject.activeSelf)
        {
            panels[(int)id].Transition(Panel.OffTransition, action);
        }
        else
        {
            // With no active panel to close, the callback runs at once, so SwitchTo still goes on
            // to the target.
            action?.Invoke();
        }
    }

    public void SwitchTo(Panel_ID to, System.Action callback = null)
    {
        DisableScene(currentPanel, () => { EnableScene(to, callback, true); });
    }

    public void PlayClick()
    {

    }
    public void PlaySceneTransition()
    {

    }

    public void ShowCover()
    {
        m_animation.Play("SceneTransitionShow");
        // PlayQueued starts the hide clip once the show clip finishes.
        m_animation.PlayQueued("SceneTransitionHide");
    }

    public void HideCover()
    {
        m_animation.Play("SceneTransitionHide");
    }

    public void SetPanelDisableCallback(Panel_ID id, System.Action callback)
    {
    }
    public bool IsScreenEnabled(Panel_ID id)
    {
        return panels[(int)id].gameObject.activeSelf;
    }

    public void Popup(Panel_ID id)
    {
    }
    public void PopupMessage()
    {

    }


    public void SetUIResponse(bool response)
    {
        m_graphicRaycaster.enabled = response;
    }

    public void Back2MainMenu()
    {
        ShowCover();
        // HideCover runs when the main panel's On transition ends, which restarts the hide clip.
        Instance.SwitchTo(Panel_ID.UI_Main, () => { HideCover(); });
    }
}
