// Loading data and the data behind the home and missions, behind the expiry check: the shared master data loading
// from the shipped files, the home header's data and the stages cleared missions release (the
// screens run in HomeScreenTests, QuestScreenTests, MissionScreenTests and ScenarioScreenTests). Each signs a
// saved account in to the home, whose login loads the shared data (StartupBundleTask) and asks area/info.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;

public class MasterDataTests : System.IDisposable
{
	/// <summary>Leaves no screen behind: a screen this stand-in cannot fill (its prefab is missing) may stop mid-request.</summary>
	public void Dispose()
	{
		Engine.Reset();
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
	public void TheSignInReadsTheShippedMasterDataAndAreaInfoFillsTheHomeHeaderData()
	{
		// Every shipped table loads (a missing one is reported so, as below).
		Assert.DoesNotContain(ErrorsWhile(() => TestGame.SignInToHome()), e => e.StartsWith("Text loading failure"));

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

		// area/info fills the home header's data and unlocks its menu: the level's row of
		// userbasedata gives the stamina cap and the exp to the next level; a new player starts with
		// its stamina full.
		Assert.Equal((ushort)1, G.UserInfo.level);
		Assert.Equal((ushort)20, G.UserInfo.maxStamina);
		Assert.Equal(G.UserInfo.maxStamina, G.UserInfo.stamina);
		Assert.Equal(100u, G.UserInfo.nextExp);
		Assert.True(G.RestrictionFeature.IsUnlockHeaderMenuFeature);
		Assert.False(LANRIVEX.Tables.Mission.IsCassNavigation());
	}

	[Fact]
	public void AMissingTableIsReportedAndLoadsNothing()
	{
		TestGame.SignInToHome();
		var holder = new ParamHolder<ushort>();

		List<string> errors = ErrorsWhile(() => holder.LoadFromCSV("no_such_table"));

		Assert.Contains("Text loading failure: Data/Tables/no_such_table", errors);
		Assert.False(holder.isReady);
		Assert.Equal(0, holder.RecordCount());
	}

	[Fact]
	public void ClearedMissionsOpenTheStagesTheyRelease()
	{
		TestGame.SignInToHome();
		// 1 rewards a stacked item, 4 releases stage 1002 (listed twice), 99 is unknown.
		List<ushort> cleared = G.UserInfo.CleardMissionIds;
		G.UserInfo.CleardMissionIds = new List<ushort> { 1, 4, 4, 99 };
		List<StageData> opened = null;

		List<string> errors = ErrorsWhile(() => opened = G.UserInfo.GetNewOpenStagesFromNowClearMission(true));
		G.UserInfo.CleardMissionIds = cleared;

		Assert.Equal(new ushort[] { 1002 }, opened.Select(s => s.boss_stage_id).ToArray());
		Assert.Contains("CleardMissionIds : Mission data not found : id(99)", errors);
	}
}
