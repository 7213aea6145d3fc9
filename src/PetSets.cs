/*
 * Catalog of pet configs, with lookups by id and by list index. Each pet's locked or unlocked
 * state is read from SaveData.playerData, so the random pick and the count follow the current
 * save.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "PetSets", menuName = "Star/Sets/PetSets")]
public class PetSets : ScriptableSingleton<PetSets>
{
    public Sprite Icon;
    public string _Name;
    public List<PetConfig> petSets;
    public PetConfig GetPetConfig(int petId)
    {
        // Null when no pet has this id.
        return petSets.Find(x => x.Id == petId);
    }

    public PetConfig GetRandomLockedPetByType(UnlockType _unlockType)
    {
        // Keeps pets whose unlock type matches and whose saved state is locked; the lazy query
        // runs again for Count and for ToList.
        var lockedPets = petSets.Where(item => item.unlockWay.unlockType == _unlockType && SaveData.playerData.GetPetSaveById(item.Id).state == RewardStates.locked);
        if (lockedPets != null)
        {
            if (lockedPets.Count() > 0)
            {
                var result = Helper.RandomFromList(lockedPets.ToList(), 1, new System.Random());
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
    public int GetUnlockedPetCount()
    {
        int count = 0;
        for (int i = 0; i < petSets.Count; i++)
        {
            // Free pets are counted even if the save does not mark them unlocked.
            if (SaveData.playerData.GetPetSaveById(petSets[i].Id).state == RewardStates.unlocked
                || petSets[i].unlockWay.unlockType == UnlockType.Free)
            {
                count++;
            }
        }
        return count;
    }

    public int GetIndexOf(int id)
    {
        var config = GetPetConfig(id);
        if (config != null)
        {
            return petSets.IndexOf(config);
        }
        else
        {
            // Unknown ids map to index 0.
            return 0;
        }
    }

    public PetConfig GetPetConfigByIndex(int _index)
    {
        // Throws outside 0 to Count - 1.
        return petSets[_index];
    }
}
