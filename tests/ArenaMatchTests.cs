// Job 17, an arena match behind its screens: a free match queued and locked in on the game-server
// stand-in, the arena task joins its group on the battle server (stubs/GameServer) through the
// program's own socket and protocol handling and takes in the two teams of the lock-in.
using System.Collections.Generic;
using System.Reflection;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Units;
using Xunit;
using static TestGame;

public class ArenaMatchTests
{
	static readonly GameServer s_server = TestServer.Instance;

	static void Send(ApiBase api)
	{
		bool done = false;
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ARENA, data => done = true, (data, action) => done = true);
		WebRequestManager.WebRequest(api);
		Assert.True(Wait(() => done));
	}

	/// <summary>
	/// A new account's free match as the lobby and the arena menu make it: its characters listed,
	/// queued, then matched; the queue locks in at once.
	/// </summary>
	static QueueInfo LockIn()
	{
		SignInWithCommonData();
		bool listed = false;
		G.ItemInventory.UpdateInventory((items, type) => listed = true);
		Assert.True(Wait(() => listed));
		int seconds = s_server.ArenaLockInSeconds;
		s_server.ArenaLockInSeconds = 0;
		Send(new ApiArenaQueue(new ArenaQueueRequest { MasterArenaId = 1, Type = Arena.MatchingType.Free }));
		s_server.ArenaLockInSeconds = seconds;
		var match = new ApiArenaMatch(new ArenaMatchRequest { MatchStage = new MatchStage { Type = MatchStage.MatchStageType.Stage1 } });
		Send(match);
		Assert.True(match.ApiResponse.Value.QueueInfo.LockedIn);
		return match.ApiResponse.Value.QueueInfo;
	}

	[Fact]
	public void TheArenaTaskJoinsItsGroupWithTheTeamsOfTheLockIn()
	{
		QueueInfo others = LockIn();
		QueueInfo mine = LockIn();
		FieldInfo loadState = typeof(StageTaskBase).GetField("m_loadState", BindingFlags.NonPublic | BindingFlags.Instance);

		// The arena task joins the scheduler as the load task adds it, so the socket's connection
		// events reach it; each frame pushes its load on and ticks its socket. Past the table load,
		// which needs the scene, it connects to the queue's address and joins the group, and the
		// join's teams are taken in.
		System.Func<QueueInfo, ArenaTask> join = info =>
		{
			var task = new ArenaTask((ushort)info.MasterArenaId, false, new StageChangeArgs(info, false));
			G.taskScheduler.AddTask(task, 50);
			Assert.True(RunUntil(() => G.g_stageTask == task, 10));
			loadState.SetValue(task, eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT);
			Assert.True(Wait(() =>
			{
				var now = (eSTAGELOADSTATE)loadState.GetValue(task);
				return now == eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE || now == eSTAGELOADSTATE.LOAD_ERROR;
			}));
			return task;
		};

		// Joining another player's group: no team holds the player, and the load stops in error.
		ArenaTask refused = join(others);
		Assert.Equal(eSTAGELOADSTATE.LOAD_ERROR, loadState.GetValue(refused));
		Assert.Equal(eTEAM.NONE, refused.GetMyTeamID());
		G.taskScheduler.ReleaseTask(refused);
		UnityEngine.Engine.RunFrame();

		ArenaTask arena = join(mine);
		Assert.Equal(eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE, loadState.GetValue(arena));
		Assert.Equal(eTEAM.A, arena.GetMyTeamID());
		Assert.Equal(eTEAM.B, arena.GetEnemyTeamID());
		var teams = (Dictionary<eTEAM, TeamInfo>)typeof(ArenaTask).GetField("Teams", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(arena);
		Assert.Equal(eLANETYPE.CENTER, teams[eTEAM.A].Mine.userinfo.lane);
		Assert.True(teams[eTEAM.A].Members[eLANETYPE.LEFT].userinfo.isNpc);
		Assert.All(teams[eTEAM.B].Members.Values, p => Assert.True(p.userinfo.isNpc));
		Assert.Equal(3, teams[eTEAM.A].Mine.characters.Count);
		G.taskScheduler.ReleaseTask(arena);
		UnityEngine.Engine.RunFrame();
	}
}
