/*
 * Sends API request and response objects through MsgPackSerializer and back, and also reads a map
 * built by hand with the MsgPack library's packer. The tests check that written values come back,
 * that members left unset come back null, that keys the class does not know are skipped along with
 * their nested values, and that enum values travel as snake_case text.
 */
using System.Collections.Generic;
using System.IO;
using Belterio.Serialization;
using LANRIVEX.Api;
using Xunit;

public class MsgPackSerializerTests
{
	[Fact]
	public void ApiRequestAndResponseRoundTrip()
	{
		var serializer = new MsgPackSerializer();

		var request = serializer.Deserialize<AcceptFriendshipRequest>(serializer.Serialize(new AcceptFriendshipRequest { FriendCode = "F-123" }));
		Assert.Equal("F-123", request.FriendCode);

		var friend = new Friend { Name = "Ann", FriendCode = "F-1", LoginCode = "L-1", TotalPower = 1200, Level = 7, ArenaRankNullable = 3, Leader = new CharacterFace { JobCode = 2, HairCode = 5, FaceCode = 1 } };
		// noGuild sets neither Leader nor GuildIdNullable, so both are expected back as null.
		var noGuild = new Friend { Name = "Bob", FriendCode = "F-2", LoginCode = "L-2", Level = 1 };
		var response = new BlockingListResponse { ErrorCode = 0, Message = "ok", Value = new BlockingListResponseData { BlockingUsers = new List<Friend> { friend, noGuild } } };

		var read = serializer.Deserialize<BlockingListResponse>(serializer.Serialize(response));

		Assert.Equal("ok", read.Message);
		Assert.Null(read.Notifications);
		Assert.Equal(2, read.Value.BlockingUsers.Count);
		Assert.True(friend.EqualsValue(read.Value.BlockingUsers[0]));
		Assert.True(noGuild.EqualsValue(read.Value.BlockingUsers[1]));
		Assert.Null(read.Value.BlockingUsers[1].Leader);
		Assert.Null(read.Value.BlockingUsers[1].GuildIdNullable);
	}

	[Fact]
	public void KeysTheClassDoesNotKnowAreSkippedWithTheirNestedValues()
	{
		// A server map written by another MessagePack writer: an unknown key holding a nested map
		// comes before the known one.
		var stream = new MemoryStream();
		var packer = MsgPack.Packer.Create(stream);
		// Two entries: "extra", holding a one-entry map with a two-item array, then friend_code;
		// the reader must step over the whole nested value to reach friend_code.
		packer.PackMapHeader(2);
		packer.PackString("extra");
		packer.PackMapHeader(1);
		packer.PackString("deep");
		packer.PackArrayHeader(2);
		packer.Pack(1);
		packer.PackString("x");
		packer.PackString("friend_code");
		packer.PackString("F-9");

		var read = new MsgPackSerializer().Deserialize<AcceptFriendshipRequest>(stream.ToArray());

		Assert.Equal("F-9", read.FriendCode);
	}

	[Fact]
	public void EnumsTravelAsSnakeCaseNames()
	{
		var serializer = new MsgPackSerializer();
		var bytes = serializer.Serialize(new Message { Id = 9, ItemType = Message.MessageItemType.StackedItem, Title = "gift", Quantity = 2 });

		// Finding the name in the raw UTF-8 bytes shows the enum is written as a string, not a
		// number.
		Assert.Contains("stacked_item", System.Text.Encoding.UTF8.GetString(bytes));
		var read = serializer.Deserialize<Message>(bytes);
		Assert.Equal(Message.MessageItemType.StackedItem, read.ItemType);
		Assert.Null(read.MasterIdNullable);
	}
}
