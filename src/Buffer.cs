/*
 * Serializable pair of a trigger probability and its effect value.
 */
using System;

[Serializable]
public class Buffer
{
    //触发概率
    public float rate;
    public float value;
}
