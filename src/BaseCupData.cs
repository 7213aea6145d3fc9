/*
 * Serializable per-level cup settings: break count, scale, price and duration.
 */
using System;

[Serializable]
public class BaseCupData
{
    public BreakLevel Level;
    //达到该等级的消除个数
    public int BreakCount;
    public float Scale;
    public int Price;
    public float Duration;
}
