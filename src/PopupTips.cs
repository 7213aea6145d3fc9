/*
 * Spawns short-lived tip objects under PopupWindowUI from a list of prefabs matched by name, and
 * destroys each one after its lifetime plus half a second. Awake sets the static Instance that
 * every static Show goes through, so a PopupTips must be awake before any tip is shown. The tips
 * list tracks live tips so that KillAll can stop their timers and destroy them all at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating tips in PopupWindowUI; each tip type is the name of its prefab.
/// </summary>
public class PopupTips : MonoBehaviour
{
    public const string Tips_GoodJob_1 = "Tips_GoodJob_1";
    public const string Tips_GoodJob_2 = "Tips_GoodJob_2";
    public const string Tips_GoodJob_3 = "Tips_GoodJob_3";
    public const string Tips_NextLevel = "Tips_NextLevel";
    public const string Tips_PlusStartScore = "Tips_PlusStartScore";
    public const string poptips_coin = "poptips_coin";
    public const string poptips_score = "poptips_score";
    public const string poptips_text = "poptips_text";

    public static PopupTips Instance;

    [SerializeField] List<GameObject> tipPrefabs;
    List<GameObject> tips = new List<GameObject>();

    void Awake()
    {
        Instance = this;
    }

    public static void Show(PoptipsParam param)
    {
        var prefab = Instance.tipPrefabs.Find(x => x.name == param.type);
        var tip = Instantiate(prefab, PopupWindowUI.instance.transform);
        tip.transform.localPosition = param.rectlocalPos;
        //夸奖类提示使用预制体自带的文字
        if (!string.IsNullOrEmpty(param.content))
        {
            tip.GetComponentInChildren<Text>().text = param.content;
        }
        Instance.tips.Add(tip);
        // Example: the text-only Show sets destroyTime to 1, so that tip lives for 1.5 seconds.
        Instance.StartCoroutine(Instance.destroyTip(tip, param.destroyTime + 0.5f));
    }

    public static void Show(string content)
    {
        Show(new PoptipsParam(poptips_text, content) { destroyTime = 1f });
    }

    public static void ShowAdNotReady()
    {
        Show("广告还没准备好");
    }

    IEnumerator destroyTip(GameObject tip, float time)
    {
        yield return new WaitForSeconds(time);
        tips.Remove(tip);
        Destroy(tip);
    }

    public void KillAll()
    {
        // Stopping the coroutines first keeps them from destroying or removing tips after the list
        // has been cleared.
        StopAllCoroutines();
        for (int i = 0; i < tips.Count; i++)
        {
            Destroy(tips[i]);
        }
        tips.Clear();
    }
}
