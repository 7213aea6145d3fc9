/*
 * Asset listing world configs by index. The current world is the entry at DecorationManager's
 * current index, and its deco configs are looked up by deco id, then by level.
 */
using UnityEngine;
using System.Collections.Generic;


[CreateAssetMenu(fileName = "WorldSets", menuName = "Star/Sets/WorldSets")]
public class WorldSets : ScriptableSingleton<WorldSets>
{
    public List<WorldConfig> data;

    public DecoConfig GetCurrentWorldDecoConfig(int decoID, int level)
    {
        return this.GetCurrentWorldConfig().upgradeNeed.Find(x => x.Id == decoID)._Decos.Find(x => x.Level == level);
    }
    public WorldConfig GetCurrentWorldConfig()
    {
        return GetWorldConfigById(DecorationManager.Instance.CurrentWorldIndex);
    }

    public WorldConfig GetWorldConfigById(int worldId)
    {
        return data[worldId];
    }

    public int GetIndexof(WorldConfig config)
    {
        return data.IndexOf(config);
    }

}
