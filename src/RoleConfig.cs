/*
 * Role asset with three chance-based bonuses. Each getter rolls a new Random and returns the bonus
 * value when the roll is at most its rate, and 0 otherwise. For example, rate 0.25 with value 50
 * gives 50 in about a quarter of calls.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "RoleConfig", menuName = "Star/Config/RoleConfig")]
public class RoleConfig : IRewardConfig
{
    [Header("开局奖励")]
    public Buffer startGameScore;
    [Header("单局金币")]
    public Buffer roundCoin;
    [Header("结算额外收益")]
    public Buffer extraProfit;
    public GameObject uiPrefab;

    public int GetStartGameScore()
    {
        if (new System.Random().NextDouble() <= startGameScore.rate)
        {
            // The cast drops any fraction, so 12.9 becomes 12.
            return (int)startGameScore.value;
        }
        else
        {
            return 0;
        }
    }
    public int GetRoundExtraCoin()
    {
        if (new System.Random().NextDouble() <= roundCoin.rate)
        {
            return (int)roundCoin.value;
        }
        else
        {
            return 0;
        }
    }

    public float GetExtraProfit()
    {
        if (new System.Random().NextDouble() <= extraProfit.rate)
        {
            return extraProfit.value;
        }
        else
        {
            return 0;
        }
    }
}
