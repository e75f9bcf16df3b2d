// The tutorial battles on their screens: a new account's first tap on the title (a fresh
// device) leads by itself to the tutorial battle (stage 1), whose guided phases play the story, show
// their messages and point at the target and the cards through its three turns, then to the boss's
// stage, its guided turns and finishing combo, the battle's result and the tutorial's flag, and through
// the character creation to the home, where the tutorial's quest steps (TutorialScreenTests) lead to the
// training and back to the home, whose footer's gacha then opens in the same session.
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

public class TutorialBattleTests
{
	static void Click(Component panel, string button)
	{
		panel.transform.Find(button).gameObject.SendMessage("OnClick");
	}

	/// <summary>Waits for the guide's message (and its tweens) before the next tap.</summary>
	static void Guide(List<string> errors, UILabel text, string expected)
	{
		if (text != null) Assert.True(Wait(() => errors.Count > 0 || text.text == expected), text.text + " " + string.Join("\n", errors.Take(2)));
		Engine.RunFrames(30);
		Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
	}

	/// <summary>
	/// Taps where each guided step points until done holds (for up to 90 s): a message with its
	/// triangle waits for a tap anywhere, else the clip's button, else the story's screen, else
	/// anywhere. Returns the guide's messages in the order shown; phases gets the phases passed.
	/// </summary>
	static List<string> TapThrough(List<string> errors, System.Func<bool> done, List<string> phases)
	{
		var shown = new List<string>();
		System.DateTime until = System.DateTime.UtcNow.AddSeconds(90);
		while (errors.Count == 0 && !done() && System.DateTime.UtcNow < until)
		{
			string phase = G.g_stageTask == null ? null : Phase(G.g_stageTask);
			if (phases.LastOrDefault() != phase) phases.Add(phase);
			TutorialMessageComponent guide = Object.FindObjectOfType<TutorialMessageComponent>();
			UILabel said = guide == null ? null : guide.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.name == "Lbl_text" && l.gameObject.activeInHierarchy);
			if (said != null && said.text.Length > 0 && shown.LastOrDefault() != said.text) shown.Add(said.text);
			Transform triangle = said == null ? null : said.transform.parent.Find("Spr_triangle");
			Component target = triangle != null && triangle.gameObject.activeSelf ? null : (Component)Object.FindObjectOfType<TutorialClipComponent>() ?? Object.FindObjectOfType<ScenarioComponent>();
			target = target ?? Object.FindObjectOfType<TutorialTapAllComponent>();
			if (target != null) Click(target, target is TutorialClipComponent ? "Btn_clip" : target is ScenarioComponent ? "Btn_screen" : "Btn_tapAll");
			Wait(() => done(), 1);
		}
		return shown;
	}

	[Fact]
	public void ANewAccountIsGuidedFromTheTitleThroughTheTutorialToTheHomesGacha()
	{
		int saved = LANRIVEX.Utils.TerminalStorageParamator.Load("tutorial", 0);
		var errors = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text + "\n" + stack); };
		TutorialZakoTask stage = null;
		try
		{
			// A fresh device (no saved user, no tutorial flags): the title's tap signs up a new
			// account, and the program goes on by itself to the tutorial battle (stage 1).
			TitleTask title = StartTitle();
			C.ClearUserInformation();
			LANRIVEX.Utils.TerminalStorageParamator.Save("tutorial", 0);
			Application.logMessageReceived += log;
			Login(title);
			Assert.True(Wait(() => errors.Count > 0 || G.g_stageTask is TutorialZakoTask && G.taskScheduler.IsTask(TaskType.StageTask), 30), string.Join("\n", errors.Take(2)));
			stage = (TutorialZakoTask)G.g_stageTask;

			// The story plays first: two scenarios, each ended by taps on its screen.
			Assert.True(Wait(() => errors.Count > 0 || Phase(stage) == "Tutorial_2_01", 30), Phase(stage) + " " + stage.m_stageState + " " + string.Join("\n", errors.Take(2)));
			ScenarioMessageComponent line = null;
			Assert.True(Wait(() => errors.Count > 0 || (line = Object.FindObjectOfType<ScenarioMessageComponent>()) != null && line.transform.Find("Lbl_message").GetComponent<UILabel>().text.Length > 0), string.Join("\n", errors.Take(2)));
			Assert.StartsWith(line.transform.Find("Lbl_message").GetComponent<UILabel>().text, "戦いの案内 1");
			for (int i = 0; i < 20 && errors.Count == 0 && (Phase(stage) == "Tutorial_2_01" || Phase(stage) == "Tutorial_2_02"); i++)
			{
				ScenarioComponent scene = Object.FindObjectOfType<ScenarioComponent>();
				if (scene != null) Click(scene, "Btn_screen");
				Engine.RunFrames(10);
			}

			// The enemies come, the tutorial's start panel plays, and the first message asks for a target.
			TutorialMessageComponent message = null;
			Assert.True(Wait(() => errors.Count > 0 || (message = Object.FindObjectOfType<TutorialMessageComponent>()) != null, 30), Phase(stage) + " " + string.Join("\n", errors.Take(2)));
			Assert.Equal("Tutorial_2_03_4", Phase(stage));
			UILabel text = message.transform.Find("Grp_top/Grp_message/Lbl_text").GetComponent<UILabel>();
			Assert.Equal("まずは攻撃する敵を選ぶのだ", text.text);
			Assert.True(Wait(() => errors.Count > 0 || Object.FindObjectOfType<TutorialTapAllComponent>() != null));
			Component tapAll = Object.FindObjectOfType<TutorialTapAllComponent>();
			Engine.RunFrames(30);

			// A tap anywhere dims the screen; the clip points at the enemy, and its button picks it,
			// then decides it.
			Click(tapAll, "Btn_tapAll");
			Guide(errors, text, "敵をタップするのだ");
			Assert.Equal(eTARGETBUTTONSTATE.NONE, stage.m_CurrentTurnInfo.m_TargetButtonState);
			Click(Object.FindObjectOfType<TutorialClipComponent>(), "Btn_clip");
			Assert.Equal(eTARGETBUTTONSTATE.RESERVED, stage.m_CurrentTurnInfo.m_TargetButtonState);
			Assert.Equal(12, stage.GetMyPlayerController().m_target);
			Guide(errors, text, "もう一度タップして決定するのだ");
			Click(Object.FindObjectOfType<TutorialClipComponent>(), "Btn_clip");
			Assert.Equal(eTARGETBUTTONSTATE.DECIDED, stage.m_CurrentTurnInfo.m_TargetButtonState);

			// The card step: taps lead through the cards and the cost to the right card's clip.
			Assert.True(Wait(() => errors.Count > 0 || Phase(stage) == "Tutorial_2_04"), Phase(stage) + " " + string.Join("\n", errors.Take(2)));
			Guide(errors, null, null);
			message = Object.FindObjectOfType<TutorialMessageComponent>();
			text = message.transform.Find("Grp_top/Grp_message/Lbl_text").GetComponent<UILabel>();
			Assert.Equal("つぎは使うスキルを選ぶのだ", text.text);
			tapAll = Object.FindObjectOfType<TutorialTapAllComponent>();
			Click(tapAll, "Btn_tapAll");
			Guide(errors, text, "これがスキルカードなのだ");
			Click(tapAll, "Btn_tapAll");
			Guide(errors, text, "カードごとにコストがかかるのだ");
			Click(tapAll, "Btn_tapAll");
			Guide(errors, text, "右のカードをタップするのだ");
			// The card is taken only through the clip: a tap elsewhere leaves the command open.
			Click(tapAll, "Btn_tapAll");
			Assert.Equal(eSKILLBUTTONSTATE.NONE, stage.m_CurrentTurnInfo.m_SkillButtonState);
			Click(Object.FindObjectOfType<TutorialClipComponent>(), "Btn_clip");
			Assert.Equal(eSKILLBUTTONSTATE.RESERVED, stage.m_CurrentTurnInfo.m_SkillButtonState);
			Guide(errors, text, "使うカードが決まったのだ");
			Click(tapAll, "Btn_tapAll");
			Guide(errors, text, "決定ボタンをタップするのだ");
			Click(Object.FindObjectOfType<TutorialClipComponent>(), "Btn_clip");
			Assert.Equal(eSKILLBUTTONSTATE.DECIDED, stage.m_CurrentTurnInfo.m_SkillButtonState);
			UnitModel enemy = stage.m_units[12];
			uint hp = enemy.Param.Hp;

			// The turn resolves: the knight's right card hits the chosen enemy, the closing message
			// waits for a tap, and the second turn begins.
			Assert.True(Wait(() => errors.Count > 0 || Phase(stage) == "Tutorial_2_05", 30), Phase(stage) + " " + string.Join("\n", errors.Take(2)));
			Guide(errors, null, null);
			text = Object.FindObjectOfType<TutorialMessageComponent>().transform.Find("Grp_top/Grp_message/Lbl_text").GetComponent<UILabel>();
			Assert.Equal("敵を倒すまで続けるのだ", text.text);
			Assert.Equal(1, stage.m_CurrentTurnInfo.m_CurrentTurn);
			Assert.True(enemy.Param.Hp < hp, enemy.Param.Hp + " of " + hp);
			Click(Object.FindObjectOfType<TutorialTapAllComponent>(), "Btn_tapAll");
			Assert.True(Wait(() => errors.Count > 0 || stage.m_CurrentTurnInfo.m_CurrentTurn == 2, 30), Phase(stage) + " " + string.Join("\n", errors.Take(2)));
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));

			// The later guided turns, to the battle's end: the stage changes to the boss's.
			var phases = new List<string>();
			List<string> shown = TapThrough(errors, () => G.g_stageTask != stage, phases);
			Assert.True(errors.Count == 0, string.Join(",", phases) + "\n" + string.Join("\n", errors.Take(2)));
			Assert.Equal(new[] { "ターンが変わると新しいカードが配られるのだ", "コストはターンごとに回復するのだ", "回復スキルのカードをタップするのだ", "決定ボタンをタップするのだ",
				"回復スキルで仲間のHPが回復したのだ", "仲間と力を合わせて敵を倒すのだ", "反撃のチャンスなのだ！カードをタップするのだ", "決定ボタンをタップするのだ", "敵を倒したのだ！先へ進むのだ" }, shown);
			Assert.True(Wait(() => G.g_stageTask is TutorialBossTask, 30), string.Join("\n", errors.Take(2)));
			// The boss's stage: its guided turns, the team's finishing combo and the battle's result,
			// then the tutorial's flag and the character creation.
			var bossPhases = new List<string>();
			int results = TestServer.Instance.Answered("battle/result");
			shown = TapThrough(errors, () => G.taskScheduler.IsTask(TaskType.CharacterCreateTask), bossPhases);
			Assert.True(errors.Count == 0, string.Join(",", bossPhases) + "\n" + string.Join("\n", errors.Take(2)));
			Assert.Equal(new[] { "ボスの部位をタップしてねらうのだ", "スキルカードをタップするのだ", "ボスに攻撃が当たったのだ", "ボスは強いから仲間と力を合わせるのだ",
				"ボスの様子が変わったのだ", "ボスをこかすチャンスなのだ", "こかすスキルのカードをタップするのだ", "決定ボタンをタップするのだ", "ボスがたおれて動けなくなったのだ",
				"チームのカードをタップするのだ", "決定ボタンをタップするのだ", "みんなの力でボスを倒したのだ！" }, shown);
			Assert.True(G.taskScheduler.IsTask(TaskType.CharacterCreateTask), string.Join(",", bossPhases));
			Assert.True(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.BATTLE));
			Assert.Equal(results + 1, TestServer.Instance.Answered("battle/result"));

			// The character creation leads to the home, where the tutorial's quest step begins.
			TutorialMessageComponent first = null;
			Assert.True(Wait(() => errors.Count > 0 || G.taskScheduler.GetTask(TaskType.QuestTask) is TutorialQuestTask && (first = Object.FindObjectOfType<TutorialMessageComponent>()) != null, 30), string.Join("\n", errors.Take(2)));
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
			Assert.True(Wait(() => first.transform.Find("Grp_bottom/Grp_message/Lbl_text").GetComponent<UILabel>().text == "ここからクエストに出発できるのだ"));

			// The quest steps and the training, then the footer's gacha: the top opens on the startup bundles the tutorial's load read.
			TutorialScreenTests.QuestToCharacterAndAutoEquipSteps(errors);
			TutorialScreenTests.QuestToTrainingStep(errors);
			GameObject.Find("Grp_footer").transform.Find("Btn_gacha").SendMessage("OnClick");
			Assert.True(Wait(() => errors.Count > 0 || GameObject.Find("Grp_banner") != null && GameObject.Find("Grp_banner").activeInHierarchy, 30), string.Join("\n", errors.Take(2)));
			Assert.True(errors.Count == 0, string.Join("\n", errors.Take(2)));
		}
		finally
		{
			Application.logMessageReceived -= log;
			Time.timeScale = 1f;
			if (stage != null) G.taskScheduler.ReleaseTask(stage);
			Engine.RunFrame();
			LANRIVEX.Utils.TerminalStorageParamator.Save("tutorial", saved);
		}
	}
}
