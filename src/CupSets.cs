/*
 * Catalog of cup configs, with lookups by id and by list index. Locked or unlocked state comes
 * from SaveData.playerData, so the random locked pick and the unlocked count reflect the current
 * save.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "CupSets", menuName = "Star/Sets/CupSets")]
public class CupSets : ScriptableSingleton<CupSets>
{
    public List<CupConfig> cupSets;
    public Sprite Icon;
    public string _Name;
    public CupConfig GetCupConfig(int _cupId)
    {
        // Returns null when no cup has this id.
        return cupSets.Find(x => x.Id == _cupId);
    }

    public CupConfig GetRandomLockedCupByType(UnlockType _unlockType)
    {
        // The query is lazy, so Count and ToList each read the save state again.
        var lockedCups = cupSets.Where(item => item.unlockWay.unlockType == _unlockType && SaveData.playerData.GetCupSaveById(item.Id).state == RewardStates.locked);
        if (lockedCups!=null )
        {
            if (lockedCups.Count() >0)
            {
                var result = Helper.RandomFromList(lockedCups.ToList(), 1, new System.Random());
                return result[0];
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }
    public int GetUnlockedCupCount()
    {
        int count = 0;
        for (int i = 0; i < cupSets.Count; i++)
        {
            // Free cups count as unlocked whatever their saved state.
            if (SaveData.playerData.GetCupSaveById(cupSets[i].Id).state == RewardStates.unlocked
                || cupSets[i].unlockWay.unlockType == UnlockType.Free)
            {
                count++;
            }
        }
        return count;
    }

    public int GetIndexOf(int id)
    {
        var config = GetCupConfig(id);
        if (config != null)
        {
            return cupSets.IndexOf(config);
        }
        else
        {
            // An unknown id falls back to index 0, the first cup.
            return 0;
        }
    }

    public CupConfig GetCupConfigByIndex(int _index)
    {
        // Throws ArgumentOutOfRangeException outside 0 to Count - 1.
        return cupSets[_index];
    }
}
