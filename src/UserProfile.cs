/*
 * A player's profile built once from an ApiUserProfile response, with every field set in the
 * constructor and read-only afterwards. ItemInfos is built first because each equipment entry and
 * each PlayerModel is built against it. TotalPower adds up the attribute values sent by the
 * server. GetClassBattlePower instead computes per-class power from the base table plus equipment
 * and caches it. The name-only constructor sets only Name, so equips and the cache stay null
 * there.
 */
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using UniLinq;
using LANRIVEX.Utils;
using Equipment = LANRIVEX.Utils.Equipment;

public class UserProfile
{
    /// <summary>
    /// Per-class power cache, filled on demand by GetClassBattlePower.
    /// </summary>
    Dictionary<eCLASS, uint> characterBattlePower;

    public UserProfile(string playerName)
    {
        Name = playerName;
    }

    public UserProfile(ApiUserProfile api, eCLASS leader)
    {
        LeaderClassCode = leader;

        LoginCode = api.ApiResponse.Value.LoginCode;
        Name = api.ApiResponse.Value.Name;
        Comment = api.ApiResponse.Value.Comment;
        LastStage = StageData.Get((ushort)api.ApiResponse.Value.LastMasterStageId);
        Level = (ushort)api.ApiResponse.Value.Level;
        GuildId = api.ApiResponse.Value.GuildId;
        GuildName = api.ApiResponse.Value.GuildName;

        // Must come before equips, because each CharacterInfoForEquipment is given this list.
        ItemInfos = api.ApiResponse.Value.Items.Select(item => new ItemInfo(item)).ToList();

        equips = api.ApiResponse.Value.CharacterAttributeInfos
            .Select(characterAttributeInfo => new CharacterInfoForEquipment(characterAttributeInfo.Character, ItemInfos)).ToList();
        JewelInfos = api.ApiResponse.Value.Jewels.Select(jewel => new JewelInfo(jewel)).ToList();
        // Computed from server attribute values, unlike the base-plus-equipment sum in
        // GetClassBattlePower.
        TotalPower = CalculateTotalBattlePowerFromAttributeInfo(api.ApiResponse.Value.CharacterAttributeInfos);
        FriendCode = api.ApiResponse.Value.FriendCode;
        this.characterBattlePower = new Dictionary<eCLASS,uint>();

        List<StackedItem> bags = api.ApiResponse.Value.Bags;
        // Open slot counts for each region come from the bags in the response and are cast to
        // byte.
        WeaponSlotLimit = (byte)G.RestrictionFeature.GetAvailableEquipmentSlotCont( Equipment.eEQUIPMENT_REGION.WEAPON, bags);
        BodySlotLimit = (byte)G.RestrictionFeature.GetAvailableEquipmentSlotCont( Equipment.eEQUIPMENT_REGION.BODY,   bags);
        HeadSlotLimit = (byte)G.RestrictionFeature.GetAvailableEquipmentSlotCont( Equipment.eEQUIPMENT_REGION.HEAD,   bags);
        AccessorySlotLimit = (byte)G.RestrictionFeature.GetAvailableEquipmentSlotCont( Equipment.eEQUIPMENT_REGION.ACCESSORY,bags);
    }

    public string LoginCode { get; private set; }
    public string Name { get; private set; }
    public string Comment { get; private set; }
    public StageData LastStage { get; private set; }
    public ushort Level { get; private set; }
    public int GuildId { get; private set; }
    public string GuildName { get; private set; }
    public uint TotalPower { get; private set; }

    public List<CharacterInfoForEquipment> equips { get; private set; }
    public List<ItemInfo> ItemInfos { get; private set; }
    public List<JewelInfo> JewelInfos { get; private set; }
    public eCLASS LeaderClassCode { get; private set; }
    public string FriendCode { get; private set; }

    // 武器、本体、頭、アクセサリーの開放数
    public byte WeaponSlotLimit { get; private set; }
    public byte BodySlotLimit { get; private set; }
    public byte HeadSlotLimit { get; private set; }
    public byte AccessorySlotLimit { get; private set; }

    /// <summary>
    /// Adds the battle power of each character's attribute set. An empty list gives 0.
    /// </summary>
    static uint CalculateTotalBattlePowerFromAttributeInfo(List<CharacterAttributeInfo> attributeInfos)
    {
        uint result = 0;
        foreach (var attributeInfo in attributeInfos)
        {
            var equipStatus = AttributeInfoToItemBattleStatus(attributeInfo.AttributeInfo);
            result += equipStatus.TotalBattlePower;
        }
        return result;
    }

    /// <summary>
    /// Copies each server attribute into ItemBattleStatus, casting it to that field's unsigned
    /// type.
    /// </summary>
    static ItemBattleStatus AttributeInfoToItemBattleStatus(AttributeInfo attribute)
    {
        var ret = new ItemBattleStatus();
        ret.hp = (uint)attribute.MaxHp;
        ret.atk = (uint)attribute.Atk;
        ret.def = (uint)attribute.Def;
        ret.accuracy = (ushort)attribute.Accuracy;
        ret.evasion = (ushort)attribute.Evasion;
        ret.critical = (ushort)attribute.Critical;
        ret.technique = (ushort)attribute.Technique;
        ret.element_fire = (ushort)attribute.Fire;
        ret.element_water = (ushort)attribute.Water;
        ret.element_tree = (ushort)attribute.Tree;
        ret.element_light = (ushort)attribute.Light;
        ret.element_dark = (ushort)attribute.Dark;
        ret.bleed = (ushort)attribute.Bleed;
        ret.poison = (ushort)attribute.Poison;
        ret.sleep = (ushort)attribute.Sleep;
        ret.stun = (ushort)attribute.Stun;
        ret.vaporize = (ushort)attribute.Vaporize;
        ret.status_down = (ushort)attribute.StatusDown;
        ret.element_down = (ushort)attribute.ElementDown;
        ret.block_heal = (ushort)attribute.BlockHeal;
        return ret;
    }

    /// <summary>
    /// Builds one PlayerModel per equips entry, in the same order, each given the shared ItemInfos.
    /// </summary>
    public List<PlayerModel> GeneratePlayerModels()
    {
        var players = new List<PlayerModel>();
        foreach (var equip in equips)
        {
            players.Add(new PlayerModel(equip, ItemInfos));
        }
        return players;
    }

    /// <summary>
    /// Returns the first entry whose ClassCode matches, or null when none does.
    /// </summary>
    public CharacterInfoForEquipment GetClassEquip(eCLASS classCode)
    {
        for (int i = 0; i < equips.Count; i++)
        {
            if (equips[i].ClassCode == (byte)classCode)
            {
                return equips[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A cached value is returned at once. Otherwise the base power at this profile's Level is
    /// added to the equipment power and stored, so base 200 and equipment 80 give 280 on every
    /// later call. A missing class logs an error and returns 0 without caching, so each later call
    /// logs again.
    /// </summary>
    public uint GetClassBattlePower(eCLASS classCode)
    {
        uint battlePower = 0;
        if (characterBattlePower.TryGetValue(classCode, out battlePower))
        {
            return battlePower;
        }

        battlePower = GetCharacterBaseStatus(classCode).TotalBattlePower;

        var equip = GetClassEquip(classCode);
        if (equip == null)
        {
            TriLogger.LogError("target classCode not found : " + classCode.ToString());
            return 0;
        }

        battlePower += equip.GetTotalStatus().TotalBattlePower;
        characterBattlePower.Add(classCode, battlePower);

        return battlePower;
    }

    public ItemBattleStatus GetCharacterBaseStatus(eCLASS classCode)
    {
        // Uses this profile's Level, not the signed-in user's level.
        return G.playerBase.getPlayerBase(classCode, this.Level).ToItemBattleStatus();
    }
}
