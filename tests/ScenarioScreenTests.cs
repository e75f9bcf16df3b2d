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
	public void Dispose()
	{
		Engine.Reset();
	}

	[Fact]
	public void TheTalkScreenShowsEachLineOnTapsAndTheTaskEnds()
	{
		SignInWithCommonData();
		// The title panel adds the load task; the end-of-service title has none, so the test does.
		if (!G.taskScheduler.IsTask(TaskType.LoadTask)) G.taskScheduler.AddTask(new LoadTask(), 50);
		var errors = new List<string>();
		Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text + stack); };
		Application.logMessageReceived += onLog;
		bool ended = false;
		try
		{
			G.dataloadManager.StartCoroutine(Then(ScenarioTask.DirectPlayScenario(ScenarioTask.eSCENARIO_TYPE.STAGE_WIN, 1), () => ended = true));
			Assert.True(Wait(() => Object.FindObjectOfType<ScenarioMessageComponent>() != null, 10), string.Join("\n", errors));
			Transform message = Object.FindObjectOfType<ScenarioMessageComponent>().transform;
			UILabel name = message.Find("Lbl_name").GetComponent<UILabel>(), line = message.Find("Lbl_message").GetComponent<UILabel>();
			GameObject screen = Object.FindObjectOfType<ScenarioComponent>().transform.Find("Btn_screen").gameObject;

			// The first line types out; a tap while it types shows it whole, the next tap moves on.
			Assert.True(Wait(() => line.text.Length > 0, 10), string.Join("\n", errors));
			Assert.StartsWith(line.text, "ようこそ、はじまりの森へ。");
			screen.SendMessage("OnClick");
			Engine.RunFrames(3);
			Assert.Equal("ようこそ、はじまりの森へ。", line.text);
			Assert.Equal("案内人", name.text);
			Assert.False(ended);
			screen.SendMessage("OnClick");

			Assert.True(Wait(() => line.text == "この先に魔物がいるよ。\n気をつけてね。", 10), line.text + string.Join("\n", errors));
			Engine.RunFrames(3);
			Assert.False(ended);
			screen.SendMessage("OnClick");
			Assert.True(Wait(() => ended, 10), string.Join("\n", errors));
		}
		finally
		{
			Application.logMessageReceived -= onLog;
		}
		Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
	}
}
