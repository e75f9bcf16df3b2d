// The arena, a match on its screens: a free match queued and locked in on the game-server
// stand-in starts from the lobby as the arena menu starts it; the arena task joins its group on the
// battle server (stubs/GameServer) through the program's own socket and protocol handling, loads its
// field and battle panels, plays the entry, takes the player's command for the first turn, plays the
// turn's end and, an obelisk broken, the battle's end, its result panels and the way back to the
// lobby, which opens its arena top showing the rate won; with both obelisks standing, the next turn.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Units;
using UnityEngine;
using Xunit;
using static TestGame;

public class ArenaMatchTests
{
	const BindingFlags Inner = BindingFlags.NonPublic | BindingFlags.Instance;
	static readonly GameServer s_server = TestServer.Instance;

	internal static void Send(ApiBase api)
	{
		bool done = false;
		api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ARENA, data => done = true, (data, action) => done = true);
		WebRequestManager.WebRequest(api);
		Assert.True(Wait(() => done));
	}

	/// <summary>A free match as the arena menu makes it: queued, then matched; the queue locks in at once.</summary>
	static QueueInfo LockIn()
	{
		int seconds = s_server.ArenaLockInSeconds;
		s_server.ArenaLockInSeconds = 0;
		Send(new ApiArenaQueue(new ArenaQueueRequest { MasterArenaId = 1, Type = Arena.MatchingType.Free }));
		s_server.ArenaLockInSeconds = seconds;
		var match = new ApiArenaMatch(new ArenaMatchRequest { MatchStage = new MatchStage { Type = MatchStage.MatchStageType.Stage1 } });
		Send(match);
		Assert.True(match.ApiResponse.Value.QueueInfo.LockedIn);
		return match.ApiResponse.Value.QueueInfo;
	}

	/// <summary>A player in the home, its free match locked in.</summary>
	static QueueInfo SignInAndLockIn()
	{
		SignInToHome();
		return LockIn();
	}

	/// <summary>
	/// From the home, the arena entry's free match: locked in at once, the arena menu starts it
	/// (the arena task, loaded by the load task in the lobby's place).
	/// </summary>
	static ArenaTask StartFromLobby()
	{
		ArenaTask arena = null;
		ArenaQueueScreenTests.Run(0, () =>
		{
			ArenaQueueScreenTests.OpenEntry().transform.Find("Btn_free").SendMessage("OnClick");
			Assert.True(Wait(() => G.g_stageTask is ArenaTask && !G.taskScheduler.IsTask(TaskType.QuestTask)));
			arena = (ArenaTask)G.g_stageTask;
		});
		return arena;
	}

	/// <summary>The phase the stage's battle is in.</summary>
	static string Phase(StageTaskBase stage)
	{
		if (stage.m_battle == null) return null;
		object battle = typeof(PhaseController).GetField("m_phase", Inner).GetValue(stage.m_battle);
		var phases = (IList)battle.GetType().BaseType.GetField("m_phase", Inner).GetValue(battle);
		int index = (int)battle.GetType().BaseType.GetField("m_currentPhaseIndex", Inner).GetValue(battle);
		return phases[index].GetType().Name;
	}

	/// <summary>A part of the result panel on screen, or null while that panel is not.</summary>
	static T Part<TPanel, T>(string path) where TPanel : Component where T : Component
	{
		var panel = Object.FindObjectOfType<TPanel>();
		return panel == null ? null : panel.transform.Find(path).GetComponent<T>();
	}

	[Fact]
	public void AJoinToAnotherPlayersGroupStopsInItsLoadError()
	{
		QueueInfo others = SignInAndLockIn();
		SignInAndLockIn();
		var refused = new ArenaTask((ushort)others.MasterArenaId, false, new StageChangeArgs(others, false));
		G.taskScheduler.AddTask(refused, 50);
		FieldInfo loadState = typeof(StageTaskBase).GetField("m_loadState", Inner);
		Assert.True(Wait(() => (eSTAGELOADSTATE)loadState.GetValue(refused) == eSTAGELOADSTATE.LOAD_ERROR));
		Assert.Equal(eTEAM.NONE, refused.GetMyTeamID());
		G.taskScheduler.ReleaseTask(refused);
		Engine.RunFrame();
	}

	[Fact]
	public void AnArenaMatchPlaysItsTurnOnItsScreensAndEndsInItsResult()
	{
		var errors = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text + "\n" + stack); };
		uint obeliskHp = s_server.ArenaObeliskHp;
		// Obelisks one skill breaks: the match ends with its first turn.
		s_server.ArenaObeliskHp = 100;
		ArenaTask arena = StartFromLobby();
		Application.logMessageReceived += log;
		try
		{
			// The join's teams, the field and panels, the entry, then the first turn's command input.
			Assert.True(Wait(() => errors.Count > 0 || Phase(arena) == "ArenaCommandSelect", 60), Phase(arena) + " " + arena.m_stageState + " " + arena.m_directionState);
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
			Assert.Equal(eTEAM.A, arena.GetMyTeamID());
			Assert.All(arena.GetEnemyTeam().Members.Values, p => Assert.True(p.userinfo.isNpc));
			PlayerController mine = arena.GetMyPlayerController();
			Assert.Equal(eLANETYPE.CENTER, mine.userinfo.lane);

			// Deciding before any card is chosen is refused; then the first character's dealt card
			// and the decision.
			Transform decide = Object.FindObjectOfType<PnlCommandInputComponent>().transform.Find("list1/button0");
			decide.SendMessage("OnClick");
			Assert.Equal(eSKILLBUTTONSTATE.NONE, arena.m_CurrentTurnInfo.m_SkillButtonState);
			byte caster = mine.characters.Keys.First();
			SkillButtonComponent card = Object.FindObjectsOfType<SkillButtonComponent>().First(b => b.LocalNpcID == caster && b.Position == Damage.eSKILL_POSITION.LEFT);
			card.transform.Find("button0").SendMessage("OnClick");
			decide.SendMessage("OnClick");
			Assert.Equal(eSKILLBUTTONSTATE.DECIDED, arena.m_CurrentTurnInfo.m_SkillButtonState);

			// The turn's end: the player's skill, first in lane order, breaks the enemy obelisk and
			// nothing reaches the player's; the battle's end plays the judgement and the win.
			Assert.True(Wait(() => errors.Count > 0 || arena.m_stageState == eSTAGESTATE.WAITING_FOR_RESULT_ARENA_RESPONSE, 90), Phase(arena) + " " + arena.m_stageState + " " + arena.m_directionState);
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
			Assert.Equal(eSTAGERESULT.WIN, arena.m_stageResult);
			Assert.Equal(0u, arena.m_units[arena.GetEnemyObelisk()].Param.Hp);
			Assert.Equal(100u, arena.m_units[arena.GetFriendObelisk()].Param.Hp);

			// The result panels: the win (perfect: the obelisk broken), the rate the server recorded for it, the points' boxes.
			Assert.True(Wait(() => Part<ArenaBattleResultWinLoseComponent, UILabel>("Lbl_title")?.text == "パーフェクト勝利"));
			Assert.True(Wait(() => Part<ArenaBattleResultRateComponent, UILabel>("Lbl_rate")?.text == "1,520"));
			Assert.True(Wait(() => Part<ArenaBattleResultRewardComponent, Transform>("Btn_ok")?.gameObject.activeInHierarchy == true, 30));
			Part<ArenaBattleResultRewardComponent, Transform>("Btn_ok").SendMessage("OnClick");
			// The match over, the load task takes the player back to the lobby, which opens its arena top showing the rate won.
			Assert.True(Wait(() => errors.Count > 0 || (G.taskScheduler.IsTask(TaskType.QuestTask) && G.g_stageTask == null), 30), arena.m_stageState.ToString());
			Assert.True(Wait(() => Object.FindObjectOfType<ArenaTopComponent>()?.transform.Find("Grp_playerDetail/Lbl_score").GetComponent<UILabel>().text == "1520", 30));
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
		}
		finally
		{
			Application.logMessageReceived -= log;
			s_server.ArenaObeliskHp = obeliskHp;
			G.taskScheduler.ReleaseTask(arena);
			Engine.RunFrame();
		}
	}

	[Fact]
	public void AnArenaTurnWithNoObeliskBrokenGoesOnToTheNextTurn()
	{
		var errors = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text + "\n" + stack); };
		ArenaTask arena = StartFromLobby();
		Application.logMessageReceived += log;
		try
		{
			Assert.True(Wait(() => errors.Count > 0 || Phase(arena) == "ArenaCommandSelect", 60), Phase(arena) + " " + arena.m_stageState);
			PlayerController mine = arena.GetMyPlayerController();
			byte caster = mine.characters.Keys.First();
			arena.OnPushCommand(caster, Damage.eSKILL_POSITION.LEFT);
			arena.OnPushCommandDecided();
			UnitModel enemyObelisk = arena.m_units[arena.GetEnemyObelisk()];
			uint before = enemyObelisk.Param.Hp;

			// Both obelisks stand after the turn's end: the next turn starts, with the hp the
			// server's next turn gives the obelisk the players hit.
			Assert.True(Wait(() => errors.Count > 0 || (arena.m_CurrentTurnInfo.m_CurrentTurn == 2 && Phase(arena) == "ArenaCommandSelect"), 90), Phase(arena) + " " + arena.m_stageState + " turn " + arena.m_CurrentTurnInfo.m_CurrentTurn);
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
			Assert.Equal(eSTAGESTATE.PLAYING, arena.m_stageState);
			Assert.True(enemyObelisk.Param.Hp < before);
			Assert.Equal(eSKILLBUTTONSTATE.NONE, arena.m_CurrentTurnInfo.m_SkillButtonState);
			// The second turn's cost (what the first turn's card left and a turn adds, as the server
			// counts it) pays the card again, and the decision goes.
			arena.OnPushCommand(caster, Damage.eSKILL_POSITION.LEFT);
			arena.OnPushCommandDecided();
			Assert.Equal(eSKILLBUTTONSTATE.DECIDED, arena.m_CurrentTurnInfo.m_SkillButtonState);
		}
		finally
		{
			Application.logMessageReceived -= log;
			G.taskScheduler.ReleaseTask(arena);
			Engine.RunFrame();
		}
	}
}
