/*
 * Serializable records of art tuning values: character position sets, arena positions, lane
 * positions, mask effect settings and arena camera offsets. Art_GParams is a MonoBehaviour that
 * holds arrays of these, colour tables and shake data for editing in the inspector. It also looks
 * colour entries up by name. Each Clone builds a new instance and copies every field one by one.
 */
using UnityEngine;

[System.Serializable]
public class CharacterInterval
{
	public string name;
	public Vector3[] pos;

	public CharacterInterval()
	{
	}

	/// <summary>
	/// The pos array is a reference type, so the clone shares the same Vector3[] with the source
	/// instead of getting its own copy.
	/// </summary>
	public object Clone()
	{
		CharacterInterval clone = new CharacterInterval();
		clone.name = name;
		clone.pos = pos;
		return clone;
	}
}

[System.Serializable]
public class CharacterArenaInterval
{
	public string name;
	public Vector4 center_front;
	public Vector4 center_backL;
	public Vector4 center_backR;
	public Vector4 left_front;
	public Vector4 left_backL;
	public Vector4 left_backR;
	public Vector4 right_front;
	public Vector4 right_backL;
	public Vector4 right_backR;
	public Vector4 obelisk;

	public CharacterArenaInterval()
	{
	}

	/// <summary>
	/// Vector4 is a struct, so each of the ten positions is copied by value and the clone's vectors
	/// are independent of the source.
	/// </summary>
	public object Clone()
	{
		CharacterArenaInterval clone = new CharacterArenaInterval();
		clone.name = name;
		clone.center_front = center_front;
		clone.center_backL = center_backL;
		clone.center_backR = center_backR;
		clone.left_front = left_front;
		clone.left_backL = left_backL;
		clone.left_backR = left_backR;
		clone.right_front = right_front;
		clone.right_backL = right_backL;
		clone.right_backR = right_backR;
		clone.obelisk = obelisk;
		return clone;
	}
}

[System.Serializable]
public class LanePosInfo
{
	public string name;
	public Vector3 pos;
	public Vector3 angle;

	public LanePosInfo()
	{
	}

	public object Clone()
	{
		LanePosInfo clone=new LanePosInfo();
		clone.name=name;
		clone.pos=pos;
		clone.angle=angle;
		return clone;
	}
}

[System.Serializable]
public class CharacterMaskEffect
{
	public string name;
	public Color color;
	public float scrollPower;
	public float uvY;
	public float tiles;
	public string memo;

	public CharacterMaskEffect()
	{
	}
}

[System.Serializable]
public class ArenaOffsetPos
{
	public string name;
	public Vector3 center;
	public Vector3 left;
	public Vector3 right;
	public float arcHeight;

	public ArenaOffsetPos()
	{
	}

	/// <summary>
	/// Every field is a Vector3, a float or a string, so nothing mutable is shared between the
	/// clone and the source.
	/// </summary>
	public object Clone()
	{
		ArenaOffsetPos clone = new ArenaOffsetPos();
		clone.name = name;
		clone.center = center;
		clone.left = left;
		clone.right = right;
		clone.arcHeight = arcHeight;
		return clone;
	}
}

public class Art_GParams : MonoBehaviour {
	public CharacterMaskEffect[] CharacterMask;
	public CharacterMaskEffect[] EnemyMask;
	public ColorData[] CharacterColor;
	public ColorData[] CharacterNameColor;
	public ColorData[] BackGroundColor;
	public ColorData[] BackGroundEfxColor;
	public ColorData[] ChatColor;
	public ColorData[] ScoreColor;
	public ColorData[] OtherColor;
	public ShakeData[] ShakeInfo;
	public ArenaOffsetPos ArenaCameraOffset_targetBlue;
	public ArenaOffsetPos ArenaCameraOffset_targetRed;
	public float ArenaArcHeightBlue;
	public float ArenaArcHeightRed;

	public ColorData FindOtherColorData(string dataName) {
		return FindColorData (OtherColor, dataName);
	}

	/// <summary>
	/// Does a linear scan and returns the first entry whose name equals dataName, so duplicate
	/// names resolve to the earliest index. Returns null when there is no match. datas must not be
	/// null, because its Length is read before any check.
	/// </summary>
	private ColorData FindColorData(ColorData[] datas, string dataName) {
		for (int i=0; i<datas.Length; i++) {
			if (datas [i].name == dataName) {
				return datas [i];
			}
		}
		return null;
	}
}
