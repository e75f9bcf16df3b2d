// The unread-reward screen of a normal stage: a result the server paid but the player never
// saw (the app left before its result screen) comes back in the next login's response_cache; the
// login opens UnreadRewordTask, whose stage clear panel counts up the gold and exp and shows a level
// gained, and the lobby it goes on to marks the result read at the server.
using LANRIVEX.Task;
using LANRIVEX.Tables;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static ArenaUnreadTests;
using static TestGame;

public class UnreadRewardTests
{
	static readonly GameServer s_server = TestServer.Instance;

	/// <summary>Sends an API object the way the tasks do and runs frames until it answers.</summary>
	static T Request<T>(T api) where T : LANRIVEX.Api.ApiBase
	{
		bool done = false;
		api.Initialize(ApiErrorConfig.eSCREENID.ZAKO_BATTLE, data => done = true, (data, action) => done = true);
		WebRequestManager.WebRequest(api);
		Assert.True(Wait(() => done));
		return api;
	}

	/// <summary>
	/// A win of stage 1001 the server pays (its stagedata exp and gold) while its result screen never opens:
	/// the app sends battle/start and battle/result as the stage does, then leaves.
	/// </summary>
	static void WinUnseen()
	{
		Request(new LANRIVEX.Api.ApiBattleStart(new LANRIVEX.Api.BattleStartRequest { MasterStageId = 1001 }));
		Request(new LANRIVEX.Api.ApiBattleResult(new LANRIVEX.Api.BattleResultRequest { Win = true, TurnCount = 3, LesserCount = 2, KnockedOutCount = 0 }));
	}

	[Fact]
	public void StageResultLeftUnreadIsShownAtTheNextLoginAndReadInTheLobby()
	{
		SignInToHome();
		// Stage 1001 pays its lesser waves' and boss's exp and gold (stagedata); the second win's exp
		// on the first's passes level 1's 100: level 2.
		StageData stage = StageData.Get(1001);
		long exp = stage.experience_point_lesser * stage.lesser_battle_num + stage.experience_point_boss;
		long gold = stage.gold_lesser * stage.lesser_battle_num + stage.gold_boss;
		WinUnseen();
		WinUnseen();
		int read = s_server.Answered("battle/read_stage_result");
		SignInAgain(TaskType.UnreadRewordTask);

		// The stage clear panel counts up to the paid gold and exp, and the level label passes to 2.
		Assert.True(Wait(() => Part<BattleResultStageClearComponent, UILabel>("Lbl_exp")?.text == exp.ToString()));
		var panel = Object.FindObjectOfType<BattleResultStageClearComponent>().transform;
		Assert.Equal(gold.ToString(), panel.Find("Lbl_gold").GetComponent<UILabel>().text);
		Assert.Equal("2", panel.Find("Lbl_level").GetComponent<UILabel>().text);
		Assert.True(panel.Find("Spr_clearLogo").gameObject.activeSelf);
		Assert.False(panel.Find("Spr_gameOverLogo").gameObject.activeSelf);
		// Gauge at level 2's exp past 100 of 200; the level-up information gives max stamina 20 to 22.
		Assert.Equal((2 * exp - 100) / 200f, panel.Find("Spr_expGauge").GetComponent<UISprite>().fillAmount, 3);
		Assert.Contains("22", panel.Find("Grp_levelupInfo/Lbl_info").GetComponent<UILabel>().text);
		TapToSkip();
		// The stage's drops in their boxes, then OK.
		TapRewardOk();

		// On to the lobby, which marks the result read: the next login carries none.
		Assert.True(Wait(() => s_server.Answered("battle/read_stage_result") > read));
		Assert.Null(Request(new LANRIVEX.Api.ApiLogin()).ApiResponse.Value.ResponseCache.UnreadStageResult);
	}
}
