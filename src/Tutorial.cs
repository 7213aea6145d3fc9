/*
 * Runs a six-step first-run tutorial whose progress is stored in PlayerPrefs, one key per step set
 * to 1 when passed. The current step is the first unpassed key in list order, and ShowNext
 * recomputes it each time. ShowNext then shows that step's dialog, pointing thumb and unmask
 * highlight. Some steps pass through their own dialog click; others pass through public methods
 * called from other screens. The Scene field picks whether main-world steps tut1 to tut4 or
 * game-scene steps tut5 and tut6 start on load. The object deactivates itself once every step is
 * passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class Tutorial : MonoBehaviour
{
    public static Tutorial Instance;

    [SerializeField] private TextAsset dialogContents;

    [SerializeField] private DialogPopup dialogPrefab;
    [SerializeField] private RectTransform dialogParent;
    [SerializeField] private Transform roleDialogPos;

    [SerializeField] private GameObject container;
    [SerializeField] private Unmask unmask;
    [SerializeField] private RectTransform thumb;
    [SerializeField] private RectTransform decoBtn;
    [SerializeField] private RectTransform upgradeBtn;
    [SerializeField] private RectTransform startGameBtn;
    [SerializeField] private Fit2WorldPos firstPlayRect;
    
    Camera cam;
    [SerializeField] private Camera uiCamera;
    [SerializeField] private Image blackMask;

    /// <summary>
    /// Step keys in the order getCurStep checks them.
    /// </summary>
    private List<string> tutorialSteps;
    Dialog content;
    private DialogPopup CurrentVisible;
    /// <summary>
    /// Popups by step key, so each step builds its dialog only once.
    /// </summary>
    private Dictionary<string, DialogPopup> tutPopsDic;
    /// <summary>
    /// Step keys waiting to be shown, dequeued in the order they were queued.
    /// </summary>
    private Queue<string> dialogPopups;
    private readonly string tut1 = "tut1";
    private readonly string tut2 = "tut2";
    private readonly string tut3 = "tut3";
    private readonly string tut4 = "tut4";
    private readonly string tut5 = "tut5";
    private readonly string tut6 = "tut6";

    void Awake()
    {
        Instance = this;
    }

    //是大世界还是游戏场景
    //0-大世界
    //1-游戏场景
    public int Scene = 0;

    public void Init(Camera uiCam)
    {
        cam = uiCam;
    }

    //0-大世界 是小孩对话
    //1-大世界 指向家具 提示升级
    //2-大世界 指向升级界面的升级小哥 提示升级
    //3-大世界 指向金币 开始游戏
    //4-游戏场景 指向游戏场景区域 开始点击消除
    //5-游戏场景 指向 铃铛 点击消除
    //6-游戏场景 小孩对话 结束

    IEnumerator Start()
    {
        tutorialSteps = new List<string>()
        {
            tut1,
            tut2,
            tut3,
            tut4,
            tut5,
            tut6
        };

        dialogPopups = new Queue<string>();
        tutPopsDic = new Dictionary<string, DialogPopup>();
        // JsonUtility fills Dialog from the JSON asset by matching field names.
        content = JsonUtility.FromJson<Dialog>(dialogContents.text);


        if (PassAll())
        {
            this.gameObject.SetActive(false);
        }


        Init(uiCamera);


        // Waits one frame before choosing what to show.
        yield return 0;


        if (Scene == 0)
        {
            // A tut3 still pending when the main scene loads is marked passed here, so that step
            // is not shown on this load.
            if (getCurStep(tutorialSteps) == "tut3")
            {
                Pass(tut3);
                LogEvent("Tut_ClickUpgradeBtn");
            }

            if (!passMainScene())
            {
                ShowNext();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else if (Scene == 1)
        {
            // The game-scene highlight target is positioned over its world object before tut5 uses
            // it.
            firstPlayRect.Fit();
            if (!passGameScene())
            {
                ShowNext();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    private bool passMainScene()
    {
        return IsPass(tut1) && IsPass(tut2) && IsPass(tut3) && IsPass(tut4);
    }

    private bool passGameScene()
    {
        return IsPass(tut5) && IsPass(tut6);
    }


    public void ShowNext()
    {
        if (PassAll())
        {
            gameObject.SetActive(false);
            return;
        }

        // Each step starts from a clear mask and a hidden thumb; only tut5 darkens the mask.
        blackMask.color = Color.clear;
        container.SetActive(true);
        thumb.gameObject.SetActive(false);
        Vector3 pos = roleDialogPos.position;

        string step = getCurStep(tutorialSteps);
        switch (step)
        {
            case "tut1":
                // Dialog 1 passes its own step on click and moves straight on to the next step.
                ShowDialog(step, content.dialog1, pos, 1f, () =>
                {
                    Pass(tut1);
                    LogEvent("Tut_Dialog1");
                    ShowNext();
                });
                break;
            case "tut2":
                // tut2 is passed from outside through PassDecoTut, and the highlight on decoBtn
                // waits for the dialog's typing to end.
                ShowDialog(step, content.dialog2, pos, 1f, null, () => { ShowMask(decoBtn); });
                ShowThumb(decoBtn.position, decoBtn);
                break;
            case "tut3":
                //判断弹窗
                if (CurrentVisible)
                {
                    CurrentVisible.Hide(null);
                }

                // The thumb position comes from the object tagged tut_step3, which must exist in
                // the scene when this step runs.
                Vector3 upgradeBtnPos = GameObject.FindWithTag("tut_step3").transform.position;
                ShowThumb(upgradeBtnPos, upgradeBtn);
                ShowMask(upgradeBtn);
                break;
            // tut4 is passed by PassStartGame, not by this dialog.
            case "tut4":
                ShowDialog(step, content.dialog3, pos, 1f, null, () =>
                {
                    ShowMask(startGameBtn);
                    ShowThumb(startGameBtn.position, startGameBtn);
                });
                break;
            case "tut5":
                //引导页面焦点失焦
                blackMask.color = new Color(0, 0, 0, 0.7058824f);
                // The click action is empty because tut5 is passed by PassFirstPlay, which then
                // calls ShowNext for tut6.
                ShowDialog(step, content.dialog4, pos, 1f, () => { });
                var unmaskTarget = firstPlayRect.GetComponent<RectTransform>();
                ShowMask(unmaskTarget);
                ShowThumb(firstPlayRect.transform.position, unmaskTarget);

                break;
            case "tut6":
                ShowDialog(step, content.dialog5, pos, 1f, () =>
                {
                    // Passing the last step makes the following ShowNext find nothing left and
                    // deactivate the tutorial.
                    Pass(step);
                    ShowNext();
                    LogEvent("Tut_LastTutorial");
                });
                break;
        }
    }

    //流程可能有分支，返回null
    private string getCurStep(List<string> steps)
    {
        // Stays null when every step is passed, which PassAll relies on.
        string cur = null;
        for (int i = 0; i < steps.Count; i++)
        {
            var item = steps[i];
            if (!IsPass(item))
            {
                cur = item;
                break;
            }
        }

        return cur;
    }

    public void PassDecoTut()
    {
        Pass(tut2);
        LogEvent("Tut_EnterUpgrade");
    }

    void Pass(string step)
    {
        // PlayerPrefs keys persist across sessions, so passed steps stay passed.
        PlayerPrefs.SetInt(step, 1);
    }

    public void Hide()
    {
        thumb.gameObject.SetActive(false);
    }

    public bool IsPass(string step)
    {
        // Missing keys read as 0, so on first run every step is unpassed.
        return PlayerPrefs.GetInt(step, 0) == 1;
    }

    //整个流程是否完成
    private bool PassAll()
    {
        return getCurStep(tutorialSteps) == null;
    }


    private void ShowDialog(string tutStep, string content, Vector3 WorldPos, float _stayTime,
        Action onClick = null, Action onTypeWriterEnd = null)
    {
        //如果已经显示了另外弹出框，则隐藏掉另外的
        if (CurrentVisible != null)
        {
            // The new popup is queued after this hide request, and the hide callback dequeues and
            // shows whatever is at the head of the queue.
            CurrentVisible.Hide(() => { showDialog(); });
        }
        else
        {
            EnquePopup(tutStep, content, WorldPos, _stayTime, onClick, onTypeWriterEnd);

            // With nothing visible, the popup is queued and shown at once.
            showDialog();
            return;
        }

        //Enque一定要在判断结束后进行
        EnquePopup(tutStep, content, WorldPos, _stayTime, onClick, onTypeWriterEnd);
    }

    void showDialog()
    {
        DequePopup().gameObject.SetActive(true);
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.clickBtn);
    }

    void EnquePopup(string tutStep, string content, Vector3 worldPos, float _stayTime,
        Action onClick = null, Action onTypeWriterEnd = null)
    {
        // A step that already has a popup is neither rebuilt nor queued again.
        if (tutPopsDic.ContainsKey(tutStep))
        {
            return;
        }

        DialogPopup cur = Instantiate(dialogPrefab, dialogParent);
        cur.Init(uiCamera, content, worldPos, _stayTime, onClick, onTypeWriterEnd);
        // Built inactive; showDialog activates it when it is dequeued.
        cur.gameObject.SetActive(false);
        tutPopsDic.Add(tutStep, cur);
        dialogPopups.Enqueue(tutStep);

        // The newest popup counts as visible even before activation, so the next ShowDialog hides
        // it first.
        CurrentVisible = cur;
    }

    DialogPopup DequePopup()
    {
        return tutPopsDic[dialogPopups.Dequeue()];
    }


    void ShowThumb(Vector3 position, RectTransform fitTarget)
    {
        thumb.gameObject.SetActive(true);
        thumb.position = position;
    }

    void ShowMask(RectTransform fitTarget)
    {
        //显示目标
        unmask.FitTo(fitTarget);
    }

    //打开了升级下拉
    public void PassUpgrade()
    {
        Pass(tut3);
    }

    //点击了开始游戏按钮
    public void PassStartGame()
    {
        Pass(tut4);
        LogEvent("Tut_ClickStartGame");
    }

    public bool IfOnUnmaskRect()
    {
        // Delegates to the serialized UnmaskRaycastFilter declared below.
        return unmaskRaycastFilter.IsRaycastLocationValid();
    }

    [SerializeField] private UnmaskRaycastFilter unmaskRaycastFilter;

    //完成了游戏场景的引导
    public bool IfPassFirstPlay()
    {
        return IsPass(tut5);
    }

    //完成游戏场景引导的点击了铃铛
    public void PassFirstPlay()
    {
        Pass(tut5);
        // Calling ShowNext after passing tut5 brings up the final tut6 dialog.
        ShowNext();
        LogEvent("Tut_Eliminate");
    }

    void LogEvent(string eventName)
    {
        // Each event is sent with an empty parameter string.
        LorbetraSdkUtil.GetInstance().LogEvent(eventName, "");
    }

    /// <summary>
    /// JsonUtility fills only serializable classes, and these field names must match the JSON keys.
    /// </summary>
    [Serializable]
    public class Dialog
    {
        public string dialog1;
        public string dialog2;
        public string dialog3;
        public string dialog4;
        public string dialog5;
    }
}
