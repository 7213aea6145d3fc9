/*
 * Rolls the contents of a reward box. GetBoxRwds walks boxSets in order and draws each entry on
 * its own with its rate, so a box may hold none, some or all of them. Coin and gem entries get an
 * amount from their range. Cup, pet and role entries pick a random locked item that unlocks by box
 * and flag it in RedPointMgr. Props entries pick one of three prop ids with a weighted amount.
 * Display text and icons come from the BoxRwdInfo fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "BoxRwdSets", menuName = "Star/Sets/BoxRwdSets")]
public class BoxRwdSets : ScriptableSingleton<BoxRwdSets>
{
    public List<BoxRwdConfig> boxSets;

    /// <summary>
    /// Amount and weight pairs for props rewards, passed as tuples to Helper.PickWeightedRandom.
    /// </summary>
    [SerializeField]
    PropsAmountRate[] propsAmount;


    [Serializable]
    public struct BoxRwdInfo
    {
        public string _name;
        public string desc;
        public Sprite icon;
    }
    /// <summary>
    /// Used for coin rewards as well as gem rewards.
    /// </summary>
    public BoxRwdInfo gemInfo;
    public BoxRwdInfo colorInfo;
    public BoxRwdInfo hammerInfo;
    public BoxRwdInfo shuffleInfo;

    public List<BoxRwd> GetBoxRwds()
    {
        // One generator serves every draw in a single call.
        System.Random rd = new System.Random();
        List<BoxRwd> rwds = new List<BoxRwd>();
        for (int i = 0; i < boxSets.Count; i++)
        {
            var item = boxSets[i];
            // NextDouble returns values in [0, 1), so a rate of 1 always passes and a rate of 0.3
            // passes in about 30% of boxes.
            if (rd.NextDouble() <= item.rate)
            {
                BoxRwd boxRwd =new BoxRwd();
                boxRwd.rwdType = item.rwdType;
                switch (item.rwdType)
                {
                    case BoxRwdType.coin:
                    case BoxRwdType.gem:
                        boxRwd._name = gemInfo._name;
                        boxRwd.desc = gemInfo.desc;
                        boxRwd.rwdIcon = gemInfo.icon;
                        // Next excludes its upper bound, hence the +1: minAmount 5 and maxAmount
                        // 10 yield 5 through 10.
                        boxRwd.amount = rd.Next(item.minAmount, item.maxAmount + 1);
                        rwds.Add(boxRwd);
                        break;
                    case BoxRwdType.cup:
                        // Null when no box-unlockable cup is still locked; the entry then adds
                        // nothing to the box.
                        var cupsLocked = ScriptableSingleton<CupSets>.Instance.GetRandomLockedCupByType(UnlockType.Box);
                        if (cupsLocked != null)
                        {
                            boxRwd.Id = cupsLocked.Id;
                            rwds.Add(boxRwd);
                            // The cup id is registered with RedPointMgr at the moment it is
                            // rolled.
                            RedPointMgr.Instance.AddId(RedPointMgr.cupId, boxRwd.Id);
                        }
                        break;
                    case BoxRwdType.pet:
                        var petLocked = ScriptableSingleton<PetSets>.Instance.GetRandomLockedPetByType(UnlockType.Box);
                        if (petLocked != null)
                        {
                            boxRwd.Id = petLocked.Id;
                            rwds.Add(boxRwd);
                            RedPointMgr.Instance.AddId(RedPointMgr.petId, boxRwd.Id);
                        }
                        break;
                    case BoxRwdType.Role:

                        // Same rule for roles, using RoleSets' GetRandomLockedRoleByType.
                        var roleLocked = ScriptableSingleton<RoleSets>.Instance.GetRandomLockedRoleByType(UnlockType.Box);
                        if (roleLocked != null)
                        {
                            boxRwd.Id = roleLocked.Id;
                            rwds.Add(boxRwd);
                            RedPointMgr.Instance.AddId(RedPointMgr.roleId, boxRwd.Id);
                        }
                        break;
                    case BoxRwdType.props:
                        // The projection is lazy and is only enumerated inside PickWeightedRandom.
                        var data = Enumerable.Range(0, propsAmount.Length).Select(index => new Tuple<int, double>(propsAmount[index].amount, propsAmount[index].rate));

                        // Next(1, 4) returns 1, 2 or 3 with equal chance, matching the three cases
                        // below.
                        boxRwd.Id = rd.Next(1, 4);//Props Id
                        boxRwd.amount = Helper.PickWeightedRandom(data,rd);
                        switch (boxRwd.Id)
                        {
                            case 1: // change color
                                boxRwd.rwdIcon = colorInfo.icon;
                                boxRwd._name = colorInfo._name;
                                boxRwd.desc = colorInfo.desc;
                                break;
                            case 2: // hammer
                                boxRwd.rwdIcon = hammerInfo.icon;
                                boxRwd._name = hammerInfo._name;
                                boxRwd.desc = hammerInfo.desc;
                                break;
                            case 3: // shuffle

                                boxRwd.rwdIcon = shuffleInfo.icon;
                                boxRwd._name = shuffleInfo._name;
                                boxRwd.desc = shuffleInfo.desc;
                                break;
                        }
                        rwds.Add(boxRwd);
                        break;
                }
            }
        }
        return rwds;
    }

}
/// <summary>
/// One possible props amount and its weight.
/// </summary>
[Serializable]
public class PropsAmountRate
{
    public int amount;
    public float rate;
}
/// <summary>
/// One rolled reward. Id is set only for cup, pet, role and props; amount is set only for coin, gem
/// and props.
/// </summary>
[Serializable]
public class BoxRwd
{
    public int Id;
    public int amount;
    public BoxRwdType rwdType;
    public Sprite rwdIcon;
    public string desc;
    public string _name;
}

/// <summary>
/// Unity serializes enum fields by their integer value, so inserting a member before an existing
/// one changes what saved assets mean.
/// </summary>
public enum BoxRwdType
{
    coin,
    gem,
    cup,
    pet,
    props,
    Role
}
