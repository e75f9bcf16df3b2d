/*
 * Holds one character's identity and appearance codes plus an Equipment built from the server
 * character data and an item inventory, which defaults to G.ItemInventory.Inventory. Battle status
 * queries go to Equipment, and the difference is total minus default. Clone gives callers a
 * separate Equipment instance to edit before sending changes. CharacterIdToClassCode looks
 * characters up in the shared G.charactersEquipmentInfo list.
 */
using System;
using LANRIVEX;
using LANRIVEX.Tables;

public class CharacterInfoForEquipment
{
    public enum eEQUIPMENT : byte
    {
        WEAPON1,
        WEAPON2,
        WEAPON3,
        HEAD,
        BODY,
        ACCESSORY,
        SUB1
    }

    public uint Id { get; set; }
    public string Name { get; set; }
    public byte ClassCode { get; set; }
    public uint HairCode { get; set; }
    public uint FaceCode { get; set; }
    public LANRIVEX.Utils.Equipment Equipment { get; set; }
    public System.Collections.Generic.List<ulong> MainEquipment {
        get { return Equipment.MainItemIds; }
    }
    public System.Collections.Generic.List<ulong> SubEquipments {
        get { return Equipment.SubItemIds; }
    }

    public CharacterInfoForEquipment()
    {
        Equipment = new LANRIVEX.Utils.Equipment();
    }

    /// <summary>
    /// Uses the global inventory, so G.ItemInventory must be loaded before this runs.
    /// </summary>
    public CharacterInfoForEquipment(LANRIVEX.Api.Character character)
        : this(character, G.ItemInventory.Inventory)
    {
    }

    public CharacterInfoForEquipment(LANRIVEX.Api.Character character, System.Collections.Generic.List<ItemInfo> inventory)
    {
        Id = (uint)character.Id;
        Name = character.Name;
        ClassCode = (byte)character.ClassCode;
        HairCode = (uint)character.HairCode;
        FaceCode = (uint)character.FaceCode;
        Equipment = new LANRIVEX.Utils.Equipment(character.Equipment, inventory);
    }

    public CharacterInfoForEquipment Clone()
    {
        CharacterInfoForEquipment clone = new CharacterInfoForEquipment();
        clone.Id = Id;
        clone.Name = Name;
        clone.ClassCode = ClassCode;
        clone.HairCode = HairCode;
        clone.FaceCode = FaceCode;
        // Builds a new Equipment instance from the list form and the same inventory, so the clone
        // does not share this Equipment object.
        clone.Equipment = new LANRIVEX.Utils.Equipment(
            Equipment.ToList(),
            Equipment.Inventory
        );
        return clone;
    }

    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(this.GetType().Name);
        builder.Append(",");
        builder.Append(Id);
        builder.Append(",");
        builder.Append(Name);
        builder.Append(",");
        builder.Append(ClassCode);
        builder.Append(",");
        builder.Append(HairCode);
        builder.Append(",");
        builder.Append(FaceCode);
        builder.Append(",");
        builder.Append(Equipment.ToString());
        return builder.ToString();
    }

    public ItemBattleStatus GetTotalStatus()
    {
        return Equipment.GetTotalStatus();
    }

    public ItemBattleStatus GetDefaultStatus()
    {
        return Equipment.GetDefaultStatus();
    }

    public ItemBattleStatus GetDiffStatus()
    {
        return GetTotalStatus() - GetDefaultStatus();
    }

    public eEQUIPMENT GetEquipmentType(uint itemId)
    {
        // The item's position in ItemIds picks the slot: index 2 gives WEAPON3, index 5 ACCESSORY.
        // Not found gives -1, which casts to byte 255, is not a defined value and falls back to
        // SUB1; an index of 7 also falls back to SUB1.
        int index = Equipment.ItemIds.IndexOf(itemId);
        if (Enum.IsDefined(typeof(CharacterInfoForEquipment.eEQUIPMENT), (byte)index))
        {
            return (CharacterInfoForEquipment.eEQUIPMENT)((byte)Enum.GetValues(typeof(CharacterInfoForEquipment.eEQUIPMENT)).GetValue(index));
        }
        return CharacterInfoForEquipment.eEQUIPMENT.SUB1;
    }

    public static LANRIVEX.Tables.eCLASS CharacterIdToClassCode(uint characterId)
    {
        // Returns NONE when no character with that Id is in G.charactersEquipmentInfo, otherwise
        // the stored ClassCode cast to eCLASS.
        CharacterInfoForEquipment equip = G.charactersEquipmentInfo.Find(item => item.Id == characterId);
        if (equip == null)
        {
            return LANRIVEX.Tables.eCLASS.NONE;
        }
        return (LANRIVEX.Tables.eCLASS)equip.ClassCode;
    }
}
