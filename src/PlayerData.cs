/*
 * Holds the player's persistent profile and the rules that change it: currency, world decoration
 * levels, unlock states for roles, cups and pets, the box timer, prop counts, counters and
 * settings. Almost every mutator changes a field and then calls SaveData.Save, which serializes
 * the static SaveData.playerData, so changes persist only when made on that instance. Roles, cups
 * and pets share one generic path. GetSaveDataById creates a locked entry on first lookup, Unlock
 * moves it toward unlocked according to its config, and AddAdTimes calls Unlock once enough ads
 * are watched. CheckUnlockRwd compares best score, sign-in count or game count against each config
 * and queues popups for whatever it unlocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerData
{
    /// <summary>
    /// Invoked by UpgradeDeco right after a level increase and before the save.
    /// </summary>
    public Action OnFinishUpgrade;
    public Action OnRoleCostumeAdTimesChange;

   /// <summary>
   /// Counts gem rewards claimed today. AddDailyGetGemTimes increments it and ResetNewDay sets it
   /// back to zero.
   /// </summary>
   public int DailyGetGemTimes=0;
    public int Coin;
    
    public int Gem;

    // World,Decoration等数据
    public List<WorldSave> worldData;

    //解锁的角色皮肤
    public List<RoleSave> unlockedRoleData;
   
    //礼包保存数据
    public BoxSave boxSave;
 
    //unlocked pet
    public List<PetSave> unlockedPets;

    //unlocked Cups
    public List<CupSave> unlockedCups;

    /// <summary>
    /// Not created by DefaultData. getPropSavedList seeds it the first time a prop is read.
    /// </summary>
    public List<PropsSave> propSave;

    //最近次解锁的场景，在升级后需要更新
    public int recentWorldId;
    //最近使用的Cup，pet，costume
    public int RecentUsingCupId;
    public int RecentUsingPetId;
    public int RecentUsingCostumeId;

    /// <summary>
    /// Private but serialized through SerializeField. It is read through SignInTimeStamp, which
    /// replaces an empty value.
    /// </summary>
    [SerializeField] private string signInTimeStamp;

    //最佳分数
    public int BestScore;
    
    // 登录游戏天数
    public int SignInGameTimes;
    //玩游戏局数
    public int GameTimes;
    // 看广告的次数
    public int watchedAdTimes;
    //设置
    public int musicVolume;
    public int effectVolume;
    /// <summary>
    /// Each settings setter saves immediately. DefaultData sets both volumes to 1.
    /// </summary>
    public void SetMusic(int v)
    {
        musicVolume = v;
        SaveData.Save();
    }

    public void SetEffect(int v)
    {
        effectVolume = v;
        SaveData.Save();
    }

    /// <summary>
    /// Writing through this property persists at once, while assigning the recentWorldId field
    /// directly does not.
    /// </summary>
    public int RecentWorldId
    {
        get => recentWorldId;
        set
        {
            recentWorldId = value;
            SaveData.Save();
        }
    }

    /// <summary>
    /// Stores the value as given without comparing it to the current best. BestScore also feeds
    /// score-based unlock checks.
    /// </summary>
    public void SetBestScore(int _score)
    {
        BestScore = _score;
        SaveData.Save();
    }

    /// <summary>
    /// The save runs before the PlayerAssetChange broadcast, so listeners already see the persisted
    /// balance.
    /// </summary>
    public void AddCoin(int coin)
    {
        Coin += coin;
        SaveData.Save();

        GameEventCenter.Broadcast(Event_Type.PlayerAssetChange);
    }

    /// <summary>
    /// Besides counting, it stamps GameMainLoop's GetAdGemTimeStamp with TimeValidator's real time
    /// before saving.
    /// </summary>
    public void AddDailyGetGemTimes()
    {
        DailyGetGemTimes += 1;
        GameMainLoop.Instance.GetAdGemTimeStamp = TimeValidator.Instance.GetRealTime();
        SaveData.Save();
    }
    
    public void AddGem(int gem)
    {
        // The gem sound plays on every call, including reward grants that pass through here.
        AudioPlayer.instance.Play(ScriptableSingleton<AudioSources>.Instance.gemAudio);
        Gem += gem;
        SaveData.Save();
        GameEventCenter.Broadcast(Event_Type.PlayerAssetChange);
    }

    /// <summary>
    /// Nothing in this method keeps Gem from going below zero. UseProp charges gems through this
    /// path when a prop has no free uses left.
    /// </summary>
    public void DeductGem(int gem)
    {
        Gem -= gem;
        SaveData.Save();
        GameEventCenter.Broadcast(Event_Type.PlayerAssetChange);
    }

    public void DeductCoin(int coin)
    {
        Coin -= coin;
        SaveData.Save();
        GameEventCenter.Broadcast(Event_Type.PlayerAssetChange);
    }

    /// <summary>
    /// 检查worldId是否能解锁 ，index所指的worldIndex满级，下一个世界才解锁
    /// </summary>
    /// <param name="worldIndex"></param>
    /// <returns></returns>
    public bool IfUnlockWorldId(int worldIndex)
    {
        if (worldIndex == 0)
        {
            return true;
        }

        int lastIndex = worldIndex - 1;
        
       return IfMaxLevel(lastIndex);
    }

    /// <summary>
    /// index所指向的世界满级吗
    /// </summary>
    /// <param name="lastIndex"></param>
    /// <returns></returns>
    public bool IfMaxLevel(int lastIndex)
    {
        WorldConfig worldConfig = ScriptableSingleton<WorldSets>.Instance.GetWorldConfigById(lastIndex);
        int decoCount = worldConfig.upgradeNeed.Count;
        int decoMaxLvCount = 0;
        for (int i = 0; i < decoCount; i++)
        {
            if (IfDecoMaxLevel(lastIndex, worldConfig.upgradeNeed[i].Id))
            {
                decoMaxLvCount++;
            }
        }
        return decoMaxLvCount >= decoCount;
    }


    #region --- 通用奖励解锁 ---
    /// <summary>
    /// Global watched-ad counter. It is separate from the per-item watchedAdTimes kept in reward
    /// save entries.
    /// </summary>
    public void AddAdTimes()
    {
        watchedAdTimes++;
        SaveData.Save();
    }
    
    /// <summary>
    /// Finds the entry by Id. On a miss it creates a locked entry with zero ads, appends it and
    /// saves, so looking up any new id grows the list.
    /// </summary>
    private T GetSaveDataById<T>(int _Id,ref List<T> savedList) where T : IRewardSaveData, new()
    {
       var data= savedList.Find(x => x.Id == _Id);
       if (data == null)
       {
           data = new T();
           data.Id = _Id;
           data.watchedAdTimes = 0;
           data.state = RewardStates.locked;
           savedList.Add(data);
           SaveData.Save();
       }

       return data;

    }
    /// <summary>
    /// Two-step state machine. Locked becomes waitingAd2Unlock when the config requires an ad, and
    /// otherwise becomes unlocked. WaitingAd2Unlock becomes unlocked. The out flag is true only for
    /// a move into unlocked, which also broadcasts UnlockNewRole_Cup. An item already unlocked, or
    /// an id with no config, keeps its state and reports false, though the method still saves.
    /// </summary>
    private void Unlock<T>(int id, ref List<T> savedList,ref bool unlocked) where T: IRewardSaveData, new()
    {
        bool realUnlock = false;
        var rwdSave = GetSaveDataById(id,ref savedList);
        
        
        var rwdConfig = getRwdConfig(id ,rwdSave);

      

        if (rwdConfig != null)
        {
            if (rwdSave.state == RewardStates.locked)
            {
                if (rwdConfig.unlockWay.unlockWithAd)
                {
                    rwdSave.state = RewardStates.waitingAd2Unlock;
                }
                else
                {
                    rwdSave.state = RewardStates.unlocked;
                    realUnlock = true;
                    GameEventCenter.Broadcast(Event_Type.UnlockNewRole_Cup);
                }
            }
            else if (rwdSave.state == RewardStates.waitingAd2Unlock)
            {
                rwdSave.state = RewardStates.unlocked;
                realUnlock = true;
                GameEventCenter.Broadcast(Event_Type.UnlockNewRole_Cup);
            }
        }

        unlocked = realUnlock;
     
        SaveData.Save();
    }

    /// <summary>
    /// Picks the config table by the save entry's runtime type. Types other than RoleSave, CupSave
    /// or PetSave yield null, which Unlock treats as nothing to unlock.
    /// </summary>
    private IRewardConfig getRwdConfig<T>(int id, T saveData) where T: IRewardSaveData, new()
    {
        IRewardConfig rwdConfig = null;

        var t = saveData.GetType();

        if (t == typeof(RoleSave))
        {
            rwdConfig = ScriptableSingleton<RoleSets>.Instance.GetRoleConfig(id);
        }
        else if (t == typeof(CupSave))
        {
            rwdConfig= ScriptableSingleton<CupSets>.Instance.GetCupConfig(id);
        }
        else if (t ==typeof(PetSave))
        {
            rwdConfig = ScriptableSingleton<PetSets>.Instance.GetPetConfig(id);
        }
        return rwdConfig;

    }

    /// <summary>
    /// Counts one ad and calls Unlock once the count reaches cost. Take an ad-gated item starting
    /// from locked with cost 3. The third ad only moves it to waitingAd2Unlock, and the fourth
    /// moves it to unlocked.
    /// </summary>
    private void AddAdTimes<T>(int id, ref List<T> savedList,int cost) where T : IRewardSaveData, new()
    {
        var rwdSaveData = GetSaveDataById(id, ref savedList);
        
        rwdSaveData.watchedAdTimes++;

        if (rwdSaveData.watchedAdTimes >= cost)
        {
            bool unlocked = false;
            Unlock(id, ref savedList, ref unlocked);
        }
       
        SaveData.Save();
    }

    private bool CheckIfUnlockNewCup(UnlockType _unlockType, out List<IRewardConfig> rwd)
    {
        checkIfUnlockNewCup(_unlockType, out var unlockedNewCup, out rwd);
        return unlockedNewCup;
    }
    /// <summary>
    /// Picks the stat for the unlock type: best score, sign-ins or games played. It then unlocks
    /// every still-locked cup of that type whose cost the stat meets. With BestScore 500, a score
    /// cup costing 400 qualifies and one costing 600 does not. A matching cup is listed even when
    /// UnlockCup only moves it to waiting for an ad.
    /// </summary>
    private void checkIfUnlockNewCup(UnlockType _unlockType, out bool unlockedNewCup,out List<IRewardConfig> rwd)
    {
        bool getNewRwd = false;
        var rwds = new List<IRewardConfig>();
        // Stays 0 for any other unlock type, so only configs of that type costing 0 or less
        // qualify.
        int _Amount = 0;

        if (_unlockType == UnlockType.score)
        {
            _Amount = BestScore;
        }
        else if (_unlockType == UnlockType.signInTimes)
        {
            _Amount = SignInGameTimes;
        }else if (_unlockType == UnlockType.gameTimes)
        {
            _Amount = GameTimes;
        }

        var cups = ScriptableSingleton<CupSets>.Instance.cupSets;
        for (int i = 0; i < cups.Count; i++)
        {
            var cup = cups[i];
            // The && stops before GetCupSaveById when the type differs. When the type matches,
            // that lookup may itself unlock a defaultUnlock cup before its state is tested.
            if (cup.unlockWay.unlockType == _unlockType && GetCupSaveById(cup.Id).state == RewardStates.locked &&
                cup.cost <= _Amount)
            {
                getNewRwd = true;
               

                var c = ScriptableSingleton<CupSets>.Instance.GetCupConfig(cup.Id);
                rwds.Add(c);
                UnlockCup(cup.Id);
                SaveData.Save();
            }
           
        }

        rwd = rwds;
        unlockedNewCup = getNewRwd;
    }


    /// <summary>
    /// Creates the entry if missing, then runs UnlockCup for cups whose config says defaultUnlock,
    /// so those cups come out unlocked on first access. For an already unlocked cup, Unlock changes
    /// nothing but still saves.
    /// </summary>
    public CupSave GetCupSaveById(int cupId)
    {
        CupSave cupSave = GetSaveDataById(cupId,ref unlockedCups);
        if (ScriptableSingleton<CupSets>.Instance.GetCupConfig(cupId).unlockWay.unlockType == UnlockType.defaultUnlock)
        {
            UnlockCup(cupId);
        }
        return cupSave;
    }

    /// <summary>
    /// Returns true only when this call moved the cup into unlocked.
    /// </summary>
    public bool  UnlockCup(int id)
    {
        bool unlock = false;
        Unlock(id, ref unlockedCups,ref  unlock);
        return unlock;
    }

	public void AddCupAdTimes(int cupId, int cost)
	{
        AddAdTimes(cupId,ref unlockedCups,cost);
    }

    /// <summary>
    /// 选择杯盖
    /// </summary>
    /// <param name="id"></param>
    public void ChooseCup(int id)
    {
        RecentUsingCupId = id;
        SaveData.Save();
    }


    /// <summary>
    /// Runs the cup, role and pet checks for one unlock type. Each newly reported item gets a
    /// queued NewSkin popup and a red-point id under its category. It checks the static
    /// SaveData.playerData instance, not necessarily this one.
    /// </summary>
    public void CheckUnlockRwd(UnlockType _unlockType)
    {
        if (SaveData.playerData.CheckIfUnlockNewCup(_unlockType, out var cups))
        {
            for (int i = 0; i < cups.Count; i++)
            {
                Popup.ShowEnQueue<UnlockNewSkin>(PopupIDs.NewSkin, null).Init(cups[i],true);
                RedPointMgr.Instance.AddId(RedPointMgr.cupId,cups[i].Id);
            }
        }

        if (SaveData.playerData.CheckIfUnlockNewRole(_unlockType, out var roles))
        {
            for (int i = 0; i < roles.Count; i++)
            {
                Popup.ShowEnQueue<UnlockNewSkin>(PopupIDs.NewSkin, null).Init(roles[i], true);
                RedPointMgr.Instance.AddId(RedPointMgr.roleId, roles[i].Id);

            }
        }

        if (SaveData.playerData.CheckIfUnlockNewPet(_unlockType, out var pets))
        {
            for (int i = 0; i < pets.Count; i++)
            {
                Popup.ShowEnQueue<UnlockNewSkin>(PopupIDs.NewSkin, null).Init(pets[i], true);
                RedPointMgr.Instance.AddId(RedPointMgr.petId, pets[i].Id);

            }

        }
    }
    
    #endregion
    
    #region   ---  角色的数据

    /// <summary>
    /// 检查是否解锁新角色
    /// </summary>
    /// <param name="_unlockType">解锁条件类型</param>
    /// <param name="_configs">若解锁，则_configs是解锁的角色config</param>
    /// <returns>是否解锁</returns>
    bool CheckIfUnlockNewRole(UnlockType _unlockType, out List<IRewardConfig> _configs)
    {
         checkIfUnlockNewRole(_unlockType, out var unlock , out _configs);
         return unlock;
    }

    /// <summary>
    /// Uses the same rule as the cup check, applied to RoleSets.data.
    /// </summary>
    void checkIfUnlockNewRole(UnlockType _unlockType, out bool unlock , out List<IRewardConfig> rwds)
    {
        bool getNewRwd = false;
      
        var rwdList = new List<IRewardConfig>();
        int _Amount = 0;

        if (_unlockType == UnlockType.score)
        {
            _Amount = BestScore;
        }
        else if (_unlockType == UnlockType.signInTimes)
        {
            _Amount = SignInGameTimes;
        }else if(_unlockType == UnlockType.gameTimes)
        {
            _Amount= GameTimes;
        }

        var roleConfig = ScriptableSingleton<RoleSets>.Instance.data;
        for (int i = 0; i < roleConfig.Count; i++)
        {
            var rC = roleConfig[i];
            // Unlike the cup and pet scans, this lookup runs for every role before the type test.
            // As a result, defaultUnlock roles get unlocked and saved during any scan, whatever
            // its type.
            var rS = GetRoleData(rC.Id);
            if (rC.unlockWay.unlockType == _unlockType && rS.state == RewardStates.locked  && rC.cost <= _Amount)
            {
                getNewRwd = true;
                var rwd = ScriptableSingleton<RoleSets>.Instance.GetRoleConfig(rC.Id);
                rwdList.Add(rwd);

                UnlockRoleCostume(rC.Id);
                SaveData.Save();
            }
           
        }

        unlock = getNewRwd;
        rwds = rwdList;
    }

    /// <summary>
    /// 角色数据查询
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    public RoleSave GetRoleData(int roleId)
    {
        RoleSave roleSave = GetSaveDataById(roleId ,ref unlockedRoleData);
        // Every lookup of a defaultUnlock role runs UnlockRoleCostume. After the first call it
        // leaves the state unchanged but still saves.
        if (ScriptableSingleton<RoleSets>.Instance.GetRoleConfig(roleId).unlockWay.unlockType ==
            UnlockType.defaultUnlock)
        {
            UnlockRoleCostume(roleId);
        }

        return roleSave;
    }

    /// <summary>
    /// 解锁角色皮肤
    /// </summary>
    /// <param name="_roleId"></param>
    /// <returns></returns>
    public bool UnlockRoleCostume(int _roleId)
    {
        bool getNewRwd = false;

        // getNewRwd becomes true only when the role moves into unlocked, not when it stops at
        // waitingAd2Unlock.
        Unlock(_roleId,ref unlockedRoleData,ref getNewRwd);
        
      
        return getNewRwd;
    }

    public void ChooseRoleCostume(int costumeId)
    {
      
        RecentUsingCostumeId = costumeId;
        
        SaveData.Save();
    }

    
    /// <summary>
    /// Same ad-count rule as AddAdTimes&lt;T&gt;: once the role's watched ads reach cost, Unlock is
    /// called on each further ad.
    /// </summary>
    public void AddAdTimes2RoleCostume(int roleId, int cost)
    {
        AddAdTimes(roleId ,ref unlockedRoleData,cost);

    }
    
    #endregion
    
    #region --- 建筑升级 ---
    /// <summary>
    /// 检查世界建筑是否满级
    /// </summary>
    /// <param name="worldId"></param>
    /// <param name="decoId"></param>
    /// <returns></returns>
    public bool IfDecoMaxLevel(int worldId, int decoId)
    {
        var level = GetDecoLevelById(worldId, decoId);
        // The maximum level is the number of entries in the deco item's _Decos list. With 4
        // entries, level 4 or higher counts as max.
        return level >= ScriptableSingleton<WorldSets>.Instance.GetWorldConfigById(worldId).GetDecoItemByDecoId(decoId)._Decos.Count;
    }

    /// <summary>
    /// Reading a level creates a level-0 entry, and its world entry, if either is missing, then
    /// saves.
    /// </summary>
    public int GetDecoLevelById(int worldId, int decoId)
    {
        return getDecoSave(worldId, decoId).Level;
    }
   
    /// <summary>
    /// 建筑升级
    /// </summary>
    /// <param name="decoId"></param>
    public void UpgradeDeco(int decoId)
    {
        // The world comes from DecorationManager's current world index, not a parameter.
        var worldId = DecorationManager.Instance.CurrentWorldIndex;
        var save = getDecoSave(worldId, decoId);
        save.Level++;
        OnFinishUpgrade?.Invoke();

        // The logged value is the sum of all deco levels across every configured world, counted
        // after this increment.
        EventPush.LogEvent("Event_UpgradeBuild", GetAllUnlockedDecoCount().ToString());
        SaveData.Save();
    }

    /// <summary>
    /// Lazily creates the world entry and then the deco entry at level 0 with no ads, saving after
    /// each creation. Every read path therefore doubles as initialization. worldData must not be
    /// null, and DefaultData supplies an empty list.
    /// </summary>
    private WorldSave.DecorationSave getDecoSave(int worldId, int decoId)
    {
       var world = worldData.Find(x=>x.Id == worldId);
       if (world == null)
       {
           world = new WorldSave(){Id= worldId , decorations = new List<WorldSave.DecorationSave>()};
           worldData.Add(world);
           SaveData.Save();
       }

       var deco = world.decorations.Find(x => x.Id == decoId);
       if (deco == null)
       {
           deco = new WorldSave.DecorationSave() {Id= decoId, Level = 0, adTimes =0};
           world.decorations.Add(deco);
           SaveData.Save();
       }
      
       return deco;
    }



    /// <summary>
    /// 增加广告次数
    /// </summary>
    /// <param name="decoId"></param>
    public void AddAdTimes2Deco(int decoId)
    {
        // Counts the ad against the deco in the world currently active in DecorationManager.
        var worldId = DecorationManager.Instance.CurrentWorldIndex;
        
        var deco = getDecoSave(worldId, decoId);

        deco.adTimes += 1;
        SaveData.Save();
    }
    
    /// <summary>
    /// 广告次数是否足够升级该建筑
    /// </summary>
    /// <param name="decoId"></param>
    /// <returns></returns>
    public bool CanUnlockDecoByAdTimes(int decoId)
    {
        bool isNewLv = false;
        int worldId = DecorationManager.Instance.CurrentWorldIndex;
        var deco = getDecoSave(worldId, decoId);

        // The cost comes from the config of the next level, Level + 1. At level 2 with a
        // next-level cost of 3, three stored ads return true.
        var currentNeed =
            ScriptableSingleton<WorldSets>.Instance.GetCurrentWorldDecoConfig(decoId, deco.Level + 1).Cost;

        if (deco.adTimes >= currentNeed)
        {
            // The ad counter resets here, but the level itself is left unchanged.
            deco.adTimes = 0;
            isNewLv = true;
        }
        
        SaveData.Save();
        return isNewLv;
    }
    
    /// <summary>
    /// Like the other deco reads, it creates the entry if missing.
    /// </summary>
    public int GetDecoAdTimes(int decoId)
    {
        var worldId = DecorationManager.Instance.CurrentWorldIndex;
        var deco = getDecoSave(worldId, decoId);
        return deco.adTimes;
    }
    #endregion
    
    #region --- 礼包 ---
    /// <summary>
    /// 礼包是否满了
    /// </summary>
    /// <returns></returns>
    public bool IfMaxBox()
    {
        // Full once the count of held boxes reaches the configured MaxBox.
        return boxSave.lockedBox >= ScriptableSingleton<GameConfig>.Instance.MaxBox;
    }

    /// <summary>
    /// 是否正在倒计时，可以开宝箱
    /// </summary>
    /// <returns></returns>
    public bool IsCountTime()
    {
        // The stamp can hold one of three things. It can be empty because no countdown has
        // started, which is the DefaultData value. It can be the UnlockedABox marker after a box
        // is opened. Or it can be the end time written by OpenBox. Only the last of these counts
        // as a running countdown.
        return boxSave.getBoxTimeStamp != "" && boxSave.getBoxTimeStamp != UnlockedABox;
    }
    
    /// <summary>
    /// 倒计时结束，可以领取宝箱
    /// </summary>
    /// <returns></returns>
    public bool IfCanUnlockBox()
    {
        if (IsCountTime())
        {
            var t_end = Helper.GetTime(boxSave.getBoxTimeStamp);
            // True once real time is past the stored end time. An exactly equal time gives zero
            // ticks and still returns false.
            return (TimeValidator.Instance.GetRealTime()).Subtract(t_end).Ticks > 0;
        }

        return false;
    }

    /// <summary>
    /// 开箱子
    /// </summary>
    /// <param name="rwds"></param>
    public void UnlockBox(List<BoxRwd> rwds)
    {
        boxSave.getBoxTimeStamp = UnlockedABox;
        boxSave.lockedBox--;

        for (int i = 0; i < rwds.Count; i++)
        {
            var rwd = rwds[i];
            switch (rwd.rwdType)
            {
                case BoxRwdType.coin:
                    Coin += rwd.amount;
                    break;
                case BoxRwdType.gem:
                    Gem += rwd.amount;
                    break;
                case BoxRwdType.cup:
                    UnlockCup(rwd.Id);
                    break;
                case BoxRwdType.pet:
                    UnlockPet(rwd.Id);
                    break;
                case BoxRwdType.Role:
                    UnlockRoleCostume(rwd.Id);
                    break;
                case BoxRwdType.props:
                    AddPropTimes(rwd.Id, rwd.amount);
                    break;
            }
            
        }
       GameEventCenter.Broadcast(Event_Type.PlayerAssetChange);
	   SaveData.Save();
	  
    }

	/// <summary>
	/// 获得一个宝箱
	/// </summary>
	public void GetBox()
	{
		boxSave.lockedBox += 1;
		SaveData.Save();
	}

    /// <summary>
    /// timeSpan is in hours, and the stamp stores the end time. Opening a 3-hour box stores now
    /// plus 3 hours, after which IsCountTime reports true.
    /// </summary>
    public void OpenBox(int timeSpan)
    {
        //本地计算开箱所需时间
        boxSave.getBoxTimeStamp = Helper.GetTimeStamp(TimeValidator.Instance.GetRealTime().AddHours(timeSpan));
       
        SaveData.Save();
    }

    /// <summary>
    /// Moves the stored end time earlier by the given minutes, so 30 turns an end two hours away
    /// into one an hour and a half away. It parses the stamp directly, so it expects an actual time
    /// written by OpenBox.
    /// </summary>
    public void SpeedUpBoxOpen(int speedUpTimeMinutes)
    {
        var t_end = Helper.GetTime(boxSave.getBoxTimeStamp);
        t_end = t_end.AddMinutes(-speedUpTimeMinutes);
        boxSave.getBoxTimeStamp = Helper.GetTimeStamp(t_end);

        SaveData.Save();
    }
    #endregion
    
    #region   ------宠物数据------
    /// <summary>
    /// Unlike the cup and role lookups, this one does not auto-unlock defaultUnlock pets.
    /// </summary>
    public PetSave GetPetSaveById(int petId)
    {
        return GetSaveDataById(petId ,ref unlockedPets);
    }
    
    /// <summary>
    /// Returns true only when the pet moved into unlocked by this call.
    /// </summary>
    public bool UnlockPet(int id)
    {
        bool getNewRwd = false;

        Unlock(id, ref unlockedPets,ref getNewRwd);

        return getNewRwd;
    }

    public void AddPetAdTimes(int petId)
    {
    }

    /// <summary>
    /// 检查是否解锁新宠物
    /// </summary>
    /// <param name="_unlockType">解锁条件类型</param>
    /// <param name="rwd"></param>
    /// <returns>是否解锁</returns>
    bool CheckIfUnlockNewPet(UnlockType _unlockType, out List<IRewardConfig> rwd)
    {
        bool unlockednewPet;
        checkIfUnlockNewPet(_unlockType, out  unlockednewPet, out rwd);

        return unlockednewPet;
    }

    /// <summary>
    /// Uses the same matching rule as the cup check, over PetSets.petSets. Since GetPetSaveById
    /// does not auto-unlock, a defaultUnlock pet is unlocked here only when this runs with
    /// UnlockType.defaultUnlock, where the amount is 0 and the cost must be 0 or less.
    /// </summary>
    void checkIfUnlockNewPet(UnlockType _unlockType, out bool unlockedNewPet, out List<IRewardConfig> rwd)
    {
        bool getNewRwd = false;
        var rwdConfigs = new List<IRewardConfig>();
        int _Amount = 0;

        if (_unlockType == UnlockType.score)
        {
            _Amount = BestScore;
        }
        else if (_unlockType == UnlockType.signInTimes)
        {
            _Amount = SignInGameTimes;
        }
        else if (_unlockType == UnlockType.gameTimes)
        {
            _Amount = GameTimes;
        }
        var petConfigs = ScriptableSingleton<PetSets>.Instance.petSets;
        for (int i = 0; i < petConfigs.Count; i++)
        {
            var petConfig = petConfigs[i];
            if (petConfig.unlockWay.unlockType == _unlockType && GetPetSaveById(petConfig.Id).state == RewardStates.locked &&
                petConfig.cost <= _Amount)
            {
                getNewRwd = true;

                var petconfig = ScriptableSingleton<PetSets>.Instance.GetPetConfig(petConfig.Id);
                rwdConfigs.Add(petconfig);

                UnlockPet(petConfig.Id);
                SaveData.Save();
            }
        }

        unlockedNewPet = getNewRwd;
        rwd = rwdConfigs;
    }

    /// <summary>
    /// 选择宠物
    /// </summary>
    /// <param name="id">宠物id</param>
    public void ChoosePet(int id)
    {
        RecentUsingPetId = id;
        SaveData.Save();
    }
    #endregion
    
    #region ------道具积分数据存储------

		/// <summary>
		/// Seeds the list with ids 1, 2 and 3 and their starting counts from GameConfig when it is
		/// null or empty. Once any entry exists, no missing ids are added back.
		/// </summary>
		private List<PropsSave> getPropSavedList()
		{
			if (propSave == null || propSave.Count <1)
			{
				propSave = new List<PropsSave>()
				{
					new PropsSave()
					{
						Id = 1,
						remnantTimes = ScriptableSingleton<GameConfig>.Instance.changeColorAmount
					}, 
					new PropsSave()
					{
						Id = 2,
						remnantTimes = ScriptableSingleton<GameConfig>.Instance.hammerAmount
					}, 
					new PropsSave()
					{
						Id = 3,
						remnantTimes = ScriptableSingleton<GameConfig>.Instance.shuffleAmount
					}
				};
				
				SaveData.Save();
			}

			return propSave;
		}

		public PropsSave GetPropSave(int id)
		{
			var list = getPropSavedList();
            return list.Find(x => x.Id == id);
		}

        /// <summary>
        /// Spends a free use while any remain and broadcasts PropsAmountChange. Otherwise it
        /// charges gems by id through DeductGem: 1 costs changeColor, 2 costs hammer and 3 costs
        /// Shuffle. DeductGem broadcasts PlayerAssetChange instead.
        /// </summary>
        public void UseProp(int propId)
        {
            var prop = GetPropSave(propId);
            if (prop.remnantTimes > 0)
            {
                prop.remnantTimes--;
                GameEventCenter.Broadcast(Event_Type.PropsAmountChange);
            }
            else
            {
                int cost=0;
                switch (propId)
                {
                    case 1:
                        cost = ScriptableSingleton<GameConfig>.Instance.changeColor;
                        break;
                    case 3:
                        cost = ScriptableSingleton<GameConfig>.Instance.Shuffle;
                        break;
                    case 2:
                        cost = ScriptableSingleton<GameConfig>.Instance.hammer;
                        break;
                }
                DeductGem(cost);
            }
            
            SaveData.Save();
        }

    public void AddPropTimes(int propId, int times)
    {
        // Goes through GetPropSave, so the list is seeded before the count is raised.
        var prop = GetPropSave(propId);
        prop.remnantTimes += times;
        SaveData.Save();
    }
    #endregion
    
    #region --- 登录天数数据记录 ---

    /// <summary>
    /// 上次登录游戏的时间
    /// </summary>
    public string SignInTimeStamp
    {
        get
        {
            // An empty stamp is replaced by the stamp of DateTime.MinValue and saved, so a player
            // who never signed in reads as last seen at the earliest possible time.
            if (signInTimeStamp == "")
            {
                signInTimeStamp = Helper.GetTimeStamp(DateTime.MinValue);
                SaveData.Save();
            }

            return signInTimeStamp;
        }
    }

    //记录登录游戏的次数
    public void SignInGame(string now)
    {
        SignInGameTimes++;
        signInTimeStamp = now;
        SaveData.Save();
    }

    /// <summary>
    /// GameTimes is the stat compared in gameTimes unlock checks.
    /// </summary>
    public void FinishGame()
    {
        GameTimes++;
        SaveData.Save();
    }
	#endregion

	#region --- 事件统计 ---

    /// <summary>
    /// Sums the saved levels of every upgradeNeed deco across all configured worlds, treating list
    /// position i as the world id. Missing entries are created at level 0 along the way. Levels 2
    /// and 3 in world 0 plus level 1 in world 1 give 6.
    /// </summary>
    public int GetAllUnlockedDecoCount()
    {
        var worlds = ScriptableSingleton<WorldSets>.Instance.data;
        int count = 0;
        for (int i = 0; i < worlds.Count; i++)
        {
            for (int j = 0; j < worlds[i].upgradeNeed.Count; j++)
            {
                var deco = getDecoSave(i, worlds[i].upgradeNeed[j].Id);
                count += deco.Level;
            }
        }

        return count;
    }

    #endregion
    /// <summary>
    /// JSON for a fresh profile, which SaveData.Load falls back to when PlayerPrefs holds no stored
    /// string. The lists and boxSave are created so later lookups can Find and Add on them.
    /// propSave is left out and seeded on first use.
    /// </summary>
    public static string DefaultData()
    {
        return JsonUtility.ToJson(
            new PlayerData()
            {
                worldData = new List<WorldSave>(),
                unlockedRoleData = new List<RoleSave>(),
                unlockedCups = new List<CupSave>(),
                boxSave = new BoxSave() {lockedBox = 0, getBoxTimeStamp = string.Empty},
                unlockedPets = new List<PetSave>(),
                Coin = ScriptableSingleton<GameConfig>.Instance.CoinDefault,
                Gem = 0,
                recentWorldId = 0,
                RecentUsingCupId = 0,
                RecentUsingPetId = 0,
                RecentUsingCostumeId = 0,
                musicVolume = 1,
                effectVolume = 1,
            });

    }

    /// <summary>
    /// Only clears the daily gem counter. Nothing here decides when a new day begins.
    /// </summary>
    public void ResetNewDay()
    {

        DailyGetGemTimes = 0;
        SaveData.Save();
    }

    /// <summary>
    /// Marker written into boxSave.getBoxTimeStamp after a box opens. As a private field without
    /// SerializeField, JsonUtility does not serialize it.
    /// </summary>
    private string UnlockedABox = "END";

}
