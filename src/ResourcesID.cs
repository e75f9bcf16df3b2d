/// <summary>
/// リソースID(効果音はSoundTriggerComponentと同じ番号)
/// </summary>
public static class ResourcesID
{
	public enum SE : ushort
	{
		/// <summary>
		/// Each entry sets its value explicitly, so reordering the entries leaves the ids
		/// unchanged.
		/// </summary>
		_16_common00_782 = 1000,
		_16_common00_783 = 1001,
		_16_common00_784 = 1002,
	}
}
