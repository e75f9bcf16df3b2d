/// <summary>
/// Pairs a name with one set of character equipment data, both fixed when constructed.
/// </summary>
public class EquipmentSetData
{
	public string Name { get; private set; }
	public CharacterInfoForEquipment EquipmentData { get; private set; }
	
	public EquipmentSetData(string name, CharacterInfoForEquipment equipment)
	{
		Name = name;
		EquipmentData = equipment;
	}
}
