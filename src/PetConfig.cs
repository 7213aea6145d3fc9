/*
 * Pet reward asset: an IRewardConfig that adds a uiPrefab reference.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="PetConfig",menuName ="Star/Config/PetConfig")]
public class PetConfig : IRewardConfig
{
    public GameObject uiPrefab;
}
