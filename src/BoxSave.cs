/*
 * Serializable treasure-box save: count of locked boxes and countdown end stamp.
 */
using System;

[Serializable]
public class BoxSave
{
    //未打开的宝箱数
    public int lockedBox;
    //倒计时结束的时间
    public string getBoxTimeStamp;
}
