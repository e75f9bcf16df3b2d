// Job 6, a raid behind its screens: after the lesser waves the boss stage joins its room on the
// battle server (the stand-in under stubs/GameServer) through the program's own socket and protocol
// handling, carrying on the lesser waves' skills.
using System.Linq;
using System.Reflection;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using Xunit;

public class RaidTurnTests
{
	const BindingFlags Inner = BindingFlags.NonPublic | BindingFlags.Instance;

	static object Call(object target, System.Type type, string name)
	{
		return type.GetMethod(name, Inner, null, System.Type.EmptyTypes, null).Invoke(target, null);
	}

	[Fact]
	public void TheBossStageJoinsItsRoomWithTheLesserWavesSkills()
	{
		BattleTests.SignIn();
		bool listed = false;
		G.ItemInventory.UpdateInventory((items, type) => listed = true);
		Assert.True(TestGame.Wait(() => listed));
		if (!G.taskScheduler.IsTask(TaskType.LoadTask)) G.taskScheduler.AddTask(new LoadTask(), 50);
		StageTaskBase before = G.g_stageTask;
		bool failed = false;
		new RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID.ZAKO_BATTLE, G.taskScheduler.GetTask(TaskType.TitleTask), api => failed = true, StageData.Get(1001));
		Assert.True(TestGame.Wait(() => failed || (G.g_stageTask is ZakoTask && G.g_stageTask != before)));
		Assert.False(failed);
		var zako = (ZakoTask)G.g_stageTask;
		zako.OnAddTask();
		zako.m_CurrentTurnInfo.Initialize(zako.m_args.m_battleStartInfo);

		// The lesser waves hand the boss stage their hp and skills, as the stage change does.
		var inheritance = (ProtocolInheritance)Call(zako, typeof(ZakoTask), "CreateInheritanceInfo");
		FieldInfo loadState = typeof(StageTaskBase).GetField("m_loadState", Inner);

		// The stage task joins the scheduler as the load task adds it, so the socket's connection
		// events reach it; it stands in its spawn direction, where each frame ticks its socket, while
		// the load steps that need no screen run: battle/info gives the room's address, the socket
		// connects and joins, and the join's players and boss are taken in.
		System.Func<uint, BossTask> join = roomId =>
		{
			var task = new BossTask(zako.m_stage.boss_stage_id, true, new StageChangeArgs(zako.m_stageid, roomId, 0, 0, 0, inheritance));
			task.m_directionState = eDIRECTIONSTATE.BOSS_SPAWN;
			G.taskScheduler.AddTask(task, 50);
			Assert.True(TestGame.Wait(() => G.g_stageTask == task));
			loadState.SetValue(task, eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART);
			Assert.True(TestGame.Wait(() =>
			{
				var now = (eSTAGELOADSTATE)loadState.GetValue(task);
				if (now == eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE || now == eSTAGELOADSTATE.LOAD_ERROR) return true;
				Call(task, typeof(BossTask), "LoadStageData");
				return false;
			}));
			return task;
		};

		// A join naming a room that is not the player's is refused, and the load stops in error.
		BossTask refused = join(zako.m_args.m_roomid + 1000);
		Assert.Equal(eSTAGELOADSTATE.LOAD_ERROR, loadState.GetValue(refused));
		Assert.Empty(refused.m_players);
		G.taskScheduler.ReleaseTask(refused);
		UnityEngine.Engine.RunFrame();

		BossTask boss = join(zako.m_args.m_roomid);
		Assert.Equal(eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE, loadState.GetValue(boss));
		Assert.Equal(eLANETYPE.CENTER, boss.m_myLane);
		Assert.Equal(3, boss.m_players.Count);
		PlayerController mine = boss.GetMyPlayerController();
		Assert.False(mine.userinfo.isNpc);
		Assert.True(boss.m_players[eLANETYPE.LEFT].userinfo.isNpc);
		byte caster = mine.characters.Keys.First();
		PlayerModel carried = zako.GetMyPlayerController().characters.Values.First(c => c.Param.ClassCode == mine.characters[caster].Param.ClassCode);
		Assert.Equal(zako.GetMyPlayerController().getSkill(carried.LocalNpcID, Damage.eSKILL_POSITION.LEFT).m_skillid, mine.getSkill(caster, Damage.eSKILL_POSITION.LEFT).m_skillid);
		G.taskScheduler.ReleaseTask(boss);
		UnityEngine.Engine.RunFrame();
	}
}
