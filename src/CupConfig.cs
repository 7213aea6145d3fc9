/*
 * Cup reward asset: an IRewardConfig that adds a uiPrefab reference.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="CupConfig",menuName ="Star/Config/CupConfig")]
public class CupConfig :IRewardConfig
{

    public GameObject uiPrefab;

   
}
