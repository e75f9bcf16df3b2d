// Rules the quest, mission, scenario and result jobs rest on: the loading tips, the stage table's
// order and next stage, the side a result screen returns to, the player's active areas and what a
// cleared mission newly opens, the quest list's per-difficulty progress and boss, scenario
// timing's fallbacks, and the item grid's layout less the icons removed. Each test sets the shared
// tables it reads and puts the old ones back.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test, so these field initializers snapshot the shared
/// tables and user before every test body runs, and Dispose puts those same objects back after it,
/// even when an assertion fails.
/// </summary>
public class QuestRulesTests : System.IDisposable
{
	readonly Dictionary<ushort, StageData> m_stages = G.stageDataHolder;
	readonly Dictionary<byte, AreaData> m_areas = G.areaParamHolder;
	readonly Dictionary<ushort, Mission> m_missions = G.missionDataHolder;
	readonly Dictionary<ScenarioTiming.eCATEGORY, List<ScenarioTiming>> m_timings = G.scenarioTimingDataHolder;
	readonly UserInfo m_user = G.UserInfo;

	public void Dispose()
	{
		G.stageDataHolder = m_stages;
		G.areaParamHolder = m_areas;
		G.missionDataHolder = m_missions;
		G.scenarioTimingDataHolder = m_timings;
		G.UserInfo = m_user;
	}

	/// <summary>
	/// Builds a stage row from a fixed template and changes only columns 1, 4, 6, 7, 18 and 21;
	/// every other column keeps its template value for every stage made here.
	/// </summary>
	static StageData Stage(ushort id, byte area, eSTAGETYPE type, byte sortOrder, eSTAGE_DIFFICULTY difficulty = eSTAGE_DIFFICULTY.EASY, uint npc = 1)
	{
		string[] columns = "0,0,1,1,1,stage,1,1,3,5,30,1,1,2,1,1,100,boss,1,1,1,0,1,1,2,50,0,0,0,0,10,20,10,20,0,0,0,1,0,0,1,0,1,4,0".Split(',');
		// Column 1 is what a zako stage reports from GetLastStageId: Stage(5001, …) writes 15001,
		// which the play-order test reads back. The ushort is promoted to int, so the addition
		// cannot wrap.
		columns[1] = (id + 10000).ToString();
		columns[4] = area.ToString();
		columns[6] = ((byte)type).ToString();
		columns[7] = sortOrder.ToString();
		// The npc column defaults to 1; stage 5002 passes 42, and that is the bossModelId the area
		// tests expect for area 5.
		columns[18] = npc.ToString();
		columns[21] = ((byte)difficulty).ToString();
		return new StageData(id, string.Join(",", columns));
	}

	static AreaData Area(byte id, AreaData.eCATEGORY category)
	{
		// The header maps column names to row positions, so the id sits under the empty-named key
		// at position 0 and the category at position 3.
		var header = new Dictionary<string, int> { { "", 0 }, { "name", 1 }, { "sort_order", 2 }, { "area_category", 3 }, { "area_model_id", 4 } };
		return new AreaData(header, new[] { id.ToString(), "area", "1", ((byte)category).ToString(), "1" });
	}

	/// <summary>
	/// Area 5 (normal): EASY zako 5001 and boss 5002, NORMAL zako 5003 and boss 5004, HARD boss 5005.
	/// Area 6 (event): a training stage 6001. The missions are the shipped table.
	/// </summary>
	static void UseWorld(Dictionary<ushort, eSTAGE_USERSTATUS> active)
	{
		// Keyed by boss_stage_id, so StageData.Get(5001) finds the row built with id 5001;
		// ToDictionary throws on two stages with the same id.
		G.stageDataHolder = new[]
		{
			Stage(5001, 5, eSTAGETYPE.ZAKO, 1),
			Stage(5002, 5, eSTAGETYPE.ZAKO_RAID, 2, eSTAGE_DIFFICULTY.EASY, 42),
			Stage(5003, 5, eSTAGETYPE.ZAKO, 1, eSTAGE_DIFFICULTY.NORMAL),
			Stage(5004, 5, eSTAGETYPE.ZAKO_RAID, 2, eSTAGE_DIFFICULTY.NORMAL),
			Stage(5005, 5, eSTAGETYPE.RAID_ONLY, 1, eSTAGE_DIFFICULTY.HARD),
			Stage(6001, 6, eSTAGETYPE.TRAINING, 1),
		}.ToDictionary(s => s.boss_stage_id);
		G.areaParamHolder = new[] { Area(5, AreaData.eCATEGORY.NORMAL), Area(6, AreaData.eCATEGORY.EVENT) }.ToDictionary(a => a.areaId);
		// The missions come from the shipped CSV, which the event-area test depends on for mission
		// 4's release of stage 1002.
		G.missionDataHolder = Mission.LoadFromCsv();
		// A fresh UserInfo starts each world, so statuses set by an earlier test never leak into
		// this one.
		G.UserInfo = new UserInfo();
		G.UserInfo.UpdateActiveStages(active);
	}

	[Fact]
	public void TipsFollowTheLevelRangeAndTheBossStageState()
	{
		var common = new[] { "スタミナは時間で回復します。", "ミッションを達成すると報酬がもらえます。" };
		// Both sides are sorted, so only the set of common tips for level 1 is checked, not their
		// order; level 100 gets none.
		Assert.Equal(common.OrderBy(t => t), Tips.GetCommonTips(1).OrderBy(t => t));
		Assert.Empty(Tips.GetCommonTips(100));
		Assert.Equal(new[] { "森のボスは炎に弱い。" }, Tips.GetBossTips(1001, Tips.eSTAGESTATE.START, 1));
		// A stage or state with no tips of its own falls back to the common tips for the level.
		Assert.Equal(common, Tips.GetBossTips(1001, eSTAGERESULT.WIN.ToTipsStageState(), 1));
		// Stage 1002 has no start tip of its own, so level 1 falls back to the common tips; at
		// level 0 there are no common tips either, so the result is empty.
		Assert.Equal(common, Tips.GetBossTips(1002, Tips.eSTAGESTATE.START, 1));
		Assert.Empty(Tips.GetBossTips(1002, Tips.eSTAGESTATE.START, 0));
		Assert.Equal(Tips.eSTAGESTATE.LOSE, eSTAGERESULT.LOSE.ToTipsStageState());
		Assert.Equal(Tips.eSTAGESTATE.NONE, eSTAGERESULT.NONE.ToTipsStageState());
	}

	[Fact]
	public void StagesOfAGroupRunInPlayOrderAndTheNextIsUntrampledUntilPlayed()
	{
		UseWorld(new Dictionary<ushort, eSTAGE_USERSTATUS> { { 5001, eSTAGE_USERSTATUS.CLEARED }, { 5002, eSTAGE_USERSTATUS.NEW } });
		StageData zako = StageData.Get(5001), boss = StageData.Get(5002);

		// The progress bar draws them in this order with the boss last, and a boss has no next.
		Assert.Equal(new[] { zako, boss }, StageData.GetGroupStages(boss));
		Assert.Same(boss, StageData.GetNextStage(zako));
		Assert.Null(StageData.GetNextStage(boss));
		// An unknown id returns an object whose IsNull is true rather than a null reference, so
		// reading IsNull on it does not throw.
		Assert.True(StageData.Get(9999).IsNull);
		Assert.False(zako.IsNull);
		// Boss and training stages end on their own id, a zako stage on its lesser stage.
		Assert.Equal(5002, boss.GetLastStageId());
		Assert.Equal(6001, StageData.Get(6001).GetLastStageId());
		Assert.Equal(15001, zako.GetLastStageId());
		Assert.True(StageData.Get(5005).IsBossStage);
		Assert.False(StageData.Get(6001).IsBossStage);

		// Null and a boss both count as untrampled. Zako 5001's next stage, 5002, is listed as NEW
		// and so does not count. Zako 5003's next stage, 5004, is absent from the active list and
		// does count.
		Assert.True(StageData.IsNextStageUntrampled(null));
		Assert.True(StageData.IsNextStageUntrampled(boss));
		Assert.False(StageData.IsNextStageUntrampled(zako));
		Assert.True(StageData.IsNextStageUntrampled(StageData.Get(5003)));
	}

	[Fact]
	public void AWinStaysOnTheBattleSideOnlyWhenTheNextStageWasPlayed()
	{
		UseWorld(new Dictionary<ushort, eSTAGE_USERSTATUS> { { 5001, eSTAGE_USERSTATUS.CLEARED }, { 5002, eSTAGE_USERSTATUS.NEW } });
		StageData zako = StageData.Get(5001), boss = StageData.Get(5002);

		// With boss 5002 still NEW, a win on zako 5001 returns to the lobby side whether or not it
		// was a first clear.
		var toNewBoss = new UIBattleResultData(Result(5001, false), zako, null, eSTAGERESULT.WIN, false);
		Assert.Same(boss, toNewBoss.NextStage);
		Assert.Equal(eSTAGE_RESULT_TRANSITION.WIN_BY_LOBBYSIDE, toNewBoss.TransitionType);
		Assert.Equal(eSTAGE_RESULT_TRANSITION.WIN_BY_LOBBYSIDE, new UIBattleResultData(Result(5001, true), zako, null, eSTAGERESULT.WIN, false).TransitionType);
		// A boss win stays on the battle side unless the last constructor argument is true. A loss
		// stays on the battle side too, and a training stage gets NONE.
		Assert.Equal(eSTAGE_RESULT_TRANSITION.WIN_BY_BATTLESIDE, new UIBattleResultData(Result(5002, false), boss, null, eSTAGERESULT.WIN, false).TransitionType);
		Assert.Equal(eSTAGE_RESULT_TRANSITION.WIN_BY_LOBBYSIDE, new UIBattleResultData(Result(5002, false), boss, null, eSTAGERESULT.WIN, true).TransitionType);
		Assert.Equal(eSTAGE_RESULT_TRANSITION.LOSE_BY_BATTLESIDE, new UIBattleResultData(Result(5002, false), boss, null, eSTAGERESULT.LOSE, false).TransitionType);
		Assert.Equal(eSTAGE_RESULT_TRANSITION.NONE, new UIBattleResultData(Result(6001, true), StageData.Get(6001), null, eSTAGERESULT.WIN, false).TransitionType);

		// Once 5002 is CLEARED, the same zako win that went to the lobby side above stays on the
		// battle side.
		G.UserInfo.UpdateActiveStages(new Dictionary<ushort, eSTAGE_USERSTATUS> { { 5001, eSTAGE_USERSTATUS.CLEARED }, { 5002, eSTAGE_USERSTATUS.CLEARED } });
		Assert.Equal(eSTAGE_RESULT_TRANSITION.WIN_BY_BATTLESIDE, new UIBattleResultData(Result(5001, false), zako, null, eSTAGERESULT.WIN, false).TransitionType);
	}

	/// <summary>
	/// Builds a win reward with empty item lists; first sets FirstNullable, the only part the
	/// transition tests vary.
	/// </summary>
	static ResultData Result(ushort stage, bool first)
	{
		var reward = new LANRIVEX.Api.Reward
		{
			Before = new LANRIVEX.Api.LevelAndExp(), After = new LANRIVEX.Api.LevelAndExp(), FirstNullable = first,
			Items = new List<LANRIVEX.Api.Item>(), StackedItems = new List<LANRIVEX.Api.StackedItem>(),
			Monolith = new List<LANRIVEX.Api.StackedItem>(), Gem = new List<LANRIVEX.Api.Jewel>(),
		};
		return new ResultData(stage, new LANRIVEX.Api.BattleResultResponseData { Reward = reward }, true);
	}

	[Fact]
	public void ActiveAreasTakeNewFromAnyStageAndClearedMissionsOpenOnlyWhatIsNew()
	{
		UseWorld(new Dictionary<ushort, eSTAGE_USERSTATUS> { { 5001, eSTAGE_USERSTATUS.CLEARED }, { 5003, eSTAGE_USERSTATUS.NEW }, { 6001, eSTAGE_USERSTATUS.CLEARED } });
		UserInfo user = G.UserInfo;

		// Area 5 mixes CLEARED 5001 and NEW 5003 and reads as NEW; area 6 holds only CLEARED 6001
		// and reads as CLEARED.
		Assert.Equal(eSTAGE_USERSTATUS.NEW, user.ActiveAreas[5]);
		Assert.Equal(eSTAGE_USERSTATUS.CLEARED, user.ActiveAreas[6]);
		Assert.Equal(2, user.ActiveAreas.Count);

		// Stages of an active difficulty or area add nothing new; HARD of area 5 is new.
		var opened = new List<StageData> { StageData.Get(5005), StageData.Get(5002), StageData.Get(5005), StageData.Get(6001) };
		Assert.Empty(user.GetNewOpenAreaIds(opened));
		Dictionary<byte, List<eSTAGE_DIFFICULTY>> difficulties = user.GetNewOpenDifficulty(opened);
		Assert.Equal(new[] { (byte)5 }, difficulties.Keys);
		Assert.Equal(new[] { eSTAGE_DIFFICULTY.HARD }, difficulties[5]);

		// The update replaces the whole set: only 6001 stays active, so area 5 becomes new with
		// EASY (from 5002) and HARD (from 5005), in that order.
		user.UpdateActiveStages(new Dictionary<ushort, eSTAGE_USERSTATUS> { { 6001, eSTAGE_USERSTATUS.NEW } });
		Assert.Equal(new[] { (byte)5 }, user.GetNewOpenAreaIds(opened));
		Assert.Equal(new[] { eSTAGE_DIFFICULTY.EASY, eSTAGE_DIFFICULTY.HARD }, user.GetNewOpenDifficulty(opened)[5]);
	}

	[Fact]
	public void AClearedNormalStageLeavesEventAreaReleasesOut()
	{
		UseWorld(new Dictionary<ushort, eSTAGE_USERSTATUS>());
		// Mission 4 of the shipped table releases stage 1002; here that stage stands in area 6, an
		// event area.
		G.stageDataHolder[1002] = Stage(1002, 6, eSTAGETYPE.ZAKO_RAID, 2);
		G.UserInfo.CleardMissionIds = new List<ushort> { 1, 4 };

		// Passing true drops the event-area release and leaves nothing; passing false returns
		// stage 1002.
		Assert.Empty(G.UserInfo.GetNewOpenStagesFromNowClearMission(true));
		Assert.Equal(new ushort[] { 1002 }, G.UserInfo.GetNewOpenStagesFromNowClearMission(false).Select(s => s.boss_stage_id));
	}

	[Fact]
	public void AreaProgressPerDifficultyComesFromItsBossAndUnlockedStages()
	{
		UseWorld(new Dictionary<ushort, eSTAGE_USERSTATUS> { { 5001, eSTAGE_USERSTATUS.CLEARED }, { 5002, eSTAGE_USERSTATUS.CLEARED }, { 5003, eSTAGE_USERSTATUS.NEW }, { 5004, eSTAGE_USERSTATUS.NOT_CLEARD } });
		var area = new QuestListController.AreaInfo(G.areaParamHolder[5]);

		// A cleared boss is not lowered by the zako stage after it; a boss not cleared is NORMAL.
		Assert.Equal(QuestListController.ePROGRESS_STATE.CLEARED, area.State[eSTAGE_DIFFICULTY.EASY]);
		Assert.Equal(QuestListController.ePROGRESS_STATE.NORMAL, area.State[eSTAGE_DIFFICULTY.NORMAL]);
		Assert.Equal(QuestListController.ePROGRESS_STATE.LOCKED, area.State[eSTAGE_DIFFICULTY.HARD]);
		Assert.Equal(eSTAGE_DIFFICULTY.NORMAL, area.GetFirstDifficulty());
		Assert.Equal(42u, area.bossModelId);
		Assert.False(area.IsBossToSilhouette);
		Assert.False(area.IsTraining);
		// 5005, missing from the active list, reads as NOT_CLEARD and locked; 6001 belongs to
		// another area, so the lookup gives null.
		Assert.Equal(eSTAGE_USERSTATUS.NOT_CLEARD, area.FindStageInfo(5005).status);
		Assert.True(area.FindStageInfo(5005).IsLock);
		Assert.Null(area.FindStageInfo(6001));

		var training = new QuestListController.AreaInfo(G.areaParamHolder[6]);
		Assert.True(training.IsTraining);
		Assert.False(training.IsBossToSilhouette);
		Assert.Equal(eSTAGE_DIFFICULTY.EASY, training.GetFirstDifficulty());

		// The multiplayer list keeps only reached boss stages that are not NOT_CLEARD.
		var multi = new QuestListController.MultiAreaInfo(G.areaParamHolder[5]);
		// Only EASY survives: 5004 is NOT_CLEARD and 5005 was never reached, so 5002 is the only
		// boss listed.
		Assert.Equal(new[] { eSTAGE_DIFFICULTY.EASY }, multi.Stages.Keys);
		Assert.Equal(new ushort[] { 5002 }, multi.Stages[eSTAGE_DIFFICULTY.EASY].Select(s => s.Master.boss_stage_id));
	}

	[Fact]
	public void ALockedBossShowsAsASilhouette()
	{
		UseWorld(new Dictionary<ushort, eSTAGE_USERSTATUS> { { 5001, eSTAGE_USERSTATUS.NEW } });
		var area = new QuestListController.AreaInfo(G.areaParamHolder[5]);

		Assert.Equal(42u, area.bossModelId);
		// Only zako 5001 is active and boss 5002 has no status, so the boss shows as a silhouette
		// while EASY is still NORMAL.
		Assert.True(area.IsBossToSilhouette);
		Assert.Equal(QuestListController.ePROGRESS_STATE.NORMAL, area.State[eSTAGE_DIFFICULTY.EASY]);
		Assert.Equal(eSTAGE_DIFFICULTY.EASY, area.GetFirstDifficulty());
	}

	[Fact]
	public void AScenarioForTheFirstTimeFallsBackToTheEveryTimeOne()
	{
		G.scenarioTimingDataHolder = new Dictionary<ScenarioTiming.eCATEGORY, List<ScenarioTiming>>
		{
			{ ScenarioTiming.eCATEGORY.STAGE_FIRST_START, new List<ScenarioTiming> { Timing(5001, 11), Timing(5001, 12) } },
			{ ScenarioTiming.eCATEGORY.STAGE_ALWAYS_START, new List<ScenarioTiming> { Timing(5001, 21), Timing(5002, 22) } },
			{ ScenarioTiming.eCATEGORY.STAGE_ALWAYS_WIN, new List<ScenarioTiming> { Timing(5002, 32) } },
			{ ScenarioTiming.eCATEGORY.STAGE_FIRST_LOSE, new List<ScenarioTiming> { Timing(5001, 41) } },
		};

		// A first start of 5001 takes the first of its two first-start entries, 11, and a later
		// start takes the every-time 21. Stage 5002 has no first-start entry and falls back to 22,
		// and 5003 has neither, giving 0.
		Assert.Equal(11, ScenarioTiming.GetScenarioIdForStageStart(5001, true));
		Assert.Equal(21, ScenarioTiming.GetScenarioIdForStageStart(5001, false));
		Assert.Equal(22, ScenarioTiming.GetScenarioIdForStageStart(5002, true));
		Assert.Equal(0, ScenarioTiming.GetScenarioIdForStageStart(5003, true));
		Assert.Equal(32, ScenarioTiming.GetScenarioIdForStageWin(5002, true));
		Assert.Equal(0, ScenarioTiming.GetScenarioIdForStageWin(5001, true));
		// A first loss of 5001 gives 41. With no STAGE_ALWAYS_LOSE category in the table, a later
		// loss gives 0 instead of throwing on the missing key.
		Assert.Equal(41, ScenarioTiming.GetScenarioIdForStageLose(5001, true));
		Assert.Equal(0, ScenarioTiming.GetScenarioIdForStageLose(5001, false));
	}

	[Fact]
	public void AnItemGridLaysOutItsIconsLessTheOnesRemoved()
	{
		// The scene is cleared first, so the grid holds only the three icons made here.
		UnityEngine.Engine.Reset();
		UIGrid grid = new UnityEngine.GameObject("grid").AddComponent<UIGrid>();
		grid.cellWidth = 100f;
		var icons = Enumerable.Range(0, 3).Select(i => new UnityEngine.GameObject("icon" + i).transform).ToList();
		icons.ForEach(icon => icon.parent = grid.transform);
		// With icon 1 removed, icon 2 takes the second cell: 1 × 100 = 100.
		grid.RemoveChildren(new[] { icons[1] });
		Assert.Equal(100f, icons[2].localPosition.x);
	}

	/// <summary>
	/// Both values are set through reflection by property name. A renamed property makes
	/// GetProperty return null, so SetValue throws, and a value whose type does not match the
	/// property throws as well.
	/// </summary>
	static ScenarioTiming Timing(ushort stage, ushort scenario)
	{
		var timing = new ScenarioTiming();
		typeof(ScenarioTiming).GetProperty("stage_id").SetValue(timing, stage);
		typeof(ScenarioTiming).GetProperty("scenario_id").SetValue(timing, scenario);
		return timing;
	}
}
