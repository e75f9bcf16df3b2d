/*
 * Collects the units that shield handling must look at: plain targets go into a list, and
 * guardian-to-guarded pairs go into a dictionary; ShieldUnitParameters flattens both into one new
 * list.
 */
using System.Collections.Generic;

namespace Damage {
	/// <summary>
	/// UnitParameter相当に入れたシールドのものを振り分けるためのもの.
	/// 基本仕様書[_DMK108-シールド 守護.md]で該当するシールドを全て生成するもの(Generated)のUnitParameterが対象.
	/// </summary>
	public class ContinuanceDecisionUnitParameterManager {

		/// <summary>
		/// ターゲット対象
		/// </summary>
		private List<UnitParameter> targets;

		/// <summary>
		/// 守護守護対象
		/// </summary>
		public Dictionary<UnitParameter, UnitParameter> guardianAndGuardeds;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ContinuanceDecisionUnitParameterManager() {
			targets = new List<UnitParameter> ();
			guardianAndGuardeds = new Dictionary<UnitParameter, UnitParameter>();
		}

		/// <summary>
		/// 対象槍のseekするUnitParameterを追加する.
		/// </summary>
		public void AddTarget(UnitParameter target)
		{
			targets.Add (target);
		}

		/// <summary>
		/// 対象盾のseekするUnitParameterを追加する.
		/// </summary>
		public void AddGuardianAndGuarded(UnitParameter guardian, UnitParameter guarded)
		{
			// Keyed by guardian, so adding the same guardian again replaces its earlier guarded
			// unit.
			guardianAndGuardeds [guardian] = guarded;
		}

		/// <summary>
		/// 対象盾のseekするUnitParameterの一覧を取得する.
		/// </summary>
		public List<UnitParameter> ShieldUnitParameters()
		{
			List<UnitParameter> result = new List<UnitParameter> ();
			result.AddRange (targets);
			result.AddRange (guardianAndGuardeds.Keys);
			// The order is targets, then guardians, then guarded units, and a unit present in more
			// than one group appears more than once.
			result.AddRange (guardianAndGuardeds.Values);
			return result;
		}
	}
}
