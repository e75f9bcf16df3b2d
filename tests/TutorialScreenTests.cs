// Job 5, the tutorial's quest steps on their screens. A new player's lobby (past the battle tutorial,
// the quest tutorial flags not visited) opens the tutorial quest task, whose quest-to-character step
// shows its messages, waits for taps and the clip's button, then marks its flag visited and opens the
// character menu. Once the character steps are visited, the lobby plays the first-win story and the
// quest-to-training step leads through the quest screens to the tutorial's training stage.
using System.Collections.Generic;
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
	/// A player whose device holds the given tutorial flags goes to the lobby as the footer's quest
	/// button does; the device's own flags are put back after the test.
	/// </summary>
	void OpenLobby(params G.eTUTORIALFLAG[] visited)
	{
		m_savedFlags = LANRIVEX.Utils.TerminalStorageParamator.Load("tutorial", 0);
		SignInWithCommonData();
		// Past the battle tutorial, as a player who reaches the lobby is.
		LANRIVEX.Utils.TerminalStorageParamator.Save("tutorial", 0);
		G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.BATTLE);
		foreach (G.eTUTORIALFLAG flag in visited) G.TutorialFlagControl.SetVisited(flag);
		TaskBase title = G.taskScheduler.GetTask(TaskType.TitleTask);
		G.taskScheduler.AddTask(new LoadTask(), 50);
		G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
		HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(title));
		Application.logMessageReceived += OnLog;
		Engine.RunFrames(2);
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToQuest, null);
	}

	[Fact]
	public void ANewPlayersLobbyShowsTheQuestToCharacterStepAndItsClipOpensTheCharacterMenu()
	{
		OpenLobby();
		TutorialMessageComponent message = null;
		Assert.True(Wait(() => (message = Object.FindObjectOfType<TutorialMessageComponent>()) != null), string.Join("\n", m_exceptions));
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
		Assert.True(Wait(() => (clip = Object.FindObjectOfType<TutorialClipComponent>()) != null), string.Join("\n", m_exceptions));
		Assert.True(Wait(() => box.Find("Lbl_text").GetComponent<UILabel>().text == "キャラクターボタンをタップするのだ"), string.Join("\n", m_exceptions));
		Assert.False(box.Find("Spr_triangle").gameObject.activeSelf);
		Assert.False(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER));

		// The clip's button closes the step: the flag is visited, the panels go and the character menu opens.
		clip.transform.Find("Btn_clip").gameObject.SendMessage("OnClick");
		Assert.True(Wait(() => G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER)), string.Join("\n", m_exceptions));
		Assert.False(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP));
		Assert.True(Wait(() => G.taskScheduler.GetTask(TaskType.CharacterMenuTask) is TutorialCharacterMenuTask), string.Join("\n", m_exceptions));
		Engine.RunFrames(10);
		Assert.True(message == null);
		Assert.True(m_exceptions.Count == 0, string.Join("\n----\n", m_exceptions));
	}

	[Fact]
	public void AfterTheAutoEquipStepTheLobbyLeadsThroughTheQuestScreensToTheTrainingStage()
	{
		OpenLobby(G.eTUTORIALFLAG.QUEST_TO_CHARACTER, G.eTUTORIALFLAG.AUTO_EQUIP);
		// The first win's story plays first; its skip button ends it.
		Assert.True(Wait(() => Object.FindObjectOfType<ScenarioMessageComponent>()?.transform.Find("Lbl_message").GetComponent<UILabel>().text.Length > 0, 10), string.Join("\n", m_exceptions));
		Object.FindObjectOfType<ScenarioComponent>().transform.Find("Grp_message/Btn_skip").gameObject.SendMessage("OnClick");
		TutorialMessageComponent message = null;
		Assert.True(Wait(() => (message = Object.FindObjectOfType<TutorialMessageComponent>()) != null), string.Join("\n", m_exceptions));
		UILabel text = message.transform.Find("Grp_bottom/Grp_message/Lbl_text").GetComponent<UILabel>();
		Assert.Equal("つぎはクエストに出てキャラクターを鍛えるのだ", text.text);
		// The lobby chat joins its channel as the stages do; the lobby then reads the characters' equipment.
		G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_ChatConnect, null);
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
			Assert.True(Wait(() => (clip = Object.FindObjectOfType<TutorialClipComponent>()) != null && clip != before && text.text == steps[i]), steps[i] + ": " + text.text + string.Join("\n", m_exceptions));
			Assert.False(G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_TRAINING));
			Engine.RunFrames(30);
			clip.transform.Find("Btn_clip").gameObject.SendMessage("OnClick");
			if (i < screens.Length) Assert.True(Wait(() => Object.FindObjectOfType(screens[i]) != null), screens[i].Name + string.Join("\n", m_exceptions));
		}
		// The stage detail shows the tutorial's training stage.
		Assert.Equal("はじめての修行", Object.FindObjectOfType<QuestStageDetailComponent>().transform.Find("Grp_stageBanner/Lbl_title").GetComponent<UILabel>().text);

		// The last clip fades the step out: the flag is visited as the quest task starts the stage.
		// (Its battle start, battle/start_training, has no answer in the server stand-in yet.)
		Assert.True(Wait(() => G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_TRAINING)), string.Join("\n", m_exceptions));
		Assert.True(m_exceptions.Count == 0, string.Join("\n----\n", m_exceptions));
	}
}
