// Job 6, a raid on its screens: after the lesser waves the boss stage joins its room on the battle
// server (the stand-in under stubs/GameServer) through the program's own socket and protocol
// handling, carrying on the lesser waves' skills, plays its entrance and runs one turn: a command
// chosen on the command panel, the turn's end as the server resolved it, and the next turn's start.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using UnityEngine;
using Xunit;
using static TestGame;

public class RaidTurnTests
{
	const BindingFlags Inner = BindingFlags.NonPublic | BindingFlags.Instance;

	/// <summary>A normal stage from battle/start whose lesser waves hand on their hp and skills, as the stage change does.</summary>
	internal static ZakoTask LesserWaves(out ProtocolInheritance inheritance)
	{
		BattleTests.SignIn();
		bool listed = false;
		G.ItemInventory.UpdateInventory((items, type) => listed = true);
		Assert.True(Wait(() => listed));
		StageTaskBase before = G.g_stageTask;
		bool failed = false;
		new RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID.ZAKO_BATTLE, G.taskScheduler.GetTask(TaskType.TitleTask), api => failed = true, StageData.Get(1001));
		Assert.True(Wait(() => failed || (G.g_stageTask is ZakoTask && G.g_stageTask != before)));
		Assert.False(failed);
		var zako = (ZakoTask)G.g_stageTask;
		zako.OnAddTask();
		zako.m_CurrentTurnInfo.Initialize(zako.m_args.m_battleStartInfo);
		inheritance = (ProtocolInheritance)typeof(ZakoTask).GetMethod("CreateInheritanceInfo", Inner, null, System.Type.EmptyTypes, null).Invoke(zako, null);
		return zako;
	}

	[Fact]
	public void ARaidTurnRunsOnItsScreensFromTheJoinToTheNextTurn()
	{
		ProtocolInheritance inheritance;
		ZakoTask zako = LesserWaves(out inheritance);
		var errors = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text + "\n" + stack); };
		Application.logMessageReceived += log;
		try
		{
			// The stage change: the boss stage joins the scheduler, loads, joins its room and plays
			// its entrance until the first turn's command input.
			var boss = new BossTask(zako.m_stage.boss_stage_id, true, new StageChangeArgs(zako.m_stageid, zako.m_args.m_roomid, 0, 0, 0, inheritance));
			G.taskScheduler.AddTask(boss, 50);
			Assert.True(Wait(() => errors.Count > 0 || (boss.m_stageState == eSTAGESTATE.PLAYING && boss.m_CurrentTurnInfo.m_NowPhase == ePHASE.COMMAND_INPUT), 60), boss + " " + boss.m_stageState + " " + boss.m_directionState + " " + boss.m_CurrentTurnInfo.m_NowPhase);
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
			Assert.Equal(1, boss.m_CurrentTurnInfo.m_CurrentTurn);
			PlayerController mine = boss.GetMyPlayerController();
			Assert.Equal(eLANETYPE.CENTER, boss.m_myLane);
			Assert.False(mine.userinfo.isNpc);
			Assert.True(boss.m_players[eLANETYPE.LEFT].userinfo.isNpc);

			// Deciding before any card is chosen is refused; the command panel holds the skill the
			// lesser waves carried on: its card, then the decision, through their buttons.
			GameObject decide = Object.FindObjectOfType<PnlCommandInputComponent>().transform.Find("list1/button0").gameObject;
			decide.SendMessage("OnClick");
			Assert.Equal(eSKILLBUTTONSTATE.NONE, boss.m_CurrentTurnInfo.m_SkillButtonState);
			byte caster = mine.characters.Keys.First();
			PlayerModel carried = zako.GetMyPlayerController().characters.Values.First(c => c.Param.ClassCode == mine.characters[caster].Param.ClassCode);
			ushort skill = zako.GetMyPlayerController().getSkill(carried.LocalNpcID, Damage.eSKILL_POSITION.LEFT).m_skillid;
			SkillButtonComponent card = Object.FindObjectsOfType<SkillButtonComponent>().First(b => b.LocalNpcID == caster && b.Position == Damage.eSKILL_POSITION.LEFT);
			Assert.Equal(skill, mine.getSkill(caster, Damage.eSKILL_POSITION.LEFT).m_skillid);
			card.transform.Find("button0").gameObject.SendMessage("OnClick");
			Assert.Equal(eSKILLBUTTONSTATE.RESERVED, boss.m_CurrentTurnInfo.m_SkillButtonState);
			decide.SendMessage("OnClick");
			Assert.Equal(eSKILLBUTTONSTATE.DECIDED, boss.m_CurrentTurnInfo.m_SkillButtonState);

			// The turn ends as the server resolved it: the boss loses hp, the centre lane it faces
			// takes its attack, and the second turn starts.
			UnitModel bossUnit = boss.m_units[100];
			Assert.True(Wait(() => errors.Count > 0 || (boss.m_CurrentTurnInfo.m_CurrentTurn == 2 && boss.m_CurrentTurnInfo.m_NowPhase == ePHASE.COMMAND_INPUT), 90), boss.m_stageState + " " + boss.m_CurrentTurnInfo.m_NowPhase);
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
			Assert.True(bossUnit.Param.Hp < bossUnit.Param.Attributes.max_hp);
			Assert.All(mine.characters.Values, c => Assert.True(c.Param.Hp < c.Param.Attributes.max_hp));
			Assert.All(boss.m_players[eLANETYPE.LEFT].characters.Values, c => Assert.Equal(c.Param.Attributes.max_hp, c.Param.Hp));
			G.taskScheduler.ReleaseTask(boss);
			Engine.RunFrame();
		}
		finally
		{
			Application.logMessageReceived -= log;
		}
	}

	[Fact]
	public void AJoinNamingAnotherRoomStopsTheLoadInError()
	{
		ProtocolInheritance inheritance;
		ZakoTask zako = LesserWaves(out inheritance);
		FieldInfo loadState = typeof(StageTaskBase).GetField("m_loadState", Inner);
		// The stage stands in its spawn direction, where each frame ticks its socket, while the
		// load steps that need no screen run: battle/info, the connection and the join.
		var task = new BossTask(zako.m_stage.boss_stage_id, true, new StageChangeArgs(zako.m_stageid, zako.m_args.m_roomid + 1000, 0, 0, 0, inheritance));
		task.m_directionState = eDIRECTIONSTATE.BOSS_SPAWN;
		G.taskScheduler.AddTask(task, 50);
		Assert.True(Wait(() => G.g_stageTask == task));
		loadState.SetValue(task, eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART);
		Assert.True(Wait(() =>
		{
			var now = (eSTAGELOADSTATE)loadState.GetValue(task);
			if (now == eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE || now == eSTAGELOADSTATE.LOAD_ERROR) return true;
			typeof(BossTask).GetMethod("LoadStageData", Inner).Invoke(task, null);
			return false;
		}));
		Assert.Equal(eSTAGELOADSTATE.LOAD_ERROR, loadState.GetValue(task));
		Assert.Empty(task.m_players);
		G.taskScheduler.ReleaseTask(task);
		Engine.RunFrame();
	}
}
