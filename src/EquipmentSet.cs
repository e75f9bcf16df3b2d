/// <summary>
/// キャラクターの装備セット: サーバーの装備セットを所持アイテムに結び付けたもの
/// </summary>
public class EquipmentSet
{
	public uint CharacterId { get; set; }

	public byte GroupNumber { get; set; }

	public string Name { get; set; }

	public LANRIVEX.Utils.Equipment Equipment { get; set; }

	public EquipmentSet()
	{
		Equipment = new LANRIVEX.Utils.Equipment();
	}

	/// <summary>
	/// Items are resolved against the global inventory.
	/// </summary>
	public EquipmentSet(LANRIVEX.Api.EquipmentSet equipmentSet)
	{
		CharacterId = (uint)equipmentSet.CharacterId;
		GroupNumber = (byte)equipmentSet.GroupNumber;
		Name = equipmentSet.Name;
		Equipment = new LANRIVEX.Utils.Equipment(equipmentSet.Equipment, G.ItemInventory.Inventory);
	}

	/// <summary>
	/// The copy gets its own Equipment, so changing it leaves the original alone.
	/// </summary>
	public static EquipmentSet Copy(EquipmentSet original)
	{
		var result = new EquipmentSet();
		result.CharacterId = original.CharacterId;
		result.GroupNumber = original.GroupNumber;
		result.Name = original.Name;
		result.Equipment.Copy(original.Equipment);
		return result;
	}
}
