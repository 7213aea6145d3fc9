/// <summary>
/// Reward states: locked, waiting for an ad to unlock, or unlocked.
/// </summary>
public enum RewardStates
{
    locked,
    waitingAd2Unlock,
    unlocked
}
