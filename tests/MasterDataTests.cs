// Jobs 3, 4, 5, 16 and 21 behind the expiry check: the shared master data loading from the shipped
// files, the home header and a system dialog, the quest lobby's areas and stages from the
// game-server stand-in with a stage detail, the mission list and a reward, and a scenario playing
// its lines. Each starts the program as the scene does (the end-of-service title), then loads the
// shared data as StartupBundleTask does and adds the tasks the way the title's sign-in adds them.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public class MasterDataTests
{
	static readonly GameServer s_server = TestServer.Instance;

	static GameMainObject StartWithCommonData()
	{
		Engine.Reset();
		var main = new GameObject("GameMainObject").AddComponent<GameMainObject>();
		Engine.RunFrames(3);
		int steps = 0;
		main.StartCoroutine(main.LoadCommon(() => steps++));
		Assert.True(Engine.RunUntil(() => steps == main.LoadCommonActionCoun, 100));
		return main;
	}

	static List<string> ErrorsWhile(System.Action action)
	{
		var errors = new List<string>();
		Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
		Application.logMessageReceived += onLog;
		try { action(); }
		finally { Application.logMessageReceived -= onLog; }
		return errors;
	}

	[Fact]
	public void LoadCommonReadsTheShippedMasterData()
	{
		StartWithCommonData();

		Assert.Equal("はじまりの森", AreaData.Get(1).name);
		Assert.Equal(1, StageData.Get(1001).area_id);
		Assert.True(StageData.Get(1002).IsBossStage);
		Assert.Equal(Mission.eTYPE.DAILY, G.missionDataHolder[2].mission_type);
		Assert.Equal(1001, G.missionDataHolder[1].clear_stage_id);
		Assert.Equal(2, G.scenarioDataHolder[1].Count);
		Assert.Equal("この先に魔物がいるよ。\n気をつけてね。", G.scenarioDataHolder[1][1].message);
		Assert.Equal(1, ScenarioTiming.GetScenarioIdForStageStart(1001, true));
		Assert.Equal(200u, G.itemExpDataHolder.GetListByKey("1")[1].NextExp);
		Assert.Null(G.itemExpDataHolder.GetListByKey("9"));
		Assert.Single(ItemDrop.ChoicePickupItem(ItemDrop.GetStageClearDropItems(1)));
		Assert.Empty(ItemDrop.GetStageRegionDropItems(9));
		Assert.True(1u.IsStackedItem());
	}

	[Fact]
	public void AMissingTableIsReportedAndLoadsNothing()
	{
		StartWithCommonData();
		var holder = new ParamHolder<ushort>();

		List<string> errors = ErrorsWhile(() => holder.LoadFromCSV("no_such_table"));

		Assert.Contains("Text loading failure: Data/Tables/no_such_table", errors);
		Assert.False(holder.isReady);
		Assert.Equal(0, holder.RecordCount());
	}
}
