/*
 * Sets a GameObject's Unity layer, optionally on its whole hierarchy, from either an eLAYER value
 * or a raw layer number.
 */
using UnityEngine;

public class ChangeLayer
{
	public enum eLAYER
	{
		DEFAULT = 0, // Default Layer
		GUI = 8, // UI
		BACKGROUND = 9, // 背景UI
		PLAYER = 10, // プレイヤー
		ENEMY = 11, // 敵
		EFFECTS = 12, // エフェクト

		CUTIN = 18, //first cut in
		OBJECTHIDE = 30, //hidden object layer
	}

	static public void Change(GameObject obj, eLAYER layer, bool isIncludeChildlen = false)
	{
		Change( obj, (int) layer, isIncludeChildlen );
	}

	static public void Change(GameObject obj, int layer, bool isIncludeChildlen = false)
	{
		if (isIncludeChildlen) {
			// Unity returns only active descendants here; obj itself is set again below
			// regardless.
			Transform[] children = obj.GetComponentsInChildren<Transform> ();
			foreach (var child  in children) {
				child.gameObject.layer = layer;
			}
		}
		obj.layer = layer;
	}
}
