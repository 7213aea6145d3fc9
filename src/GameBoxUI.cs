/*
 * Animates a won box into the box row. Start builds GameConfig.MaxBox transparent slots and
 * reveals those below the saved locked count. Show places the world box and enables the panel
 * through UIController, with a callback that flies the box to the newest slot. When the flight
 * ends, it plays a sound, reveals slots and disables the panel. GemFly separately moves a gem
 * object to the gem counter and invokes the caller's callback on arrival. The static Instance is
 * set in Awake for access from other code.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameBoxUI : Panel
{
    public static GameBoxUI Instance;
    [SerializeField] private RectTransform boxItemUI;
    [SerializeField] private Transform boxesUIParent;
    [SerializeField] private GameObject box;

    [SerializeField] private GameObject gemObj;
    [SerializeField] private Transform gemUITarget;
    [SerializeField] private GameObject playerAssetGemUI;


    public Transform coinUITarget;
    
    private List<GameObject> boxedUIs;

    void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        boxedUIs = new List<GameObject>();
        // Detached from its parent so later positions are set in world space, with scale reset to
        // one.
        box.transform.parent = null;
        box.transform.localScale = Vector3.one;
        box.SetActive(false);
        
        
        for (int i = 0; i < ScriptableSingleton<GameConfig>.Instance.MaxBox; i++)
        {
            var go = Instantiate(boxItemUI.gameObject, boxesUIParent);
            go.SetActive(true);
            // Slots start invisible; refresh only raises alpha to 1 and never lowers it.
            go.GetComponent<CanvasGroup>().alpha = 0;
            boxedUIs.Add(go);
        }

        refresh();
    }

    Vector2 GetTheLastBoxUIWorldPos()
    {
        // The newest slot is at index lockedBox - 1; e.g. lockedBox 3 targets slot 2, so the saved
        // count must already include the new box when the box flies.
        int index = SaveData.playerData.boxSave.lockedBox - 1;
        Vector2 target = boxedUIs[index].transform.position;
        // The slot position goes to screen space with Camera.main and back to world space, giving
        // the box a target to move toward.
        Vector2 screen = RectTransformUtility.WorldToScreenPoint(Camera.main, target);
        target = Camera.main.ScreenToWorldPoint(screen);
        return target;
    }


    private void refresh()
    {
        for (int i = 0; i < ScriptableSingleton<GameConfig>.Instance.MaxBox; i++)
        {
            if (i < SaveData.playerData.boxSave.lockedBox)
            {
                boxedUIs[i].GetComponent<CanvasGroup>().alpha = 1;
            }
        }
    }

    public void Show(Vector2 pos)
    {
        box.transform.position = pos;
        // boxFly is passed as the EnableScene callback, so the flight runs when UIController
        // invokes it.
        UIController.Instance.EnableScene(Panel_ID.UI_GameBox, boxFly, true);
    }

    //隐藏自己
    void hide()
    {
        UIController.Instance.DisableScene(Panel_ID.UI_GameBox);
    }

    void boxFly()
    {
        box.SetActive(true);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(box.transform.DOMove(GetTheLastBoxUIWorldPos(), 0.8f));

        Sequence continousScale = DOTween.Sequence();
        continousScale.Append(box.transform.DOScale(Vector3.one * 1.2f, 0.4f));
        continousScale.Append(box.transform.DOScale(Vector3.one * 1f, 0.4f));
        // The joined scale pulse, 0.4s up to 1.2 and 0.4s back, runs alongside the 0.8s move, so
        // both end together.
        sequence.Join(continousScale);
        // On arrival the box is hidden, the slot row is refreshed and the panel is disabled.
        sequence.OnComplete(() =>
        {
            AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.getBoxAudio);
            box.SetActive(false);
            refresh();
            hide();
        });
    }

    public void GemFly(Vector2 worldPos, System.Action onFlyEnd)
    {
        //gem
        gemObj.transform.parent = null;
        gemObj.transform.position = worldPos;
        gemObj.transform.localScale = Vector3.one * 1.5f;
        gemObj.SetActive(true);
        playerAssetGemUI.SetActive(true);
        Vector2 screen = RectTransformUtility.WorldToScreenPoint(Camera.main, gemUITarget.position);
        screen = Camera.main.ScreenToWorldPoint(screen);
        // The caller's callback runs before the gem is hidden.
        gemObj.transform.DOMove(screen, 1.5f).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
            onFlyEnd?.Invoke();
            gemObj.SetActive(false);
        });
    }
}
