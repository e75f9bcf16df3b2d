// The tutorial's quest steps on their screens, which a new account's run (TutorialBattleTests) follows
// after the tutorial battles: the tutorial quest task's quest-to-character step
// shows its messages, waits for taps and the clip's button, then marks its flag visited and opens the
// character menu, whose auto-equip step opens the recommend-equip dialog, has the recommended equipment
// put on through the server and marks its flag visited on the way back to the quests. Once the
// character steps are visited, the lobby plays the first-win story and the quest-to-training step
// leads through the quest screens to the tutorial's training stage, whose raid runs to the win, the
// training's guide and the result, back to the lobby.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class TutorialScreenTests : System.IDisposable
{
	readonly List<string> m_exceptions = new List<string>();
	int? m_savedFlags;

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
		// The device's tutorial flags persist across tests: put back what they were.
		if (m_savedFlags.HasValue) LANRIVEX.Utils.TerminalStorageParamator.Save("tutorial", m_savedFlags.Value);
	}

	void OnLog(string text, string stack, LogType type)
	{
		if (type == LogType.Exception) m_exceptions.Add(text + stack);
	}

	/// <summary>
	/// A player whose device holds every tutorial flag signs in to the home; the device's own flags are
	/// put back after the test.
	/// </summary>
	void SignInPastTheTutorial()
	{
		m_savedFlags = LANRIVEX.Utils.TerminalStorageParamator.Load("tutorial", 0);
		Application.logMessageReceived += OnLog;
		SignInToHome("Player");
	}

	/// <summary>The home's quest-to-character step, then the character menu's auto-equip step, back to the quests.</summary>
	public static void QuestToCharacterAndAutoEquipSteps(List<string> errors)
	{
		TutorialMessageComponent message = null;
		Assert.True(Wait(() => (message = Object.FindObjectOfType<TutorialMessageComponent>()) != null), string.Join("\n", errors));
		Assert.IsType<TutorialQuestTask>(G.taskScheduler.GetTask(TaskType.QuestTask));

		// The first message, at the bottom anchor with its triangle; a tap anywhere shows the second.
		Transform box = message.transform.Find("Grp_bottom/Grp_message");
		Assert.Equal("ここからクエストに出発できるのだ", box.Find("Lbl_text").GetComponent<UILabel>().text);
		Assert.True(box.Find("Spr_triangle").gameObject.activeSelf);
		Engine.RunFrames(30);
		GameObject tapAll = Object.FindObjectOfType<TutorialTapAllComponent>().transform.Find("Btn_tapAll").gameObject;
		tapAll.SendMessage("OnClick");
		Assert.Equal("でもその前に、キャラクターを強くしておくのだ", box.Find("Lbl_text").GetComponent<UILabel>().text);

		// The next tap fades the black in; then the clip opens and the third message, without triangle, waits on it.
		tapAll.SendMessage("OnClick");
		TutorialClipComponent clip = null;
		Assert.True(Wait(() => (clip = Object.FindObjectOfType<TutorialClipComponent>()) != null), string.Join("\n", errors));
		Assert.True(Wait(() => box.Find("Lbl_text").GetComponent<UILabel>().text == "キャラクターボタンをタップするのだ"), string.Join("\n", errors));
		Assert.False(box.Find("Spr_triangle").gameObject.activeSelf);
		Assert.False(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER));

		// The clip's button closes the step: the flag is visited, the panels go and the character menu opens.
		clip.transform.Find("Btn_clip").gameObject.SendMessage("OnClick");
		Assert.True(Wait(() => G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER)), string.Join("\n", errors));
		Assert.False(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP));
		Assert.True(Wait(() => G.taskScheduler.GetTask(TaskType.CharacterMenuTask) is TutorialCharacterMenuTask), string.Join("\n", errors));
		Engine.RunFrames(10);
		Assert.True(message == null);

		// The auto-equip step over the character menu: its first clip opens the recommend-equip dialog.
		Assert.True(Wait(() => Object.FindObjectOfType<CharacterMenuTaskComponent>() != null && (message = Object.FindObjectOfType<TutorialMessageComponent>()) != null), string.Join("\n", errors));
		UILabel text = message.transform.Find("Grp_top/Grp_message/Lbl_text").GetComponent<UILabel>();
		TutorialClipComponent[] clips = new TutorialClipComponent[4];
		int equips = TestServer.Instance.Answered("character/equip");
		GameObject dialog = null;
		string[] steps = { "おすすめ装備ボタンをタップするのだ", "OKボタンをタップするのだ", "戦闘力も上がっているのだ", "クエストボタンをタップしてクエストに戻るのだ" };
		for (int i = 0; i < 4; i++)
		{
			if (i == 2)
			{
				// The second clip, over the dialog's OK, has the equipment changed on the server; a tap changes the message.
				Assert.True(Wait(() => text.text == "いちばん強い装備をそろえたのだ"), text.text + string.Join("\n", errors));
				Assert.Equal(equips + 1, TestServer.Instance.Answered("character/equip"));
				Assert.True(Wait(() => !dialog.activeSelf));
				Engine.RunFrames(30);
				Object.FindObjectOfType<TutorialTapAllComponent>().transform.Find("Btn_tapAll").gameObject.SendMessage("OnClick");
			}
			Assert.True(Wait(() => (clips[i] = Object.FindObjectOfType<TutorialClipComponent>()) != null && (i == 0 || clips[i] != clips[i - 1]) && text.text == steps[i]), steps[i] + ": " + text.text + string.Join("\n", errors));
			Engine.RunFrames(30);
			Assert.False(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP));
			clips[i].transform.Find("Btn_clip").gameObject.SendMessage("OnClick");
			if (i == 0)
			{
				Assert.True(Wait(() => (dialog = GameObject.Find("Grp_modal")) != null && dialog.activeSelf));
				Assert.EndsWith("おすすめの装備に変更しますか？", dialog.transform.Find("Lbl_text").GetComponent<UILabel>().text);
			}
		}
		// The last clip marks the step visited and goes back to the quest screen.
		Assert.True(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP));
		Assert.True(Wait(() => G.taskScheduler.GetTask(TaskType.QuestTask) != null), string.Join("\n", errors));
		Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
	}

	[Fact]
	public void PastTheAutoEquipStepTheRecommendEquipDialogsOkPutsOnTheRecommendedEquipment()
	{
		// A player past the tutorial goes from the home to the character menu by the footer's button.
		SignInPastTheTutorial();
		GameObject.Find("Grp_footer").transform.Find("Btn_character").SendMessage("OnClick");
		CharacterMenuTaskComponent menu = null;
		Assert.True(Wait(() => (menu = Object.FindObjectOfType<CharacterMenuTaskComponent>()) != null), string.Join("\n", m_exceptions));
		Assert.IsType<CharacterMenuTask>(G.taskScheduler.GetTask(TaskType.CharacterMenuTask));
		UILabel power = menu.transform.Find("Lbl_totalPower").GetComponent<UILabel>();
		string before = power.text;
		int equips = TestServer.Instance.Answered("character/equip");

		// The menu's recommend button asks first; the dialog's OK has the server put the equipment on.
		menu.transform.Find("Btn_recommendEquip").gameObject.SendMessage("OnClick");
		GameObject dialog = null;
		Assert.True(Wait(() => (dialog = GameObject.Find("Grp_modal")) != null && dialog.activeSelf));
		dialog.transform.Find("Grp_buttons2/Btn_1").gameObject.SendMessage("OnClick");
		Assert.True(Wait(() => TestServer.Instance.Answered("character/equip") == equips + 1 && !dialog.activeSelf), string.Join("\n", m_exceptions));
		// The strongest items the class owns raise the party's total power.
		Assert.True(Wait(() => power.text != before), before);
		Assert.True(long.Parse(power.text) > long.Parse(before), before + " " + power.text);
		Assert.True(m_exceptions.Count == 0, string.Join("\n----\n", m_exceptions));
	}

	/// <summary>The lobby's first-win story and quest-to-training step, the training stage and back to the lobby.</summary>
	public static void QuestToTrainingStep(List<string> errors)
	{
		// The first win's story plays first; its skip button ends it.
		Assert.True(Wait(() => Object.FindObjectOfType<ScenarioMessageComponent>()?.transform.Find("Lbl_message").GetComponent<UILabel>().text.Length > 0, 10), string.Join("\n", errors));
		Object.FindObjectOfType<ScenarioComponent>().transform.Find("Grp_message/Btn_skip").gameObject.SendMessage("OnClick");
		TutorialMessageComponent message = null;
		Assert.True(Wait(() => (message = Object.FindObjectOfType<TutorialMessageComponent>()) != null), string.Join("\n", errors));
		UILabel text = message.transform.Find("Grp_bottom/Grp_message/Lbl_text").GetComponent<UILabel>();
		Assert.Equal("つぎはクエストに出てキャラクターを鍛えるのだ", text.text);
		// The lobby reads the characters' equipment.
		Assert.True(Wait(() => G.charactersEquipmentInfo != null));
		Engine.RunFrames(30);
		Object.FindObjectOfType<TutorialTapAllComponent>().transform.Find("Btn_tapAll").gameObject.SendMessage("OnClick");

		// Each clip points at the quest screen's next button; its tap has the quest task open that screen.
		string[] steps = { "クエストボタンをタップするのだ", "ひとりで遊ぶをタップするのだ", "エリアをタップするのだ", "ステージをタップするのだ", "出発ボタンをタップするのだ" };
		System.Type[] screens = { typeof(QuestPlayStyleSelectConponent), typeof(QuestAreaSelectComponent), typeof(QuestStageSelectComponent), typeof(QuestStageDetailComponent) };
		TutorialClipComponent clip = null;
		for (int i = 0; i < steps.Length; i++)
		{
			TutorialClipComponent before = clip;
			Assert.True(Wait(() => (clip = Object.FindObjectOfType<TutorialClipComponent>()) != null && clip != before && text.text == steps[i]), steps[i] + ": " + text.text + string.Join("\n", errors));
			Assert.False(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_TRAINING));
			Engine.RunFrames(30);
			clip.transform.Find("Btn_clip").gameObject.SendMessage("OnClick");
			if (i < screens.Length) Assert.True(Wait(() => Object.FindObjectOfType(screens[i]) != null), screens[i].Name + string.Join("\n", errors));
		}
		// The stage detail shows the tutorial's training stage.
		Assert.Equal("はじめての修行", Object.FindObjectOfType<QuestStageDetailComponent>().transform.Find("Grp_stageBanner/Lbl_title").GetComponent<UILabel>().text);

		// The last clip fades the step out: the flag is visited as the quest task starts the stage,
		// whose battle/start_training answers the training room: the boss stage takes the lobby's place.
		Assert.True(Wait(() => G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_TRAINING)), string.Join("\n", errors));
		Assert.True(Wait(() => G.g_stageTask is BossTask && G.g_stageTask.m_stageid == 65284, 30), G.g_stageTask + string.Join("\n", errors));
		// The training plays as a raid on its own: the tip of its command input (ot255_0_04), then the
		// first character's card each turn, until the boss falls.
		var boss = (BossTask)G.g_stageTask;
		UILabel tip = null;
		for (int turn = 1; !boss.m_IsPushGameEndReceive; turn++)
		{
			Assert.True(Wait(() => errors.Count > 0 || boss.m_IsPushGameEndReceive || (boss.m_CurrentTurnInfo.m_CurrentTurn == turn && boss.m_stageState == eSTAGESTATE.PLAYING && boss.m_CurrentTurnInfo.m_NowPhase == ePHASE.COMMAND_INPUT), 60), boss.m_stageState + " " + boss.m_CurrentTurnInfo.m_NowPhase + string.Join("\n", errors));
			if (boss.m_IsPushGameEndReceive) break;
			tip = tip ?? GameObject.Find("pre_Pnl_Tips(Clone)").transform.Find("Grp_bottom/Grp_tips/Lbl_text").GetComponent<UILabel>();
			Assert.Equal("カードをタップしてスキルを選ぶのだ", tip.text);
			// Its icon comes from the tips icon bundle the stage loads.
			Assert.NotNull(tip.transform.parent.Find("Tex_icon").GetComponent<UITexture>().mainTexture);
			byte caster = boss.GetMyPlayerController().characters.Keys.First();
			Object.FindObjectsOfType<SkillButtonComponent>().First(b => b.LocalNpcID == caster && b.Position == Damage.eSKILL_POSITION.LEFT).transform.Find("button0").gameObject.SendMessage("OnClick");
			Object.FindObjectOfType<PnlCommandInputComponent>().transform.Find("list1/button0").gameObject.SendMessage("OnClick");
		}

		// The win's next step is the training's guide (stagedata's victory_featureguide_id): paged to its
		// end and closed, the result follows, and its OK goes back to the lobby, the tutorial done.
		FeatureGuideComponent guide = null;
		Assert.True(Wait(() => errors.Count > 0 || (guide = Object.FindObjectOfType<FeatureGuideComponent>()) != null, 60), boss.m_stageState + " " + boss.m_directionState + string.Join("\n", errors));
		Assert.Equal(eSTAGERESULT.WIN, boss.m_stageResult);
		Assert.Equal(eSTAGESTATE.WAITING_FOR_FEATUREGUIDE, boss.m_stageState);
		UIButton next = guide.transform.Find("Btn_next").GetComponent<UIButton>(), close = guide.transform.Find("Btn_close").GetComponent<UIButton>();
		Assert.True(Wait(() => next.isEnabled || close.isEnabled));
		while (next.isEnabled) next.gameObject.SendMessage("OnClick");
		close.gameObject.SendMessage("OnClick");
		Assert.True(Wait(() => !G.taskScheduler.IsTask(TaskType.FeatureGuideTask) && boss.m_stageState != eSTAGESTATE.WAITING_FOR_FEATUREGUIDE), boss.m_stageState.ToString());
		ArenaUnreadTests.TapRewardOk();
		Assert.True(Wait(() => errors.Count > 0 || G.taskScheduler.GetTask(TaskType.QuestTask) != null, 60), boss.m_stageState + string.Join("\n", errors));
		Assert.IsType<QuestTask>(G.taskScheduler.GetTask(TaskType.QuestTask));
		Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
	}
}
