/// <summary>
/// Exposes the friend a component currently holds, together with its friend-profile UIButton.
/// </summary>
public interface IFriendComponent
{
	LANRIVEX.Api.Friend CurrentFriend { get; }
	UIButton FriendProfileButton { get; }
}
