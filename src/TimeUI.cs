using UnityEngine;

public class TimeUI {
	/// <summary>
	/// TimeUIのUIIDと表示時間とループフラグの初期化
	/// </summary>
	/// <param name="uiid">UIのGameObject</param>
	/// <param name="time">表示時間</param>
	/// <param name="isLoop">ループ用判定Flag</param>
	public ushort uiid;
	public float time;
	public bool isLoop;
	/// <summary>
	/// Bundles a UI ID with its display time and loop flag. All fields stay public and can be
	/// changed.
	/// </summary>
	public TimeUI( ushort uiid, float time, bool isLoop ) {
		this.uiid = uiid;
		this.time = time;
		this.isLoop = isLoop;
	}
}
