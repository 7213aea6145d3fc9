/*
 * Shows only the page at index page; an out-of-range index hides every page.
 */
using UnityEngine;

public class StorePopUp : PopupWindowContainer
{
    [SerializeField] GameObject[] pages;

    //打开到第page页
    public void Init(int page)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == page);
        }
    }
}
