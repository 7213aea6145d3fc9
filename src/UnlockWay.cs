/*
 * Serializable pairing of an UnlockType with an extra ad flag.
 */
using System;

[Serializable]
public class UnlockWay
{
    public UnlockType unlockType;
    //满足条件后还需看广告解锁
    public bool unlockWithAd;
}
