// The scenario on its screen: from the home, the first start of stage 1001 (its detail's start button) plays
// the stage's scenario through ScenarioTask; the talk screen (pre_Pnl_talkScene) types each line into
// its message label, and a tap on the screen first finishes the line, then asks for the next. When
// playback ends, the task is released behind the loading screen showing the stage's progress.
using System.Collections.Generic;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class ScenarioScreenTests : System.IDisposable
{
	readonly List<string> m_errors = new List<string>();
	UILabel m_name, m_line;

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
	}

	// Exceptions only: on the way the lobby logs the art it lacks (its navigator's talk data) as errors.
	void OnLog(string text, string stack, LogType type)
	{
		if (type == LogType.Exception) m_errors.Add(text + stack);
	}

	/// <summary>
	/// From the home, the first stage's detail and its start button: the stage's first start plays its
	/// scenario before the battle; returns the talk screen once its first line types.
	/// </summary>
	Transform PlayScenario()
	{
		QuestStageSelectComponent stages = QuestScreenTests.OpenStageList();
		Application.logMessageReceived += OnLog;
		QuestScreenTests.Tap(QuestScreenTests.Banners(stages)[2]);
		QuestStageDetailComponent detail = QuestScreenTests.Wait<QuestStageDetailComponent>(d => true);
		Engine.RunFrames(10);
		QuestScreenTests.Tap(detail.transform.Find("Grp_freePlayButtons/Btn_start"));
		Assert.True(Wait(() => Object.FindObjectOfType<ScenarioMessageComponent>() != null, 10), string.Join("\n", m_errors));
		Transform message = Object.FindObjectOfType<ScenarioMessageComponent>().transform;
		m_name = message.Find("Lbl_name").GetComponent<UILabel>();
		m_line = message.Find("Lbl_message").GetComponent<UILabel>();
		Assert.True(Wait(() => m_line.text.Length > 0, 10), string.Join("\n", m_errors));
		return Object.FindObjectOfType<ScenarioComponent>().transform;
	}

	static bool Released()
	{
		return !G.taskScheduler.IsTask(TaskType.ScenarioTask);
	}

	/// <summary>The loading screen QuestTask released the scenario behind showed stage 1001's progress.</summary>
	static void AssertStageProgressShown()
	{
		Assert.Equal("はじまりの森", Object.FindObjectOfType<StageProgressComponent>().transform.Find("Lbl_stageName").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TheTalkScreenShowsEachLineOnTapsAndTheTaskEnds()
	{
		GameObject screen = PlayScenario().Find("Btn_screen").gameObject;

		// The first line types out; a tap while it types shows it whole, the next tap moves on.
		Assert.StartsWith(m_line.text, "ようこそ、はじまりの森へ。");
		screen.SendMessage("OnClick");
		Engine.RunFrames(3);
		Assert.Equal("ようこそ、はじまりの森へ。", m_line.text);
		Assert.Equal("案内人", m_name.text);
		Assert.False(Released());
		screen.SendMessage("OnClick");

		// The second line plays its screen effect (effect_code 1, ScenarioEffect's table) before it types.
		Assert.True(Wait(() => m_line.text == "この先に魔物がいるよ。\n気をつけてね。", 10), m_line.text + string.Join("\n", m_errors));
		Engine.RunFrames(3);
		Assert.False(Released());
		screen.SendMessage("OnClick");
		Assert.True(Wait(Released, 10), string.Join("\n", m_errors));
		AssertStageProgressShown();
		Assert.True(m_errors.Count == 0, string.Join("\n----\n", m_errors));
	}

	[Fact]
	public void TheSkipButtonEndsTheScenarioAfterTheLineOnScreen()
	{
		Transform scene = PlayScenario();

		scene.Find("Grp_message/Btn_skip").gameObject.SendMessage("OnClick");
		Assert.True(Wait(Released, 10), string.Join("\n", m_errors));
		Assert.Equal("ようこそ、はじまりの森へ。", m_line.text);
		AssertStageProgressShown();
		Assert.True(m_errors.Count == 0, string.Join("\n----\n", m_errors));
	}
}
