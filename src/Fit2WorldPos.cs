/*
 * When Fit is called, places this UI element over a world Transform by converting that Transform's
 * position through the UI camera into the parent RectTransform's local space.
 */
using UnityEngine;

/// <summary>
/// 把屏幕ui坐标跟随到世界坐标
/// </summary>
public class Fit2WorldPos : MonoBehaviour
{
    [SerializeField] private Transform worldPos;
    [SerializeField] private Camera uiCam;

    public void Fit()
    {
        Vector2 target = Vector2.zero;
        RectTransform rect = transform.parent.GetComponent<RectTransform>();
        Helper.WorldPoint2RectLocalPoit(worldPos.position, uiCam, rect,out target);
        transform.GetComponent<RectTransform>().localPosition = target;
    }

}
