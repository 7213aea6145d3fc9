/*
 * Loads MainScene in the background with activation held back, fills the progress image, then lets
 * the scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    [SerializeField] Image proceed;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(loading());
    }

    IEnumerator loading()
    {
        AsyncOperation loading = SceneManager.LoadSceneAsync("MainScene");
        loading.allowSceneActivation = false;
		
        float p = 0;
        //假补进度条,实际加载进度卡在0.9之后好久
        while (p < 1)
        {
            yield return null;
            // At 0.5 per second the bar goes from 0 to 1 in about two seconds, whatever the real
            // load progress.
            p += Time.deltaTime*0.5f;
            proceed.fillAmount = p;
        }
        loading.allowSceneActivation = true; 
    }
}
