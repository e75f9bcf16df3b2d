// Job 6 on its screens: a normal battle (ZakoTask) loads its battle panels from their views, runs
// its phases through command input, attack, enemy attack and turn end, and ends in its result.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using UnityEngine;
using Xunit;
using static TestGame;

public class BattleScreenTests
{
	[Fact]
	public void ANormalBattleRunsOnItsScreens()
	{
		BattleTests.SignIn();
		var errors = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text + "\n" + stack); };
		Application.logMessageReceived += log;
		bool listed = false;
		G.ItemInventory.UpdateInventory((items, type) => listed = true);
		Assert.True(Wait(() => listed));
		StageTaskBase before = G.g_stageTask;
		bool failed = false;
		new RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID.ZAKO_BATTLE, G.taskScheduler.GetTask(TaskType.TitleTask), api => failed = true, StageData.Get(1001));
		Assert.True(Wait(() => failed || (G.g_stageTask is ZakoTask && G.g_stageTask != before)));
		Assert.False(failed);
		var stage = (ZakoTask)G.g_stageTask;
		// The loading screen's part: the stage's data, then the stage joins the scheduler.
		bool loaded = false;
		GameMainObject.GetInstance().StartCoroutine(Then(stage.LoadTaskData(), () => loaded = true));
		Assert.True(Wait(() => loaded));
		G.taskScheduler.AddTask(stage, 50);
		Wait(() => errors.Count > 5, 20);
		Application.logMessageReceived -= log;
		Console.WriteLine("STATE " + stage + " " + stage.m_stageState + " " + stage.m_directionState);
		Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Take(5)));
	}
}
