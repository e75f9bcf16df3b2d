// The battle on its screens: from the home a player starts stage 1001 from the quest screens (the stage
// list, its detail's start); the normal battle (ZakoTask) loads its battle panels from their views,
// runs its phases through command input, attack, enemy attack and turn end, and ends in its result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using UnityEngine;
using Xunit;
using static TestGame;
using static QuestScreenTests;

public class BattleScreenTests
{
	const BindingFlags Inner = BindingFlags.NonPublic | BindingFlags.Instance;

	/// <summary>The phase the stage's battle is in.</summary>
	internal static string Phase(StageTaskBase stage)
	{
		if (stage.m_battle == null) return null;
		object battle = typeof(PhaseController).GetField("m_phase", Inner).GetValue(stage.m_battle);
		var phases = (IList)battle.GetType().BaseType.GetField("m_phase", Inner).GetValue(battle);
		int index = (int)battle.GetType().BaseType.GetField("m_currentPhaseIndex", Inner).GetValue(battle);
		return phases[index].GetType().Name;
	}

	static void Click(GameObject button)
	{
		button.SendMessage("OnClick");
	}

	static List<Transform> Banners(Component panel)
	{
		return panel.transform.Find("Scroll_banners/Grid_banners").Cast<Transform>().Where(b => b.gameObject.activeSelf).ToList();
	}

	/// <summary>
	/// From the home, as a player goes to battle: the lobby's quest button, free play, the first
	/// area, the named stage's banner and its detail's start; a first play's story is skipped once
	/// its first line shows. Returns the stage once the loading screen has handed it to the scheduler.
	/// </summary>
	internal static StageTaskBase StartStage(string name)
	{
		Tap(UnityEngine.Object.FindObjectOfType<LobbyScreenComponent>().transform.Find("Grp_quest/Btn_quest"));
		Tap(QuestScreenTests.Wait<QuestPlayStyleSelectConponent>(t => true).transform.Find("Btn_freePlay"));
		Engine.RunFrames(10);
		Tap(Banners(QuestScreenTests.Wait<QuestAreaSelectComponent>(a => Banners(a).Count > 0))[0]);
		Engine.RunFrames(10);
		Tap(Banners(QuestScreenTests.Wait<QuestStageSelectComponent>(s => Banners(s).Count > 0)).First(b => Text(b, "Lbl_title") == name));
		Engine.RunFrames(10);
		Tap(QuestScreenTests.Wait<QuestStageDetailComponent>(d => true).transform.Find("Grp_freePlayButtons/Btn_start"));
		Func<ScenarioMessageComponent> story = () => UnityEngine.Object.FindObjectOfType<ScenarioMessageComponent>();
		Assert.True(TestGame.Wait(() => G.g_stageTask != null || (story() != null && Text(story(), "Lbl_message").Length > 0)));
		if (G.g_stageTask == null) Tap(UnityEngine.Object.FindObjectOfType<ScenarioComponent>().transform.Find("Grp_message/Btn_skip"));
		Assert.True(TestGame.Wait(() => G.g_stageTask != null && G.taskScheduler.IsTask(TaskType.StageTask)));
		return G.g_stageTask;
	}

	/// <summary>The battle footer's auto button.</summary>
	internal static void PushAuto()
	{
		Click(GameObject.Find("Pre_Pnl_BattleFooter(Clone)").transform.Find("button0").gameObject);
	}

	[Fact]
	public void ANormalBattleRunsOnItsScreens()
	{
		var errors = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text + "\n" + stack); };
		Application.logMessageReceived += log;
		try
		{
			SignInToHome();
			ushort stamina = G.UserInfo.stamina;
			var stage = (ZakoTask)StartStage("はじまりの森");
			// battle/start paid the stage's stamina, and each character came holding its weapon.
			LANRIVEX.Api.BattleStartInfo startInfo = stage.m_args.m_battleStartInfo;
			Assert.True(startInfo.UserBattleInfo.Stamina < stamina);
			Assert.Equal(startInfo.UserBattleInfo.Stamina, G.UserInfo.stamina);
			Assert.All(startInfo.UserBattleInfo.CharacterBattleInfos, c => Assert.NotEqual(0ul, new CharacterRecord(c).Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1)));

			// The stage loads its panels, the party runs to the first wave and the command input opens.
			Assert.True(Wait(() => errors.Count > 0 || Phase(stage) == "PlayerCommandInput", 30), Phase(stage) + " " + stage.m_stageState + " " + stage.m_directionState);
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
			Assert.Equal(1, stage.m_CurrentTurnInfo.m_CurrentTurn);
			PlayerController party = stage.GetMyPlayerController();
			GameObject panel = UnityEngine.Object.FindObjectOfType<PnlCommandInputComponent>().gameObject;
			GameObject decide = panel.transform.Find("list1/button0").gameObject;

			// Deciding before any card is chosen is refused: the turn waits for a command.
			Click(decide);
			Assert.Equal(eSKILLBUTTONSTATE.NONE, stage.m_CurrentTurnInfo.m_SkillButtonState);

			// The first character's left card, then the decision.
			List<UnitModel> wave = stage.m_enemyGroupList.ToList();
			Dictionary<UnitModel, uint> hpBefore = wave.Concat(party.characters.Values).ToDictionary(u => u, u => u.Param.Hp);
			byte caster = party.characters.Keys.First();
			ushort chosen = party.getSkill(caster, Damage.eSKILL_POSITION.LEFT).m_skillid;
			SkillButtonComponent card = UnityEngine.Object.FindObjectsOfType<SkillButtonComponent>().First(b => b.LocalNpcID == caster && b.Position == Damage.eSKILL_POSITION.LEFT);
			Click(card.transform.Find("button0").gameObject);
			Assert.Equal(eSKILLBUTTONSTATE.RESERVED, stage.m_CurrentTurnInfo.m_SkillButtonState);
			Click(decide);
			Assert.Equal(eSKILLBUTTONSTATE.DECIDED, stage.m_CurrentTurnInfo.m_SkillButtonState);

			// The turn's end computes every attack; the players' attacks play, then the enemies'.
			Assert.True(Wait(() => errors.Count > 0 || Phase(stage) == "PlayerAttack"));
			List<Command> enemyAttacks = stage.m_DamageInfo.m_zakoCommands.SelectMany(q => q).ToList();
			Assert.True(Wait(() => errors.Count > 0 || stage.m_CurrentTurnInfo.m_CurrentTurn == 2, 30), Phase(stage) + " " + stage.m_stageState + " " + stage.m_directionState);
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
			// Each enemy the party's hits (random within the skill's range) left standing attacked.
			Assert.Equal(wave.Count(e => e.Param.Hp > 0), enemyAttacks.Count);

			// The chosen card and the others' normal attacks hit the wave and the wave hit back:
			// each unit lost the hp that Damage computed from the skill table.
			List<Command> attacks = stage.m_DamageInfo.m_commands.Values.SelectMany(c => c).Where(c => party.characters.ContainsKey(c.m_casterid)).ToList();
			Assert.Equal(party.characters.Count, attacks.Count);
			foreach (Command attack in attacks)
			{
				Assert.Equal(attack.m_casterid == caster ? chosen : party.characters[attack.m_casterid].GetNormalAttackSkillId(), attack.m_skillid);
			}
			List<CommandSkillInfo> hits = attacks.Concat(enemyAttacks).SelectMany(a => a.m_skill[0].m_skillinfos).ToList();
			Assert.Contains(hits, h => wave.Any(e => e.LocalNpcID == h.m_targetid));
			if (enemyAttacks.Count > 0) Assert.Contains(hits, h => party.characters.ContainsKey(h.m_targetid));
			foreach (var target in hits.GroupBy(h => h.m_targetid))
			{
				UnitModel unit = hpBefore.Keys.First(u => u.LocalNpcID == target.Key);
				long dealt = target.Sum(h => (long)h.m_skilldamageinfos[0].m_damage);
				Assert.True(dealt > 0);
				Assert.Equal(Math.Max(0, hpBefore[unit] - dealt), unit.Param.Hp);
			}

			// Auto plays the waves out: battle/result answers the win, and the result screen shows
			// the clear logo and the gold and exp it pays.
			PushAuto();
			Assert.True(stage.m_isAuto);
			Assert.True(Wait(() => errors.Count > 0 || stage.m_stageState == eSTAGESTATE.WAITING_FOR_RELEASE, 120), Phase(stage) + " " + stage.m_stageState + " " + stage.m_directionState + " turn " + stage.m_CurrentTurnInfo.m_CurrentTurn);
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
			Assert.Equal(eSTAGERESULT.WIN, stage.m_stageResult);
			Assert.True(stage.m_result.m_win && stage.m_result.m_gold > 0);
			Art_GameObjectList result = UnityEngine.Object.FindObjectOfType<BattleResultStageClearComponent>().CurrentGameObjectList;
			Assert.True(result.FindByName("node0").activeSelf);
			Assert.False(result.FindByName("node1").activeSelf);
			Assert.True(Wait(() => result.FindByName("label0").GetComponent<UILabel>().text == stage.m_result.m_gold.ToString("#,0")));
			// The result's panels end (the drops' boxes on their OK) and the stage asks for the quest screen.
			ArenaUnreadTests.TapRewardOk();
			Assert.True(Wait(() => errors.Count > 0 || stage.m_stageState == eSTAGESTATE.NONE));
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
		}
		finally
		{
			Application.logMessageReceived -= log;
			Time.timeScale = 1f;
		}
	}

	[Fact]
	public void ACharactersWeaponsLoadOncePerModel()
	{
		SignInToHome();
		// A sword, a second sword of the same model (id/100) and a staff: the body holds each model once.
		var loaded = new List<uint>();
		bool done = false;
		GameMainObject.GetInstance().StartCoroutine(Then(ViewLoadUtils.EquipMultipleWeapon(new GameObject("body"), new uint[] { 20480, 20481, 2101248 }, (model, l, r) => loaded.Add(model)), () => done = true));
		Assert.True(Wait(() => done));
		Assert.Equal(new uint[] { 204, 21012 }, loaded);
	}
}
