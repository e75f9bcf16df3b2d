/*
 * Holds the signed-in player's state. Profile values live in UniRx ReactiveProperty fields so
 * views can subscribe, and plain properties wrap them. Gold and stone setters don't write their
 * reactive values; they pass the value to G.StackedItemInventory. Open areas, stages and
 * difficulties are rebuilt together by UpdateActiveStages, and ActiveAreas and ActiveDifficulty
 * stay null until it runs. Newly cleared mission ids collected by AddMissionClearedIds are turned
 * into stages by GetNewOpenStagesFromNowClearMission. That stage list is then compared with the
 * current open sets by GetNewOpenAreaIds and GetNewOpenDifficulty.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Utils;
using LANRIVEX.Api;
using UnityEngine;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using UniLinq;
using UniRx;

// ユーザの情報を保持する
public class UserInfo
{
	/// <summary>
	/// Maps an area id to a status. UpdateActiveAreas replaces it with a new dictionary each time.
	/// </summary>
	public Dictionary<byte, eSTAGE_USERSTATUS> ActiveAreas { get; private set; }
	public Dictionary<ushort, eSTAGE_USERSTATUS> ActiveStages { get; private set; }
	//アクティブなエリアごとのアクティブな難易度をまとめる
	Dictionary<byte, List<eSTAGE_DIFFICULTY>> ActiveDifficulty { get; set; }

    public ItemLimit ItemLimits { get; private set; }

    /// <summary>
    /// The wrapper properties below read and write these Value fields. UniRx pushes only changed
    /// values, so setting the same value again does not notify subscribers.
    /// </summary>
    public ReactiveProperty<string>  rpUserName            = new ReactiveProperty<string>( string.Empty );
	public ReactiveProperty<string>  rpUserComment 		 = new ReactiveProperty<string>( string.Empty );
    public ReactiveProperty<ushort>  rpLevel               = new ReactiveProperty<ushort>( 0 );
    public ReactiveProperty<uint>    rpCurrentExp          = new ReactiveProperty<uint>  ( 0 );
    public ReactiveProperty<uint>    rpNextExp             = new ReactiveProperty<uint>  ( 0 );
    public ReactiveProperty<ushort>  rpStamina             = new ReactiveProperty<ushort>( 0 );
    public ReactiveProperty<ushort>  rpMaxStamina          = new ReactiveProperty<ushort>( 0 );
    public ReactiveProperty<uint>    rpStaminaLastUpdateTime = new ReactiveProperty<uint>  ( 0 );
    /// <summary>
    /// Starts at 0, the default for uint.
    /// </summary>
    public ReactiveProperty<uint>    rpGold                = new ReactiveProperty<uint>  ();
    public ReactiveProperty<StoneInfo> rpStone             = new ReactiveProperty<StoneInfo>(new StoneInfo());
    public ReactiveProperty<eCLASS>  rpLeaderJobCode      = new ReactiveProperty<eCLASS>();

    public UserInfo()
    {
        ItemLimits = new ItemLimit();
    }

    /// <summary>
    /// Stone balance split into free stones and stones bought per store.
    /// </summary>
    public class StoneInfo
    {
        public int free_stone;
        public int app_store_stone;
        public int google_play_stone;

        public StoneInfo()
        {
            free_stone = app_store_stone = google_play_stone = 0;
        }

        public StoneInfo(int free_stone, int app_store_stone, int google_play_stone)
        {
            this.free_stone = free_stone;
            this.app_store_stone = app_store_stone;
            this.google_play_stone = google_play_stone;
        }

        /// <summary>
        /// A charged entry is counted by its store, app store or Google Play. Other store
        /// types are ignored, and if one type repeats the last entry wins.
        /// </summary>
        public StoneInfo(Stones apiResponseStones)
        {
            // A store with no entry in ChargedStones keeps 0, the field default.
            this.free_stone = apiResponseStones.FreeStone;
            foreach (ChargedStone stone in apiResponseStones.ChargedStones) {
                if (stone.StoreType == Store.StoreType.AppStore) {
                    this.app_store_stone = stone.Amount;
                } else if (stone.StoreType == Store.StoreType.GooglePlay) {
                    this.google_play_stone = stone.Amount;
                }
            }
        }

        /// <summary>
        /// For example, free 10, app store 5 and Google Play 3 give a total of 18 and a charged
        /// count of 8.
        /// </summary>
        public int GetTotalStone()
        {
            return free_stone + app_store_stone + google_play_stone;
        }

        public int GetChargedStone()
        {
            return app_store_stone + google_play_stone;
        }

        public override string ToString()
        {
            return string.Format("StoneInfo[free:{0}, app_store:{1}, google_play:{2}]", free_stone, app_store_stone, google_play_stone);
        }

        /// <summary>
        /// Only google_play_stone is added to addCount here. The result is true only when the sum
        /// is strictly greater than Constants.CHARGED_STONE_MAXIMUM, so landing exactly on the
        /// maximum returns false.
        /// </summary>
        public bool IsOverfrowPurchaseStone(int addCount)
        {
            return Constants.CHARGED_STONE_MAXIMUM < google_play_stone + addCount;
        }
    }

    public string username
    {
        get { return rpUserName.Value; }
        set { rpUserName.Value = value; }
    }

    public string usercomment
    {
        get { return rpUserComment.Value; }
        set { rpUserComment.Value = value; }
    }

    public ushort level
    {
        get { return rpLevel.Value; }
        set { rpLevel.Value = value; }
    }

    public uint exp
    {
        get { return rpCurrentExp.Value; }
        set { rpCurrentExp.Value = value; }
    }

    public uint nextExp
    {
        get { return rpNextExp.Value; }
        set { rpNextExp.Value = value; }
    }

    public ushort stamina
    {
        get { return rpStamina.Value; }
        set { rpStamina.Value = value; }
    }

    public ushort maxStamina
    {
        get { return rpMaxStamina.Value; }
        set { rpMaxStamina.Value = value; }
    }

    public uint staminaLastUpdateTime
    {
        get { return rpStaminaLastUpdateTime.Value; }
        set { rpStaminaLastUpdateTime.Value = value; }
    }

    // All of Inventory operation used by rpGold Reactive param must
    // control through  StackedItemInventory.(UpdateGoldCount or DecreaseGoldCount). because Inventory count has one source.
    public uint gold
    {
        get { return rpGold.Value; }
        // This does not change rpGold itself. gold shows the new amount only after
        // UpdateGoldForStackedItemInventory writes it.
        set { G.StackedItemInventory.UpdateGoldCount(value); }
    }

    // Do not use this method except StackedItemInventory
    public void UpdateGoldForStackedItemInventory(uint newGold)
    {
        rpGold.Value = newGold;
    }

    public bool IsEnoughGold(int price)
    {
        // Reads G.UserInfo rather than this instance. The comparison is done as long, so a
        // negative price always passes.
        return (long)G.UserInfo.gold >= price;
    }

    public StoneInfo stone
    {
        get { return rpStone.Value; }
        // Like gold, this goes through the inventory. rpStone changes only through
        // UpdateStoneInfoForStackedItemInventory.
        set { G.StackedItemInventory.UpdateStoneCount(value);}
    }

    // Do not use this method except StackedItemInventory
    public void UpdateStoneInfoForStackedItemInventory(StoneInfo newStone)
    {
        rpStone.Value = newStone;
    }

	public int ArenaRate { get; set; }
	public int ArenaRank { get; set; }
    public int GuildID { get; set; }
    /// <summary>
    /// A GuildID of 0 means the user is not in a guild.
    /// </summary>
    public bool IsGuild { get { return GuildID != 0; } }
	public string FriendCode { get; set; }

	public eCLASS leaderJobCode { get { return rpLeaderJobCode.Value; } set { rpLeaderJobCode.Value = value; } }

	public List<ActiveMasterMission> ActiveMissions = new List<ActiveMasterMission>();
	public List<ActiveMasterMission> ActiveNormMissions = new List<ActiveMasterMission>();
    /// <summary>
    /// AddMissionClearedIds grows this list and GetNewOpenStagesFromNowClearMission reads it.
    /// Nothing here empties it.
    /// </summary>
    public List<ushort> CleardMissionIds = new List<ushort>();


    /// <summary>
    /// Looks up base stats for the class at this user's current level in G.playerBase.
    /// </summary>
    public ItemBattleStatus CharacterBattleStatus(eCLASS classCode)
    {
        return G.playerBase.getPlayerBase(classCode, this.level).ToItemBattleStatus();
    }

    public uint CalculateTotalBattlePower()
    {
        return CalculateTotalBattlePower(G.charactersEquipmentInfo);
    }

    /// <summary>
    /// Although static, this reads level from G.UserInfo. For each character it adds the base
    /// status to the equipment total and takes the battle power of the combined status. An empty
    /// list gives 0.
    /// </summary>
    public static uint CalculateTotalBattlePower(List<CharacterInfoForEquipment> equips)
    {
        var result = 0u;
        foreach( var equip in equips )
        {
            var battleStatus     = G.UserInfo.CharacterBattleStatus((eCLASS)equip.ClassCode);
            var totalBattleStats = battleStatus + equip.GetTotalStatus();
            result += totalBattleStats.TotalBattlePower;
        }
        return result;
    }

    public void AddItems(List<AbstractItem> abstractItems)
    {
        foreach (var abstractItem in abstractItems)
        {
            AddItem(abstractItem);
        }
    }

    public void AddItem(AbstractItem abstractItem)
    {
        // Each part is handled on its own, so one AbstractItem may carry any mix. Items and Jewels
        // must be non-null lists, while StackedItem may be null.
        if (abstractItem.Items.Count != 0)
        {
            G.ItemInventory.AddInventory(abstractItem.Items);
        }

        if (abstractItem.Jewels.Count != 0)
        {
            G.JewelInventory.AddInventory(abstractItem.Jewels);
        }

        if (abstractItem.StackedItem != null)
        {
            G.StackedItemInventory.AddInventory(abstractItem.StackedItem);
        }
    }

    public void ConsumeItem(AbstractItem abstractItem)
    {
        if (abstractItem.Items.Count != 0)
        {
            G.ItemInventory.ConsumeInventory(abstractItem.Items);
        }

        if (abstractItem.Jewels.Count != 0)
        {
            G.JewelInventory.ConsumeInventory(abstractItem.Jewels);
        }

        if (abstractItem.StackedItem != null)
        {
            // Stacked items go through UpdateInventory, not a consume call.
            G.StackedItemInventory.UpdateInventory(abstractItem.StackedItem);
        }
    }

    /// <summary>
    /// Maps each cleared mission id to its reward stage through G.missionDataHolder. A reward stage
    /// id of 0 adds nothing. When isCleardNormalStage is true, stages whose area is in the EVENT
    /// category are skipped. Ids with no mission data are logged and skipped.
    /// </summary>
    public List<StageData> GetNewOpenStagesFromNowClearMission(bool isCleardNormalStage)
    {
        List<StageData> newOpenStages = new List<StageData>();
        foreach (ushort missionId in G.UserInfo.CleardMissionIds)
        {
            if (G.missionDataHolder.ContainsKey(missionId))
            {
                var targetMission = G.missionDataHolder[missionId];
                ushort cheackStageId = targetMission.GetRewardStageID();
                if (isCleardNormalStage) {
                    var stage = StageData.Get(cheackStageId);
                    var area  = AreaData.Get(stage.area_id);
                    if (area.areaCategory == AreaData.eCATEGORY.EVENT) continue;
                }

                // A stage is skipped when a listed stage already has a boss_stage_id equal to this
                // reward stage id.
                if (cheackStageId != 0 && !newOpenStages.Exists(item => item.boss_stage_id == cheackStageId) )
                {
                    newOpenStages.Add(StageData.Get(cheackStageId));
                }
            }
            else
            {
                TriLogger.LogError("CleardMissionIds : Mission data not found : id(" + missionId + ")");
            }
        }

        return newOpenStages;
    }

    public List<byte> GetNewOpenAreaIds(List<StageData> newOpenStages)
    {
        List<byte> areaIds = new List<byte>();
        foreach (var stage in newOpenStages)
        {
            // For example, stages in areas 4, 5 and 5 with area 4 already open give [5].
            if (!ActiveAreas.ContainsKey(stage.area_id) && !areaIds.Exists(id => id == stage.area_id))
            {
                areaIds.Add(stage.area_id);
            }
        }
        return areaIds;
    }

    /// <summary>
    /// Groups the difficulties of the given stages by area id, leaving out any difficulty already
    /// recorded for that area in ActiveDifficulty. Each area's list has no duplicates and is sorted
    /// ascending by enum value. For example, with difficulty d1 already open in area 2, stages
    /// (2,d2), (2,d1) and (2,d2) give {2: [d2]}.
    /// </summary>
    public Dictionary<byte, List<eSTAGE_DIFFICULTY>> GetNewOpenDifficulty(List<StageData> newOpenStages)
    {
        Dictionary<byte, List<eSTAGE_DIFFICULTY>> difficulties = new Dictionary<byte, List<eSTAGE_DIFFICULTY>>();

        foreach (var stage in newOpenStages)
        {
            // すでに解放されているdifficultyは行わない
            if (ExistDifficulty(stage)) continue;

            List<eSTAGE_DIFFICULTY> difficultyOfArea = null;
            if (!difficulties.TryGetValue(stage.area_id, out difficultyOfArea))
            {
                // The second TryGetValue fetches the new list so the code below can add to it.
                difficulties.Add(stage.area_id, new List<eSTAGE_DIFFICULTY>());
                difficulties.TryGetValue(stage.area_id, out difficultyOfArea);
            }

            if (!difficultyOfArea.Exists(diff => diff == stage.stage_difficulty))
            {
                difficultyOfArea.Add(stage.stage_difficulty);
            }
        }

        foreach (var diffCollection in difficulties.Values)
        {
            diffCollection.Sort((x, y) => x.CompareTo(y));
        }

        return difficulties;
    }

    /// <summary>
    /// An area with no entry counts as having no open difficulty, so the result is false.
    /// </summary>
    bool ExistDifficulty(StageData stage)
    {
        List<eSTAGE_DIFFICULTY> diffCollection = null;
        if (!ActiveDifficulty.TryGetValue(stage.area_id, out diffCollection))
        {
            return false;
        }
        else
        {
            return diffCollection.Exists(diff => diff == stage.stage_difficulty);
        }
    }

    /// <summary>
    /// Stores the dictionary it is given. The area and difficulty views are then rebuilt from that
    /// same input, in that order.
    /// </summary>
    public void UpdateActiveStages(Dictionary<ushort, eSTAGE_USERSTATUS> activeStages)
    {
        ActiveStages = activeStages;
        UpdateActiveAreas(activeStages);
        UpdateActiveDifficulty(activeStages);
    }

    void UpdateActiveAreas(Dictionary<ushort, eSTAGE_USERSTATUS> activeStages)
    {
        // An area takes the status of the first of its stages seen, raised to NEW if any later
        // stage in it is NEW. For example, an area whose stages come in as a non-NEW status and
        // then NEW ends as NEW.
        ActiveAreas = new Dictionary<byte, eSTAGE_USERSTATUS>();
        foreach (KeyValuePair<ushort, eSTAGE_USERSTATUS> stagePair in activeStages)
        {
            StageData stage = StageData.Get(stagePair.Key);
            // Stage ids missing from StageData are ignored, here and in UpdateActiveDifficulty.
            if (stage == null)
                continue;

            if (ActiveAreas.ContainsKey(stage.area_id))
            {
                if (activeStages[stagePair.Key] == eSTAGE_USERSTATUS.NEW)
                {
                    ActiveAreas[stage.area_id] = eSTAGE_USERSTATUS.NEW;
                }
            }
            else
            {
                ActiveAreas.Add(stage.area_id, activeStages[stagePair.Key]);
            }
        }
    }

    void UpdateActiveDifficulty(Dictionary<ushort, eSTAGE_USERSTATUS> activeStages)
    {
        // Unlike GetNewOpenDifficulty, these lists are left in insertion order.
        ActiveDifficulty = new Dictionary<byte, List<eSTAGE_DIFFICULTY>>();

        //#1:アクティブなエリアを列挙する
        foreach (ushort stageId in activeStages.Keys)
        {
            StageData stage = StageData.Get(stageId);
            if (stage == null) continue;

            List<eSTAGE_DIFFICULTY> difficulties = null;
            if (!ActiveDifficulty.TryGetValue(stage.area_id, out difficulties))
            {
                ActiveDifficulty.Add(stage.area_id, new List<eSTAGE_DIFFICULTY>());
                ActiveDifficulty.TryGetValue(stage.area_id, out difficulties);
            }

            if (!difficulties.Exists(difficulty => difficulty == stage.stage_difficulty))
                difficulties.Add(stage.stage_difficulty);
        }
    }

    public void AddMissionClearedIds(Notifications notification)
    {
        // Returns without change when there is no notification or no id list.
        if (G.UserInfo == null) return;
        if (notification == null) return;
        if (notification.ClearedMasterMissionIds == null) return;

        foreach (int missionId in notification.ClearedMasterMissionIds)
        {
            // Duplicate ids are kept. Ids above 65535 wrap when cast to ushort.
            CleardMissionIds.Add((ushort)missionId);
        }
    }

    /// <summary>
    /// Returns true on the first mission that is INPROGRESS and whose master clear_type matches. An
    /// empty list gives false.
    /// </summary>
    public bool ExistsNonClearedConditionTypeMission(int type)
    {
        foreach (ActiveMasterMission item in ActiveMissions)
        {
            if (item.Status == ActiveMasterMission.eSTATUS.INPROGRESS &&
                item.Master.clear_type == type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first class in G.charactersEquipmentInfo order that has an empty main slot. It
    /// returns eCLASS.NONE when there is none or the list is empty.
    /// </summary>
    public eCLASS GetMainSlotEmptyClass()
    {
        foreach (var equip in G.charactersEquipmentInfo)
        {
            if (equip.Equipment.IsExistEmptyMainSlot())
            {
                return (eCLASS)equip.ClassCode;
            }
        }

        return eCLASS.NONE;
    }
}
