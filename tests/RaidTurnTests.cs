// A raid on its screens: a player starts stage 1002 (森の奥), cleared before, from the quest
// screens; its lesser waves play out, the stage change makes the boss stage, which joins its room on
// the battle server (the stand-in under stubs/GameServer) through the program's own socket and
// protocol handling, carrying on the lesser waves' skills, and runs its turns: a card chosen on the
// command panel, then the auto button's choice (open on a cleared stage), the turn's end as the
// server resolved it (a boss command that only turns the boss too), until the boss falls and the
// battle's end brings the result screen; a first raid's party the boss fells is revived for a stone
// from the continue dialog, and, fallen again with none left, loses.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using UnityEngine;
using Xunit;
using static TestGame;
using static BattleScreenTests;

public class RaidTurnTests
{
	static readonly GameServer s_server = TestServer.Instance;

	/// <summary>A turn as the player plays it by hand, at its command input: the first character's left card, then the decision. False, so a wait goes on.</summary>
	internal static bool PlayByHand(BossTask boss)
	{
		if (boss.m_stageState != eSTAGESTATE.PLAYING || boss.m_CurrentTurnInfo.m_NowPhase != ePHASE.COMMAND_INPUT || boss.m_CurrentTurnInfo.m_SkillButtonState != eSKILLBUTTONSTATE.NONE) return false;
		Object.FindObjectsOfType<SkillButtonComponent>().First(b => b.LocalNpcID == boss.GetMyPlayerController().characters.Keys.First() && b.Position == Damage.eSKILL_POSITION.LEFT).transform.Find("button0").gameObject.SendMessage("OnClick");
		Object.FindObjectOfType<PnlCommandInputComponent>().transform.Find("list1/button0").gameObject.SendMessage("OnClick");
		return false;
	}

	[Fact]
	public void ARaidRunsFromItsStageThroughItsTurnsToItsResult()
	{
		var errors = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text + "\n" + stack); };
		// A player who has cleared stage 1002 before; its boss falls to a few turns of hits.
		s_server.StartClearedStages.Add(1002);
		try
		{
			SignInToHome();
			Application.logMessageReceived += log;
			var zako = (ZakoTask)StartStage("森の奥");

			// The lesser waves play out on auto; the stage change then makes the boss stage, which
			// loads, joins its room and plays its entrance until the first turn's command input.
			Assert.True(Wait(() => errors.Count > 0 || Phase(zako) == "PlayerCommandInput", 30), Phase(zako) + " " + zako.m_stageState);
			PushAuto();
			Assert.True(Wait(() => errors.Count > 0 || G.g_stageTask is BossTask, 90), zako.m_stageState + " " + zako.m_directionState);
			var boss = (BossTask)G.g_stageTask;
			System.Func<bool> commandInput = () => boss.m_stageState == eSTAGESTATE.PLAYING && boss.m_CurrentTurnInfo.m_NowPhase == ePHASE.COMMAND_INPUT;
			Assert.True(Wait(() => errors.Count > 0 || commandInput(), 60), boss.m_stageState + " " + boss.m_directionState + " " + boss.m_CurrentTurnInfo.m_NowPhase);
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
			PlayerController mine = boss.GetMyPlayerController();
			Assert.Equal(eLANETYPE.CENTER, boss.m_myLane);
			Assert.False(mine.userinfo.isNpc);
			Assert.True(boss.m_players[eLANETYPE.LEFT].userinfo.isNpc);

			// Each turn the first character's left card, the skill the lesser waves carried on, then
			// the decision; the server resolves the turn: the boss loses hp and hits the centre lane.
			GameObject decide = Object.FindObjectOfType<PnlCommandInputComponent>().transform.Find("list1/button0").gameObject;
			decide.SendMessage("OnClick");
			Assert.Equal(eSKILLBUTTONSTATE.NONE, boss.m_CurrentTurnInfo.m_SkillButtonState);
			byte caster = mine.characters.Keys.First();
			PlayerModel carried = zako.GetMyPlayerController().characters.Values.First(c => c.Param.ClassCode == mine.characters[caster].Param.ClassCode);
			Assert.Equal(zako.GetMyPlayerController().getSkill(carried.LocalNpcID, Damage.eSKILL_POSITION.LEFT).m_skillid, mine.getSkill(caster, Damage.eSKILL_POSITION.LEFT).m_skillid);
			UnitModel bossUnit = boss.m_units[100];
			var bossHp = new List<uint> { bossUnit.Param.Hp };
			for (int turn = 1; !boss.m_IsPushGameEndReceive; turn++)
			{
				Assert.Equal(turn, boss.m_CurrentTurnInfo.m_CurrentTurn);
				if (turn == 1)
				{
					Object.FindObjectsOfType<SkillButtonComponent>().First(b => b.LocalNpcID == caster && b.Position == Damage.eSKILL_POSITION.LEFT).transform.Find("button0").gameObject.SendMessage("OnClick");
					decide.SendMessage("OnClick");
					// The auto button: from the next turn on, its command selector (the NPC AI table) picks and decides the card.
					PushAuto();
				}
				Assert.True(Wait(() => errors.Count > 0 || boss.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.DECIDED), boss.m_CurrentTurnInfo.m_SkillButtonState + string.Join("\n----\n", errors.Take(3)));
				if (turn == 1)
				{
					// The boss's last command this turn has no skill (id 0): it only turns the boss to the left lane.
					Assert.True(Wait(() => errors.Count > 0 || boss.m_CurrentTurnInfo.m_NowPhase == ePHASE.ENEMYATTACK, 60), boss.m_CurrentTurnInfo.m_NowPhase.ToString());
					boss.m_DamageInfo.m_bossCommands.Enqueue(new Command { m_casterid = 100, m_lane = eLANETYPE.LEFT });
				}
				Assert.True(Wait(() => errors.Count > 0 || boss.m_IsPushGameEndReceive || (boss.m_CurrentTurnInfo.m_CurrentTurn == turn + 1 && commandInput()), 60), boss.m_stageState + " " + boss.m_CurrentTurnInfo.m_NowPhase);
				Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
				bossHp.Add(bossUnit.Param.Hp);
			}
			Assert.True(bossHp[1] < bossHp[0], string.Join(",", bossHp));
			Assert.All(mine.characters.Values, c => Assert.True(c.Param.Hp < c.Param.Attributes.max_hp));
			Assert.All(boss.m_players[eLANETYPE.LEFT].characters.Values, c => Assert.Equal(c.Param.Attributes.max_hp, c.Param.Hp));

			// The battle's end carries the win's reward, the stage's gold (stagedata): the result screen
			// shows the clear and the gold, and the stage asks for the quest screen.
			Assert.True(boss.m_IsPushGameEndReceive);
			Assert.True(Wait(() => errors.Count > 0 || Object.FindObjectOfType<BattleResultStageClearComponent>() != null, 60), boss.m_stageState + " " + boss.m_directionState);
			Assert.Equal(eSTAGERESULT.WIN, boss.m_stageResult);
			Assert.Equal(0u, bossUnit.Param.Hp);
			Assert.True(boss.m_result.m_win);
			StageData stage = StageData.Get(zako.m_stageid);
			Assert.Equal(stage.gold_lesser * stage.lesser_battle_num + stage.gold_boss, (int)boss.m_result.m_gold);
			Art_GameObjectList result = Object.FindObjectOfType<BattleResultStageClearComponent>().CurrentGameObjectList;
			Assert.True(result.FindByName("node0").activeSelf);
			Assert.True(Wait(() => result.FindByName("label0").GetComponent<UILabel>().text == boss.m_result.m_gold.ToString("#,0")));
			// The stage's clear drop in its box, then OK.
			ArenaUnreadTests.TapRewardOk();

			// A stage cleared before: the result's transition, on the battle's side, shows the stage's
			// progress; its close goes back to the lobby.
			Assert.True(Wait(() => errors.Count > 0 || Object.FindObjectOfType<BattleResultTransitionComponent>() != null, 60), boss.m_stageState.ToString());
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
			var transition = Object.FindObjectOfType<BattleResultTransitionComponent>();
			Assert.Equal("森の奥", QuestScreenTests.Text(transition, "Grp_progress/pre_Grp_stageProgress(Clone)/Lbl_stageName"));
			QuestScreenTests.Tap(transition.transform.Find("Btn_close"));
			Assert.True(Wait(() => errors.Count > 0 || (transition == null && boss.m_stageState == eSTAGESTATE.NONE), 60), boss.m_stageState.ToString());
			Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
		}
		finally
		{
			Application.logMessageReceived -= log;
			s_server.StartClearedStages.Remove(1002);
		}
	}

	[Fact]
	public void ARaidWhosePartyFallsIsRevivedWithAStoneThenLostWhenNotRevived()
	{
		// A player holding one stone, stage 1002 open; the boss, at 100,000 hp, outlasts the party.
		s_server.StartStages.Add(1002);
		s_server.StartFreeStones = 1;
		s_server.RaidBossStartHp = 100000;
		try
		{
			string me = SignInToHome();
			using (var errors = new ExceptionLog())
			{
				var zako = (ZakoTask)StartStage("森の奥");
				Assert.True(Wait(() => errors.Count > 0 || Phase(zako) == "PlayerCommandInput", 30), Phase(zako));
				PushAuto();
				Assert.True(Wait(() => errors.Count > 0 || G.g_stageTask is BossTask, 90), zako.m_stageState.ToString());
				var boss = (BossTask)G.g_stageTask;

				// Each turn played by hand (a first raid has no auto), the boss's hits fell the player's lane:
				// the continue dialog shows the stone held; its yes pays it and the party comes back at full
				// hp for the next turn.
				Assert.True(Wait(() => errors.Count > 0 || PlayByHand(boss) || boss.m_stageState == eSTAGESTATE.WAITING_FOR_MY_REVIVAL, 180), boss.m_stageState + " turn " + boss.m_CurrentTurnInfo.m_CurrentTurn);
				Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
				int fellAt = boss.m_CurrentTurnInfo.m_CurrentTurn;
				Assert.True(boss.m_CurrentTurnInfo.m_CurrentDeadLanes[eLANETYPE.CENTER]);
				GameObject dialog = GameObject.Find("pre_Pnl_Gameover(Clone)");
				Assert.Equal("1", dialog.transform.Find("Lbl_stone").GetComponent<UILabel>().text);
				dialog.transform.Find("Btn_yes").SendMessage("OnClick");
				Assert.True(Wait(() => errors.Count > 0 || (boss.m_CurrentTurnInfo.m_CurrentTurn == fellAt + 1 && boss.m_CurrentTurnInfo.m_NowPhase == ePHASE.COMMAND_INPUT), 60), boss.m_stageState + " turn " + boss.m_CurrentTurnInfo.m_CurrentTurn);
				Assert.Equal(0, s_server.FreeStones(me));
				Assert.Equal(0, G.UserInfo.stone.GetTotalStone());
				Assert.All(boss.GetMyPlayerController().characters.Values, c => Assert.Equal(c.Param.Attributes.max_hp, c.Param.Hp));

				// Fallen again with no stone left, the lane is not revived: the raid ends as a loss with its result.
				Assert.True(Wait(() => errors.Count > 0 || PlayByHand(boss) || boss.m_IsPushGameEndReceive, 180), boss.m_stageState + " turn " + boss.m_CurrentTurnInfo.m_CurrentTurn);
				Assert.True(Wait(() => errors.Count > 0 || boss.m_stageState == eSTAGESTATE.WAITING_FOR_RELEASE, 60), boss.m_stageState + " " + boss.m_directionState);
				Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(3)));
				Assert.Equal(eSTAGERESULT.LOSE, boss.m_stageResult);
				Assert.False(boss.m_result.m_win);
				Assert.True(boss.m_units[100].Param.Hp > 0);
			}
		}
		finally
		{
			s_server.StartStages.Remove(1002);
			s_server.StartFreeStones = 0;
			s_server.RaidBossStartHp = null;
		}
	}
}
