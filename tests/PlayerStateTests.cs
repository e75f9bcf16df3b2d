// The game-server stand-in answers from the player's state and the client's tables, as the screens
// show them from the home a saved account signs in to: the header's name and the leader set in the
// character menu (area info), the stage start's stamina (stagedata), the arena's second turn's cost.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using UnityEngine;
using Xunit;
using static TestGame;

public class PlayerStateTests : System.IDisposable
{
	static readonly GameServer s_server = TestServer.Instance;

	public void Dispose()
	{
		Engine.Reset();
	}

	static Transform Part(string group, string path)
	{
		return GameObject.Find(group).transform.Find(path);
	}

	[Fact]
	public void TheHeaderShowsThePlayersNameAndTheLeaderSetInTheCharacterMenuStaysAtTheNextAreaInfo()
	{
		SignInToHome("ヒロ");
		Assert.Equal("ヒロ", Part("Grp_header", "Grp_playerName/Lbl_name").GetComponent<UILabel>().text);
		Assert.Equal(eCLASS.KNIGHT, G.UserInfo.leaderJobCode);

		// The footer's character button, the next character (the healer) and its leader button.
		Part("Grp_footer", "Btn_character").SendMessage("OnClick");
		CharacterMenuTaskComponent menu = QuestScreenTests.Wait<CharacterMenuTaskComponent>(m => m.transform.Find("Grp_jobInfo/Btn_leader") != null);
		Engine.RunFrames(10);
		menu.transform.Find("Grp_characters/Btn_right").SendMessage("OnClick");
		Transform leader = menu.transform.Find("Grp_jobInfo/Btn_leader");
		Assert.True(Wait(() => leader.gameObject.activeSelf));
		int changed = s_server.Answered("character/change_leader");
		leader.SendMessage("OnClick");
		Assert.True(Wait(() => s_server.Answered("character/change_leader") == changed + 1 && G.UserInfo.leaderJobCode != eCLASS.KNIGHT));
		eCLASS chosen = G.UserInfo.leaderJobCode;

		// The next sign-in asks the area info again (LoginTask): the leader is the one chosen.
		int asked = s_server.Answered("area/info");
		ArenaUnreadTests.LoginAgain(TaskType.QuestTask);
		Assert.True(Wait(() => s_server.Answered("area/info") > asked && Object.FindObjectOfType<LobbyScreenComponent>()?.IsOpened == true));
		Engine.RunFrames(10);
		Assert.Equal(chosen, G.UserInfo.leaderJobCode);
	}

	[Fact]
	public void ARaidWithNoCardCarriedDealsTheWeaponsSkillAndEndsWithTheStagesRewardWhenTheBossFalls()
	{
		ProtocolInheritance carried;
		ZakoTask zako = RaidTurnTests.LesserWaves(out carried);
		var errors = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text + "\n" + stack); };
		Application.logMessageReceived += log;
		// A boss one card fells.
		s_server.RaidBossStartHp = 1;
		try
		{
			// No card carried on from the lesser waves, as a player who comes from a party room.
			var boss = new BossTask(zako.m_stage.boss_stage_id, true, new StageChangeArgs(zako.m_stageid, zako.m_args.m_roomid, 0, 0, 0, new ProtocolInheritance()));
			G.taskScheduler.AddTask(boss, 50);
			Assert.True(Wait(() => errors.Count > 0 || (boss.m_stageState == eSTAGESTATE.PLAYING && boss.m_CurrentTurnInfo.m_NowPhase == ePHASE.COMMAND_INPUT), 60), boss.m_stageState + " " + boss.m_CurrentTurnInfo.m_NowPhase);
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
			PlayerController mine = boss.GetMyPlayerController();
			byte caster = mine.characters.Keys.First();
			Assert.NotEqual(0, (int)mine.getSkill(caster, Damage.eSKILL_POSITION.LEFT).m_skillid);
			Object.FindObjectsOfType<SkillButtonComponent>().First(b => b.LocalNpcID == caster && b.Position == Damage.eSKILL_POSITION.LEFT).transform.Find("button0").SendMessage("OnClick");
			Object.FindObjectOfType<PnlCommandInputComponent>().transform.Find("list1/button0").SendMessage("OnClick");
			Assert.Equal(eSKILLBUTTONSTATE.DECIDED, boss.m_CurrentTurnInfo.m_SkillButtonState);

			// The boss falls in the turn's end; the battle's end carries the win and the stage's gold (stagedata).
			Assert.True(Wait(() => errors.Count > 0 || boss.m_stageResult == eSTAGERESULT.WIN, 90), boss.m_stageState + " " + boss.m_CurrentTurnInfo.m_NowPhase + " turn " + boss.m_CurrentTurnInfo.m_CurrentTurn);
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
			StageData stage = StageData.Get(zako.m_stageid);
			Assert.Equal(stage.gold_lesser * stage.lesser_battle_num + stage.gold_boss, (int)boss.m_result.m_gold);
			G.taskScheduler.ReleaseTask(boss);
			Engine.RunFrame();
		}
		finally
		{
			Application.logMessageReceived -= log;
			s_server.RaidBossStartHp = null;
		}
	}
}
