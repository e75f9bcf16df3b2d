/*
 * Builds filter options for a boss skill aimed at bosses and passes them, with the skill's MaxHit,
 * to UnitParameterManager.SelectEnemies. TargetType decides whether the reach-lane filter is set,
 * and TargetSubType decides the alive, targetable and stun options. Unsupported types return an
 * empty list without calling the manager.
 */
using System.Collections.Generic;

namespace Damage
{
	/// <summary>
	/// Boss to Boss
	/// ターゲット決定クラス
	/// Priorityは下記
	/// 5. FilterKey.Boss
	/// 6. FilterKey.Death
	/// 7. FilterKey.Targetable
	/// </summary>
	internal class TargetSelectorForBossToBoss
	{
		UnitParameterManager unitManager;
		UnitParameter caster;
		SkillParameter skillParameter;
		byte lane;
		
		public TargetSelectorForBossToBoss(UnitParameterManager unitManager,
		                                   UnitParameter caster,
		                                   SkillParameter skillParameter,
		                                   byte lane)
		{
			this.unitManager = unitManager;
			this.caster = caster;
			this.skillParameter = skillParameter;
			this.lane = lane;
		}
		
		/// <summary>
		/// 選択
		/// </summary>
		/// <returns>The select.</returns>
		public IList<UnitParameter> Select()
		{
			// A fresh dictionary on each call keeps options from an earlier Select from carrying
			// over.
			IDictionary<byte, object> options = new Dictionary<byte, object>();
			
			// The boss filter is set before any branch, so every supported case includes it.
			options[Selector.FILTER_KEY_BOSS] = true;
			
			switch (skillParameter.TargetType)
			{
			// 対象者:自分
			case MasterSkill.TARGET_TYPE_MYSELF:
				// Only self-targeting restricts candidates to the lane given to the constructor.
				options[Selector.FILTER_KEY_REACH_LANE] = lane;
				break;
				
			// 対象者:味方
			case MasterSkill.TARGET_TYPE_FRIEND:
				break;

			// それ以外はサポートしない
			default:
				return new List<UnitParameter>();
			}
			
			switch (skillParameter.TargetSubType)
			{
			case 1:
				options[Selector.FILTER_KEY_ALIVE] = true;
				options[Selector.FILTER_KEY_TARGETABLE] = true;
				// Sub-type 1 is the only case that passes the caster's LocalNpcId; the other cases
				// pass 0.
				return unitManager.SelectEnemies(caster.LocalNpcId, skillParameter.MaxHit, options);

			case 6:
				// False sends the base filter down its Dead branch, so only dead units remain.
				options[Selector.FILTER_KEY_ALIVE] = false;
				return unitManager.SelectEnemies(0, skillParameter.MaxHit, options);

			// ボス
			case MasterSkill.TARGRT_SUB_TYPE_BOSS:
				options[Selector.FILTER_KEY_ALIVE] = true;
				options[Selector.FILTER_KEY_TARGETABLE] = true;
				return unitManager.SelectEnemies(0, skillParameter.MaxHit, options);

			case 9:
				options[Selector.FILTER_KEY_ALIVE] = true;
				options[Selector.FILTER_KEY_TARGETABLE] = true;
				// Selector turns stun priority on only by checking that this key exists; the
				// stored value is not read.
				options[Selector.FILTER_KEY_STUN] = true;
				return unitManager.SelectEnemies(0, skillParameter.MaxHit, options);

			// それ以外はサポートしない
			default:
				return new List<UnitParameter>();
			}
		}
	}
}
