/*
 * Sets _GrayscaleAmount on this object's sprite material; Decoration passes 0 for nodes in an
 * unlocked world.
 */
using UnityEngine;
using System.Collections;

public class GrayScaleGradient : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public void SetFloat(float p)
    {
        GetComponent<SpriteRenderer>().material.SetFloat("_GrayscaleAmount", p);
    }

    IEnumerator gradient()
    {
        for (float p = 1; p > 0; p -= Time.deltaTime)
        {
            yield return 0;
        }
    }
}
