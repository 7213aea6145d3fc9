/*
 * Catalog of role configs. Roles are looked up by id through a dictionary built on first use, or
 * by list index. Unlock state comes from SaveData.playerData.GetRoleData, so
 * GetRandomLockedRoleByType and GetUnlockedRoleCount follow the current save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "RoleSets", menuName = "Star/Sets/RoleSets")]
public class RoleSets : ScriptableSingleton<RoleSets>
{
    public List<RoleConfig> data;
    Dictionary<int, RoleConfig> dataDic;
    /// <summary>
    /// Built once from data on first access. ToDictionary throws on duplicate ids, and later
    /// changes to data are not reflected.
    /// </summary>
    Dictionary<int, RoleConfig> DataDic
    {
        get
        {
            if (dataDic == null)
            {
                dataDic = data.ToDictionary(x => x.Id, x => x);
            }
            return dataDic;
        }
    }

    public Sprite Icon;
    public string _Name;
    public RoleConfig GetRoleConfig(int roleId)
    {
        // The indexer throws KeyNotFoundException for an unknown id.
        return DataDic[roleId];
    }

    public int GetUnlockedRoleCount()
    {
        var count = 0;
        for (int i = 0; i < data.Count; i++)
        {
            // Free roles count as unlocked whatever their saved state.
            if (SaveData.playerData.GetRoleData(data[i].Id).state == RewardStates.unlocked
                || data[i].unlockWay.unlockType == UnlockType.Free)
            {
                count++;
            }
        }
        return count;
    }


    public RoleConfig GetRandomLockedRoleByType(UnlockType _unlockType)
    {
        // Locked roles of the given unlock type; the lazy query is evaluated again by Count and by
        // ToList.
        var lockedRoles = data.Where(item => item.unlockWay.unlockType == _unlockType && SaveData.playerData.GetRoleData(item.Id).state == RewardStates.locked);
        if (lockedRoles != null)
        {
            if (lockedRoles.Count() > 0)
            {
                var result = Helper.RandomFromList(lockedRoles.ToList(), 1, new System.Random());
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

    public RoleConfig GetRoleConfigByIndex(int index)
    {
        // Throws outside 0 to Count - 1.
        return data[index];
    }

    public int GetIndexOf(int Id)
    {
        var config = GetRoleConfig(Id);
        if (config != null)
        {
            return data.IndexOf(config);
        }
        else
        {
            return 0;
        }
    }
}
