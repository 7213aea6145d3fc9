/*
 * Shows a dialog at a chosen spot, types its text one character at a time, and then accepts a next
 * click. Init must run first. It projects a world point into this rect's local space to place the
 * dialog, stores the text, the linger time and both callbacks, and hides the arrow. OnShow
 * restarts the typewriter coroutine. When the coroutine finishes it sets the next flag, and only
 * then does OnClickNext forward clicks. Hide plays the hide animation and keeps a callback, which
 * OnHide runs after destroying the object.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DialogPopup : MonoBehaviour
{
    [SerializeField] Text contentText;
    [SerializeField] GameObject nextArrow;
    [SerializeField] GameObject nextStep;
    [SerializeField] Animation anim = null;
    [SerializeField] RectTransform dialog;
    [SerializeField] private GameObject btn = null;
    string content;
    float hideAfterInterval;
    bool next = false;
    Action onClickCallBack;
    private Action onTypeWriterEnd;

    Coroutine typeWriterCoroutine;
    Action endHideAnim;

    public void Init(Camera uicam, string content, Vector3 worldPos, float _stayTime, Action onClick, Action typeWriterEnd)
    {
        this.content = content;
        Vector2 pos = Vector2.zero;
        var r = GetComponent<RectTransform>();
        Helper.WorldPoint2RectLocalPoit(worldPos,uicam,r,out pos);
        dialog.localPosition = pos;
        hideAfterInterval = _stayTime;
        next = false;
        if (nextArrow)
        {
            nextArrow.SetActive(false);
        }
        onClickCallBack = onClick;
        // The button is active only when a click callback was supplied.
        btn.SetActive(onClick != null);
        onTypeWriterEnd = typeWriterEnd;
    }

    public void OnShow()
    {
        // Stopping any running coroutine first keeps two typewriters from writing the same label
        // at once.
        if (typeWriterCoroutine != null)
        {
            StopCoroutine(typeWriterCoroutine);
        }
        typeWriterCoroutine = StartCoroutine(typeWriter(content));
    }

    IEnumerator typeWriter(string content)
    {
        int index = 0;
        string show = "";
        var cs = content.ToArray();
        while (index < cs.Length)
        {
            // The text grows by one character every 0.02 s, so a 50-character string takes about
            // one second to appear.
            show += cs[index].ToString();
            contentText.text = show;
            index += 1;
            yield return new WaitForSeconds(0.02f);
        }
        // After the full text shows, it waits the stay time before enabling the next step, and
        // until then clicks are ignored.
        yield return new WaitForSeconds(hideAfterInterval);
        next = true;
        nextStep.SetActive(true);
        onTypeWriterEnd?.Invoke();
        if (nextArrow)
        {
            nextArrow.SetActive(true);
        }
    }

   public void  OnHide()
   {
       Destroy(gameObject);
       // The callback is the one stored by the latest Hide call, or null if Hide was never called.
       endHideAnim?.Invoke();
   }

   public void Hide(Action endHide=null)
   {
	    anim.Play("hide");
		endHideAnim = endHide;
   }

    public void OnClickNext()
    {
        if (next)
        {
            onClickCallBack?.Invoke();
        }
    }

}
