/// <summary>
/// Ways a reward can be unlocked, as used by UnlockWay.
/// </summary>
public enum UnlockType
{
    defaultUnlock,
    Free,
    coin,
    gem,
    ad,
    score,
    signInTimes,
    gameTimes,
    Box
}
