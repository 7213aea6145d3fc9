/*
 * Draws debug labels in green at font size 50 on every GUI pass, comparing the print
 * RectTransform's world and anchored positions with the mouse position and with screen and world
 * conversions made through uiCam and Camera.main.
 */
using UnityEngine;

public class CoorTest : MonoBehaviour
{
    public Camera uiCam;
    public RectTransform print;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnGUI()
    {
        GUIStyle lableStyle = new GUIStyle();
        lableStyle.fontSize = 50;
        lableStyle.normal.textColor = Color.green;
        GUILayout.Label(string.Format("transform.position::{0}", print.transform.position), lableStyle);
        GUILayout.Label(string.Format("transform.anchoredPosition::{0}", print.anchoredPosition), lableStyle);
        GUILayout.Label(string.Format("mouse position::{0}", Input.mousePosition), lableStyle);
        GUILayout.Label(string.Format("ui screen position::{0}", RectTransformUtility.WorldToScreenPoint(uiCam, print.transform.position)), lableStyle);
        // The screen point is a Vector2, so it reaches ScreenToWorldPoint with a z of 0, which is
        // a point on the main camera's own plane.
        GUILayout.Label(string.Format("ui world position::{0}", Camera.main.ScreenToWorldPoint(RectTransformUtility.WorldToScreenPoint(uiCam, print.transform.position))), lableStyle);
        GUILayout.Label(string.Format("mouse  world position::{0}", Camera.main.ScreenToWorldPoint(Input.mousePosition)), lableStyle);
    }
}
