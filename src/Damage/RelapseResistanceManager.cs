/*
 * Tracks per effect type the repeat-resistance a unit has built up: Add raises the stored value
 * for poison, sleep and stun, Get reads it, and ToHash exports the map keyed by effect type.
 */
using System.Collections;
using System.Collections.Generic;

namespace Damage
{
	/// <summary>
	/// 耐性管理クラス
	/// </summary>
	public class RelapseResistanceManager
	{
		/// <summary>
		/// 対象のスキルを付与した場合の加算対象を管理する辞書
		/// </summary>
		IDictionary<byte, RelapseResistance> relapseResistances;

		public RelapseResistanceManager()
		{
			relapseResistances = new Dictionary<byte, RelapseResistance>();
		}

		/// <summary>
		/// 付与する
		/// </summary>
		/// <param name="effectType">Effect type.</param>
		public void Add(byte effectType)
		{
			// Any other effect type returns here without storing anything, so Get keeps returning
			// 0 for it.
			switch(effectType)
			{
			case BuffAndDebuff.EFFECT_STATUS_BAD_POISON:
			case BuffAndDebuff.EFFECT_STATUS_BAD_SLEEP:
			case BuffAndDebuff.EFFECT_STATUS_BAD_STUN:
				break;
			default:
				return;
			}
			
			if (!relapseResistances.ContainsKey(effectType))
			{
				// The first Add creates an entry at 0 and then increments it; RelapseResistance
				// adds 50 per call, so values go 50, 100, 150, 200 and then stay at 200.
				this.relapseResistances[effectType] = new RelapseResistance(0);
			}

			this.relapseResistances[effectType].Add();
		}

		/// <summary>
		/// ある効果の耐性値を取得する。
		/// </summary>
		/// <param name="effectType">Effect type.</param>
		public byte Get(byte effectType)
		{
			if (this.relapseResistances.ContainsKey(effectType))
			{
				return this.relapseResistances[effectType].Value;
			}
			// Types never added report 0 resistance.
			return 0;
		}
		
		public Hashtable ToHash()
		{
			var hash = new Hashtable();
			var keys = relapseResistances.Keys;
			foreach(var key in keys)
			{
				hash[key] = relapseResistances[key].Value;
			}
			return hash;
		}
	}
}
