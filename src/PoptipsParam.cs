/*
 * Holds what PopupTips.Show needs for one tip: prefab name, text, lifetime and position.
 */
using UnityEngine;

public class PoptipsParam
{
    //提示类型，即提示预制体的名字
    public string type;
    public string content;
    //显示时长
    public float destroyTime;
    //PopupWindowUI下的本地坐标
    public Vector2 rectlocalPos;

    public PoptipsParam(string _type, string _content)
    {
        type = _type;
        content = _content;
    }
}
