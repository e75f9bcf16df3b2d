// Job 21 on its screen: after a stage's first win QuestTask plays the stage's scenario through
// ScenarioTask.DirectPlayScenario; the talk screen (pre_Pnl_talkScene) types each line into its
// message label, and a tap on the screen first finishes the line, then asks for the next.
using System.Collections.Generic;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class ScenarioScreenTests : System.IDisposable
{
	readonly List<string> m_errors = new List<string>();
	bool m_ended;
	UILabel m_name, m_line;

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
	}

	void OnLog(string text, string stack, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception) m_errors.Add(text + stack);
	}

	/// <summary>Plays scenario 1 as QuestTask does after a first win; returns the talk screen once its first line types.</summary>
	Transform PlayScenario()
	{
		SignInWithCommonData();
		// The title panel adds the load task; the end-of-service title has none, so the test does.
		if (!G.taskScheduler.IsTask(TaskType.LoadTask)) G.taskScheduler.AddTask(new LoadTask(), 50);
		Application.logMessageReceived += OnLog;
		G.dataloadManager.StartCoroutine(Then(ScenarioTask.DirectPlayScenario(ScenarioTask.eSCENARIO_TYPE.STAGE_WIN, 1), () => m_ended = true));
		Assert.True(Wait(() => Object.FindObjectOfType<ScenarioMessageComponent>() != null, 10), string.Join("\n", m_errors));
		Transform message = Object.FindObjectOfType<ScenarioMessageComponent>().transform;
		m_name = message.Find("Lbl_name").GetComponent<UILabel>();
		m_line = message.Find("Lbl_message").GetComponent<UILabel>();
		Assert.True(Wait(() => m_line.text.Length > 0, 10), string.Join("\n", m_errors));
		return Object.FindObjectOfType<ScenarioComponent>().transform;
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
		Assert.False(m_ended);
		screen.SendMessage("OnClick");

		Assert.True(Wait(() => m_line.text == "この先に魔物がいるよ。\n気をつけてね。", 10), m_line.text + string.Join("\n", m_errors));
		Engine.RunFrames(3);
		Assert.False(m_ended);
		screen.SendMessage("OnClick");
		Assert.True(Wait(() => m_ended, 10), string.Join("\n", m_errors));
		Assert.True(m_errors.Count == 0, string.Join("\n----\n", m_errors));
	}

	[Fact]
	public void TheSkipButtonEndsTheScenarioAfterTheLineOnScreen()
	{
		Transform scene = PlayScenario();

		scene.Find("Grp_message/Btn_skip").gameObject.SendMessage("OnClick");
		Assert.True(Wait(() => m_ended, 10), string.Join("\n", m_errors));
		Assert.Equal("ようこそ、はじまりの森へ。", m_line.text);
		Assert.True(m_errors.Count == 0, string.Join("\n----\n", m_errors));
	}
}
