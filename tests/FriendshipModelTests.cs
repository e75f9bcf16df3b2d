/*
 * Checks that sending a friend request to someone in the approval list makes them a friend,
 * removes them from that list, and pushes each changed friends list to subscribers.
 */
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Model;
using UniRx;
using Xunit;

public class FriendshipModelTests
{
	[Fact]
	public void AskingSomeoneWhoAskedUsMakesAFriendAndTellsTheSubscriber()
	{
		var model = new FriendshipModel(true);
		var counts = new List<int>();
		model.CurrentFriends.Subscribe(list => counts.Add(list.Count));
		model.UpdateCurrentFriends(null);
		model.UpdateApprovalFriends(null);
		var asker = model.ApprovalFriends.Value[0];

		model.SendFriendRequest(asker, null);

		// The expected counts are three pushes: zero at subscription, four after loading the
		// friends, and five once the asker is added.
		Assert.Equal(new[] { 0, 4, 5 }, counts);
		Assert.True(model.IsFriend(asker.FriendCode));
		Assert.False(model.ApprovalFriends.Value.Any(friend => friend.FriendCode == asker.FriendCode));
	}
}
