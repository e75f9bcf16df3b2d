/*
 * Holds an arena match outcome, the obelisk HP ratios for both sides plus the win flags, replaced
 * as a whole by either Set overload.
 */
using UnityEngine;

namespace LANRIVEX.Task
{
public class ArenaResultInfo
{
	public float FriendObeliskHpRatio { get; private set; }
	public float EnemyObeliskHpRatio { get; private set; }
	public bool IsWin { get; private set; }
	public bool IsPerfectWin { get; private set; }

	public ArenaResultInfo()
	{
	}

	public void Set(float friendHpRatio, float enemyHpRatio, bool isWin, bool isPerfect)
	{
		FriendObeliskHpRatio = friendHpRatio;
		EnemyObeliskHpRatio = enemyHpRatio;
		IsWin = isWin;
		IsPerfectWin = isPerfect;
	}

	/// <summary>
	/// Win flag only: both ratios are reset to 0 and perfect win is cleared.
	/// </summary>
	public void Set(bool isWin)
	{
		FriendObeliskHpRatio = 0;
		EnemyObeliskHpRatio = 0;
		IsWin = isWin;
		IsPerfectWin = false;
	}
}
}
