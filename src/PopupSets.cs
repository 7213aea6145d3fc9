/*
 * Looks up the popup prefab registered for an id and instantiates a new copy on every GetPopup
 * call, leaving the stored prefab untouched.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PopupSets", menuName = "Star/Sets/PopupSets")]
public class PopupSets : ScriptableSingleton<PopupSets>
{
    public List<PopupWindowContainer> popups;

    public static PopupWindowContainer GetPopup(PopupIDs _popupIDs)
    {
        var origin = ScriptableSingleton<PopupSets>.Instance.popups.Find(x => x.popupId == _popupIDs);
        return GameObject.Instantiate(origin);
    }
}
