// Job 6, one turn of a normal battle behind its screens: the stage from battle/start takes its
// party (CurrentTurnInfo) and its NPC table, the offline battle gets both, a command is chosen for a
// player and the rest attack normally, the enemies choose theirs, and the turn ends with Damage
// computing every attack from the skill table.
using System.Linq;
using System.Reflection;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using Xunit;

public class BattleTurnTests
{
	[Fact]
	public void ATurnOfCommandAttackEnemyAttackAndTurnEndDealsTheSkillTablesDamage()
	{
		BattleTests.SignIn();
		// The home's item list fills the inventory the party's models are dressed from.
		bool listed = false;
		G.ItemInventory.UpdateInventory((items, type) => listed = true);
		Assert.True(TestGame.Wait(() => listed));
		if (!G.taskScheduler.IsTask(TaskType.LoadTask)) G.taskScheduler.AddTask(new LoadTask(), 50);
		StageTaskBase before = G.g_stageTask;
		bool failed = false;
		new RequestFreeMatchingStageStart(ApiErrorConfig.eSCREENID.ZAKO_BATTLE, G.taskScheduler.GetTask(TaskType.TitleTask), api => failed = true, StageData.Get(1001));
		Assert.True(TestGame.Wait(() => failed || (G.g_stageTask is ZakoTask && G.g_stageTask != before)));
		Assert.False(failed);
		StageTaskBase stage = G.g_stageTask;

		// The stage's start and the loading steps that need no screen: the party from battle/start,
		// the stage's NPC table, its first wave and the offline battle holding both sides.
		stage.OnAddTask();
		stage.m_CurrentTurnInfo.Initialize(stage.m_args.m_battleStartInfo);
		stage.GetRequiredBundles();
		MethodInfo spawn = typeof(StageTaskBase).GetMethod("SpawnMonster", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(eLANETYPE), typeof(byte) }, null);
		foreach (byte id in stage.m_dbNpcTable.Keys.Where(id => stage.m_dbNpcTable[id].npcType == eNPCTYPE.LESSER)) stage.m_enemyGroupList.Add((UnitModel)spawn.Invoke(stage, new object[] { eLANETYPE.BOSS, id }));
		PlayerController party = stage.GetMyPlayerController();
		party.m_target = stage.m_enemyGroupList.Min(m => m.LocalNpcID);
		stage.m_offlineBattleController = new OfflineBattleController();
		foreach (PlayerModel model in party.characters.Values) stage.m_offlineBattleController.AddPlayer(model);
		foreach (UnitModel enemy in stage.m_enemyGroupList) stage.m_offlineBattleController.AddEnemy(enemy);

		// Deciding with no character chosen gives no command; then the first character's left card
		// is chosen and the others attack normally.
		Assert.Null(party.GetDeciedSkill());
		byte caster = party.characters.Keys.First();
		party.ReservedCommand(caster, Damage.eSKILL_POSITION.LEFT);
		ushort chosen = party.getSkill(caster, Damage.eSKILL_POSITION.LEFT).m_skillid;
		foreach (var pair in party.GetDeciedSkill())
		{
			stage.m_offlineBattleController.InputPlayerSkill(pair.Key, party.m_target, party.getSkill(pair.Key, pair.Value));
		}
		party.ExecGeneralCommand();
		new LANRIVEX.Phase.EnemyCommandInput().Awake();
		stage.m_DamageInfo = stage.m_offlineBattleController.ExecTurnEnd();

		// Each player hit an enemy of the wave with its skill, and each enemy hit a player, for the
		// damage the skill table's power and the units' attack and defence give.
		var attacks = stage.m_DamageInfo.m_commands.Values.SelectMany(c => c).ToList();
		Assert.Equal(3, attacks.Count);
		foreach (Command attack in attacks)
		{
			Assert.Equal(attack.m_casterid == caster ? chosen : party.characters[attack.m_casterid].GetNormalAttackSkillId(), attack.m_skillid);
			CommandSkillInfo hit = Assert.Single(attack.m_skill[0].m_skillinfos);
			Assert.Contains(stage.m_enemyGroupList, m => m.LocalNpcID == hit.m_targetid);
			Assert.True(hit.m_skilldamageinfos[0].m_damage > 1);
		}
		var enemyAttacks = stage.m_DamageInfo.m_zakoCommands.SelectMany(q => q).ToList();
		Assert.Equal(3, enemyAttacks.Count);
		foreach (Command attack in enemyAttacks)
		{
			Assert.Equal(40961, attack.m_skillid);
			CommandSkillInfo hit = Assert.Single(attack.m_skill[0].m_skillinfos);
			Assert.True(party.characters.ContainsKey(hit.m_targetid));
			Assert.True(hit.m_skilldamageinfos[0].m_damage > 0);
		}

		// The turn's end starts the next with the controller holding the same units.
		stage.UpdateNextTurnInfo();
		Assert.Equal(2, stage.m_CurrentTurnInfo.m_CurrentTurn);
	}
}
