/*
 * World asset: a prefab plus the decoration items needed to upgrade it. Each item holds a list of
 * DecoConfig entries with a cost, unlock type, level and icon.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "WorldConfig", menuName = "Star/Config/WorldConfig",order =0)]
public class WorldConfig : ScriptableObject
{
    public GameObject WorldPrefab;
    public List<DecoItem> upgradeNeed;

    public DecoItem GetDecoItemByDecoId(int decoId)
    {
        // Null when no item has this id.
        return upgradeNeed.Find(x => x.Id == decoId);
    }
}

[System.Serializable]
public class DecoItem
{
    public int Id;
    public List<DecoConfig> _Decos;
}

[System.Serializable]
public class DecoConfig
{
    public int Cost;
    public UnlockType unlockType;
    public int Level;
    public Sprite iconUI;
}
