// The arena's queue on its screens: from the arena top's entry button, the entry menu's free
// match queues on the game-server stand-in, the wait screen polls the match until the queue locks
// in, shows the matched members and posts the match start itself (QuestTask's arena start); a
// player leaving the wait screen's queue is dequeued and back on the entry menu, as is one whose
// queue fails; a match still unmatched widens its stage on each call; an owner's room
// shows its code and, closed on start, locks in likewise; a member finds a room by its code, joins
// it and gets ready; a full room refuses the join.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class ArenaQueueScreenTests
{
	static readonly GameServer s_server = TestServer.Instance;

	/// <summary>The arena top of a player with the arena unlocked, opened in its open hours, and its entry button.</summary>
	internal static ArenaMatchingTopComponent OpenEntry()
	{
		SignInToHome();
		Object.FindObjectOfType<FooterViewComponent>().transform.Find("Btn_arena").SendMessage("OnClick");
		ArenaTopComponent top = null;
		Assert.True(Wait(() => (top = Object.FindObjectOfType<ArenaTopComponent>()) != null && top.transform.Find("Grp_playerModel").childCount > 0));
		top.transform.Find("Btn_entry").SendMessage("OnClick");
		ArenaMatchingTopComponent entry = null;
		Assert.True(Wait(() => (entry = Object.FindObjectOfType<ArenaMatchingTopComponent>()) != null && !entry.transform.Find("Tween_open").GetComponent<TweenAlpha>().enabled));
		return entry;
	}

	/// <summary>Another player's room, opened and joined by others on the server; its code.</summary>
	static string RoomOfOthers(int joiners)
	{
		SignInToHome();
		var queue = new ApiArenaQueue(new ArenaQueueRequest { MasterArenaId = 1, Type = Arena.MatchingType.Portal });
		ArenaMatchTests.Send(queue);
		string code = queue.ApiResponse.Value.QueueInfo.Code;
		for (int i = 0; i < joiners; i++)
		{
			SignInToHome();
			ArenaMatchTests.Send(new ApiArenaJoinQueue(new ArenaJoinQueueRequest { QueueCode = code }));
		}
		return code;
	}

	/// <summary>The entry menu's party code: the code typed in and sent, and the room found.</summary>
	static ArenaMatchingFoundComponent FindRoom(string code)
	{
		OpenEntry().transform.Find("Btn_partyCode").SendMessage("OnClick");
		QuestRoomCodeInputComponent input = null;
		Assert.True(Wait(() => (input = Object.FindObjectOfType<QuestRoomCodeInputComponent>()) != null));
		input.transform.Find("Input_code").GetComponent<UIInput>().value = code;
		int found = s_server.Answered("arena/find_queue");
		input.transform.Find("Btn_ok").SendMessage("OnClick");
		Assert.True(Wait(() => s_server.Answered("arena/find_queue") == found + 1));
		var room = Object.FindObjectOfType<ArenaMatchingFoundComponent>();
		Assert.True(Wait(() => room.transform.Find("Grp_title/Grp_player/Lbl_name").GetComponent<UILabel>().text != ""));
		return room;
	}

	/// <summary>Runs the test with the arena unlocked for new players, open all day, and the lock-in wait given.</summary>
	internal static void Run(int lockInSeconds, System.Action test)
	{
		var errors = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text + "\n" + stack); };
		int[][] hours = s_server.ArenaOpenHours;
		int seconds = s_server.ArenaLockInSeconds;
		s_server.StartFeatures.Add(23);
		s_server.ArenaOpenHours = new[] { new[] { 0, 24 } };
		s_server.ArenaLockInSeconds = lockInSeconds;
		Application.logMessageReceived += log;
		try
		{
			test();
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
		}
		finally
		{
			Application.logMessageReceived -= log;
			s_server.StartFeatures.Remove(23);
			s_server.ArenaOpenHours = hours;
			s_server.ArenaLockInSeconds = seconds;
		}
	}

	[Fact]
	public void AFreeMatchQueuesLocksInAndStartsTheMatch()
	{
		Run(0, () =>
		{
			ArenaMatchingTopComponent entry = OpenEntry();
			int queued = s_server.Answered("arena/queue");
			int matched = s_server.Answered("arena/match");
			entry.transform.Find("Btn_free").SendMessage("OnClick");
			ArenaMatchingWaitingComponent waiting = null;
			Assert.True(Wait(() => (waiting = Object.FindObjectOfType<ArenaMatchingWaitingComponent>()) != null));
			Assert.Equal(queued + 1, s_server.Answered("arena/queue"));

			// The first match call locks the queue in: the wait screen shows the matched team, the
			// player first and the NPCs the server filled it with.
			Transform match = waiting.transform.Find("Grp_match");
			Assert.True(Wait(() => match.Find("Grp_member0/Lbl_name").GetComponent<UILabel>().text == G.UserInfo.username));
			Assert.Equal(matched + 1, s_server.Answered("arena/match"));
			Assert.True(match.gameObject.activeSelf);
			Assert.False(waiting.transform.Find("Grp_waiting").gameObject.activeSelf);
			Assert.True(match.Find("Grp_member0/Grp_player").gameObject.activeSelf);
			Assert.Equal("CPU", match.Find("Grp_member2/Lbl_name").GetComponent<UILabel>().text);

			// Then the arena menu posts the match start, and the arena task takes the lobby's place.
			Assert.True(Wait(() => G.g_stageTask is ArenaTask && !G.taskScheduler.IsTask(TaskType.QuestTask)));
			G.taskScheduler.ReleaseTask(G.g_stageTask);
			Engine.RunFrame();
		});
	}

	[Fact]
	public void LeavingTheWaitScreenDequeuesAndReturnsToTheEntryMenu()
	{
		Run(30, () =>
		{
			ArenaMatchingTopComponent entry = OpenEntry();
			int matched = s_server.Answered("arena/match");
			entry.transform.Find("Btn_free").SendMessage("OnClick");
			ArenaMatchingWaitingComponent waiting = null;
			Assert.True(Wait(() => (waiting = Object.FindObjectOfType<ArenaMatchingWaitingComponent>()) != null));

			// Not locked in yet: the wait screen counts down to the lock-in with the player queued alone.
			Transform members = waiting.transform.Find("Grp_waiting/Grp_members");
			Assert.True(Wait(() => s_server.Answered("arena/match") > matched));
			Assert.True(Wait(() => members.Find("Lbl_now").GetComponent<UILabel>().text == "1"));
			Assert.InRange(int.Parse(members.Find("Lbl_countDown").GetComponent<UILabel>().text), 20, 30);
			Assert.True(waiting.transform.Find("Grp_waiting").gameObject.activeSelf);

			// The back button leaves the queue: the entry menu again, and the server dequeues the player.
			int dequeued = s_server.Answered("arena/dequeue");
			waiting.transform.Find("Btn_back").SendMessage("OnClick");
			Assert.True(Wait(() => s_server.Answered("arena/dequeue") == dequeued + 1));
			Assert.NotNull(Object.FindObjectOfType<ArenaMatchingTopComponent>());
			Assert.Null(Object.FindObjectOfType<ArenaMatchingWaitingComponent>());
			Assert.False(G.g_stageTask is ArenaTask);
		});
	}

	[Fact]
	public void AFreeMatchStillUnmatchedWidensItsStageOnEachMatchCall()
	{
		Run(0, () =>
		{
			ArenaMatchingTopComponent entry = OpenEntry();
			int asked = s_server.ArenaMatchStages.Count;
			s_server.ArenaHoldLockIn = true;
			try
			{
				// Past its lock-in time and no one found: each match call asks the next wider stage.
				entry.transform.Find("Btn_free").SendMessage("OnClick");
				Assert.True(Wait(() => s_server.ArenaMatchStages.Count >= asked + 3));
				Assert.Equal(new[] { "stage_1", "stage_2", "stage_3" }, s_server.ArenaMatchStages.Skip(asked).Take(3));
			}
			finally
			{
				s_server.ArenaHoldLockIn = false;
			}
			int dequeued = s_server.Answered("arena/dequeue");
			Object.FindObjectOfType<ArenaMatchingWaitingComponent>().transform.Find("Btn_back").SendMessage("OnClick");
			Assert.True(Wait(() => s_server.Answered("arena/dequeue") == dequeued + 1));
		});
	}

	[Fact]
	public void AFailedQueueReturnsToTheEntryMenuAndItsBack()
	{
		Run(30, () =>
		{
			// The arena closes before the free match queues: after the message, the entry menu again.
			s_server.FailNext("arena/queue", 268, "arena not started");
			OpenEntry().transform.Find("Btn_free").SendMessage("OnClick");
			CloseErrorDialog();
			Assert.True(Wait(() => Object.FindObjectOfType<ArenaMatchingTopComponent>() != null));

			// Its back leaves it for the arena top.
			Transform back = GameObject.Find("Pnl_HeaderFooter(Clone)").transform.Find("Grp_header/Btn_back");
			Assert.True(Wait(() => back.GetComponent<UIButton>().isEnabled));
			Engine.RunFrames(10);
			back.SendMessage("OnClick");
			Assert.True(Wait(() => Object.FindObjectOfType<ArenaMatchingTopComponent>() == null));
		});
	}

	[Fact]
	public void AnOwnersRoomClosesOnStartAndLocksIn()
	{
		Run(0, () =>
		{
			ArenaMatchingTopComponent entry = OpenEntry();
			int queued = s_server.Answered("arena/queue");
			entry.transform.Find("Btn_createParty").SendMessage("OnClick");
			ArenaMatchingDetailComponent room = null;
			Assert.True(Wait(() => (room = Object.FindObjectOfType<ArenaMatchingDetailComponent>()) != null));
			Assert.Equal(queued + 1, s_server.Answered("arena/queue"));

			// The room shows the code the server gave it, and the owner in its first row.
			Assert.Matches("^[0-9]{5}$", room.transform.Find("Lbl_roomCode").GetComponent<UILabel>().text);
			Transform owner = room.transform.Find("Grp_member0").gameObject.GetComponentInChildren<PartyOneLineComponent>(true).transform;
			Assert.Equal(G.UserInfo.username, owner.Find("Lbl_name").GetComponent<UILabel>().text);
			Assert.False(room.transform.Find("Grp_member1").gameObject.GetComponentInChildren<PartyOneLineComponent>(true).gameObject.activeSelf);
			int polled = s_server.Answered("arena/matching_state");
			Assert.True(Wait(() => s_server.Answered("arena/matching_state") > polled));
			Assert.True(owner.Find("Spr_owner").gameObject.activeSelf);

			// Start with fewer than three asks first; its OK closes the room and the wait screen's
			// match call locks it in with NPCs, and the arena menu posts the match start.
			int closed = s_server.Answered("arena/change_queue_state");
			room.transform.Find("Btn_right").SendMessage("OnClick");
			Engine.RunFrames(10);
			GameObject dialog = GameObject.Find("Grp_modal");
			Assert.True(dialog.activeSelf);
			Assert.Equal(closed, s_server.Answered("arena/change_queue_state"));
			dialog.transform.Find("Grp_buttons2/Btn_1").SendMessage("OnClick");
			Assert.True(Wait(() => s_server.Answered("arena/change_queue_state") == closed + 1));
			Assert.True(Wait(() => G.g_stageTask is ArenaTask && !G.taskScheduler.IsTask(TaskType.QuestTask)));
			Assert.Null(Object.FindObjectOfType<ArenaMatchingDetailComponent>());
			G.taskScheduler.ReleaseTask(G.g_stageTask);
			Engine.RunFrame();
		});
	}

	[Fact]
	public void AMemberJoinsARoomByItsCodeAndGetsReady()
	{
		Run(30, () =>
		{
			string code = RoomOfOthers(0);
			string owner = G.UserInfo.username;
			ArenaMatchingFoundComponent found = FindRoom(code);
			Transform title = found.transform.Find("Grp_title");
			Assert.Equal("1", title.Find("Lbl_memberNow").GetComponent<UILabel>().text);
			Assert.Equal("3", title.Find("Lbl_memberMax").GetComponent<UILabel>().text);

			// Joining: the room with the owner and the player, ready off until its button.
			found.transform.Find("Btn_decide").SendMessage("OnClick");
			ArenaMatchingDetailComponent room = null;
			Assert.True(Wait(() => (room = Object.FindObjectOfType<ArenaMatchingDetailComponent>()) != null));
			Assert.Equal(code, room.transform.Find("Lbl_roomCode").GetComponent<UILabel>().text);
			Transform me = room.transform.Find("Grp_member1").gameObject.GetComponentInChildren<PartyOneLineComponent>(true).transform;
			Assert.True(Wait(() => me.gameObject.activeSelf && me.Find("Lbl_name").GetComponent<UILabel>().text == G.UserInfo.username));
			Assert.Equal(owner, room.transform.Find("Grp_member0/" + me.name + "/Lbl_name").GetComponent<UILabel>().text);
			Assert.False(me.Find("Spr_ready").gameObject.activeSelf);

			// Ready: the server marks it and the room, polled again, shows it and locks leaving.
			int readied = s_server.Answered("arena/ready");
			room.transform.Find("Btn_right").SendMessage("OnClick");
			Assert.True(Wait(() => s_server.Answered("arena/ready") == readied + 1));
			Assert.True(Wait(() => me.Find("Spr_ready").gameObject.activeSelf && room.transform.Find("Spr_ready").gameObject.activeSelf));
			Assert.False(room.transform.Find("Btn_left").GetComponent<UIButton>().isEnabled);
		});
	}

	[Fact]
	public void AFullRoomRefusesTheJoin()
	{
		Run(30, () =>
		{
			ArenaMatchingFoundComponent found = FindRoom(RoomOfOthers(2));
			Assert.Equal("3", found.transform.Find("Grp_title/Lbl_memberNow").GetComponent<UILabel>().text);

			// The server refuses the join: no room opens, the found panel stays.
			int joined = s_server.Answered("arena/join_queue");
			found.transform.Find("Btn_decide").SendMessage("OnClick");
			Assert.True(Wait(() => s_server.Answered("arena/join_queue") == joined + 1));
			Engine.RunFrames(30);
			Assert.Null(Object.FindObjectOfType<ArenaMatchingDetailComponent>());
			Assert.Same(found, Object.FindObjectOfType<ArenaMatchingFoundComponent>());
		});
	}
}
