/*
 * Records reward ids per key in PlayerPrefs as one comma-joined string, and turns red-dot markers
 * on or off from them. AddId and RemoveId read the list, change it and write the whole list back;
 * NotUsedIds parses the string again on each call. UpdateRedPoints visits every RedPoint, inactive
 * ones included. It shows the box dot when a box can be unlocked, and each other dot when its list
 * is not empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ids of newly got rewards not used yet, kept in PlayerPrefs as a comma-separated list per key.
/// </summary>
public class RedPointMgr : Singeton<RedPointMgr>
{
    public const string cupId = "cupId";
    public const string roleId = "roleId";
    public const string petId = "petId";

    public void AddId(string key, int id)
    {
        var ids = NotUsedIds(key);
        // Ids are compared as strings, so adding 5 twice stores "5" only once.
        if (ids.Contains(id.ToString()))
        {
            return;
        }
        ids.Add(id.ToString());
        PlayerPrefs.SetString(key, string.Join(",", ids));
    }

    public void RemoveId(string key, int id)
    {
        var ids = NotUsedIds(key);
        ids.Remove(id.ToString());
        PlayerPrefs.SetString(key, string.Join(",", ids));
    }

    public List<string> NotUsedIds(string key)
    {
        string str = PlayerPrefs.GetString(key, "");
        // A missing or empty key gives an empty list rather than a list holding one empty string.
        if (str == "")
        {
            return new List<string>();
        }
        return new List<string>(str.Split(','));
    }

    public void UpdateRedPoints()
    {
        foreach (var point in Object.FindObjectsOfType<RedPoint>(true))
        {
            switch (point.redPointType)
            {
                case RedPoint.RedPointType.box:
                    point.SetActive(SaveData.playerData.IfCanUnlockBox());
                    break;
                case RedPoint.RedPointType.role:
                    point.SetActive(NotUsedIds(roleId).Count > 0);
                    break;
                case RedPoint.RedPointType.cup:
                    point.SetActive(NotUsedIds(cupId).Count > 0);
                    break;
                case RedPoint.RedPointType.pet:
                    point.SetActive(NotUsedIds(petId).Count > 0);
                    break;
                case RedPoint.RedPointType.role_cup:
                    // role_cup lights when any of the role, cup or pet lists holds an id.
                    point.SetActive(NotUsedIds(roleId).Count > 0 || NotUsedIds(cupId).Count > 0 || NotUsedIds(petId).Count > 0);
                    break;
                default:
                    point.SetActive(false);
                    break;
            }
        }
    }
}
