/// <summary>
/// Rewarded-video callback; PopUpGameOver pays coins only when finish is true.
/// </summary>
public delegate void RewardVideoComplete(bool finish);
