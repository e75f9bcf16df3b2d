using LANRIVEX.Api;

/// <summary>
/// Order of two friends in the friend list by one value: total power, level, last login or arena
/// rank. The result is as a Comparison reads it (below zero puts a first); descending puts the
/// larger value first. Players with no arena rank come after the ranked ones.
/// </summary>
public static class FriendCompareTo
{
	public enum eFriendCompareType
	{
		TotalPower,
		Level,
		LoginAt,
		ArenaRank,
	}

	public static int CompareTo(Friend a, Friend b, eFriendCompareType type, bool isDescending)
	{
		if (type == eFriendCompareType.ArenaRank && (a.ArenaRankNullable == null || b.ArenaRankNullable == null))
		{
			return (a.ArenaRankNullable == null ? 1 : 0) - (b.ArenaRankNullable == null ? 1 : 0);
		}

		int result = Value(a, type).CompareTo(Value(b, type));
		return isDescending ? -result : result;
	}

	private static int Value(Friend friend, eFriendCompareType type)
	{
		switch (type)
		{
			case eFriendCompareType.TotalPower:
				return friend.TotalPower;
			case eFriendCompareType.Level:
				return friend.Level;
			case eFriendCompareType.LoginAt:
				return friend.LatestLoggedInAt;
			default:
				return friend.ArenaRank;
		}
	}
}
