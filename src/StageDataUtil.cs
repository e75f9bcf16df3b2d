/*
 * Collects the stage data records whose area_id matches, by scanning every entry in the global
 * stage data holder.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using LANRIVEX.Tables;
using UnityEngine;

public class StageDataUtil {
	public StageDataUtil () {
	}

	/// <summary>
	/// エリアIDでステージデータを取得
	/// </summary>
	/// <returns>areaIdのレリコード</returns>
	/// <param name="areaId">Area identifier.</param>
	public static List<StageData> GetStageDataListByAreaId (UInt16 areaId) {
		var list = new List<StageData> ();
		//ステージが取れていない時にはから返す
		if (G.stageDataHolder == null) {
			return list;
		}
		// A linear scan in the holder's enumeration order. Every match is kept.
		foreach (var value in G.stageDataHolder) {
			if (value.Value.area_id == areaId) {
				list.Add (value.Value);
			}
		}

		return list;
	}
}
