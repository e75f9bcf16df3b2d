/*
 * Derives the two effect parameter sets of a skill from its MasterSkill row, each raised by
 * level-growth data. Each property builds its SkillParameter on first read by copying that
 * effect's numbered fields plus the shared element, species, mark category and range. It then
 * applies ParameterUp, with main set to true for the first effect and false for the second. The
 * result is cached, so MasterSkill and skillLevel must be set before the first read; later changes
 * to either are not seen.
 */
using System.Collections.Generic;

namespace Damage
{
	internal class Skill
	{
		private SkillParameter _skill1Parameter;
		private SkillParameter _skill2Parameter;

		public Skill()
		{
		    // Null marks a parameter set as not built yet, which the lazy getters test.
		    _skill1Parameter = null;
                    _skill2Parameter = null;
		}
                
                ///<summary>
                /// スキルマスター
                ///</summary>
                public MasterSkill MasterSkill { get; set; }

                 /// <summary>
                 /// スキルレベル
                 /// 0の場合はレベル上昇なし
                 /// </summary>
		public byte skillLevel { get; set; }

	        /// <summary>
	        ///  装備サブタイプ
	        /// </summary>
		public LANRIVEX.Tables.Item.eSubCategory itemType { get; set; }

		///<summary>
		/// 第1効果
		/// </summary>
		public SkillParameter Skill1Parameter
		{
			get
			{
				// Returns the cached object itself, so a caller that changes it changes what every
				// later read sees.
				if(_skill1Parameter != null)
				{
					return _skill1Parameter;
				}

				// MasterSkill must be set by now; if it is null, the next line throws
				// NullReferenceException.
				_skill1Parameter = new SkillParameter();
				_skill1Parameter.Element = this.MasterSkill.Element;
				_skill1Parameter.Speceis = this.MasterSkill.Species;
				_skill1Parameter.MarkCategory = this.MasterSkill.MarkCategory;
				_skill1Parameter.EffectType = this.MasterSkill.EffectType1;
				_skill1Parameter.Power = this.MasterSkill.Power1;
				_skill1Parameter.TargetType = this.MasterSkill.TargetType1;
				_skill1Parameter.TargetSubType = this.MasterSkill.TargetSubType1;
				_skill1Parameter.MaxHit = this.MasterSkill.MaxHit1;
				_skill1Parameter.Accuracy = this.MasterSkill.Accuracy1;
				_skill1Parameter.CriticalRatio = this.MasterSkill.CriticalRatio1;
				_skill1Parameter.CriticalDamageRatio = this.MasterSkill.CriticalDamageRatio1;
				_skill1Parameter.ActionCount = this.MasterSkill.ActionCount1;
				_skill1Parameter.AdditionalActionProbability = this.MasterSkill.AdditionalActionProbability1;
				_skill1Parameter.StatusDamageType = this.MasterSkill.StatusDamageType1;
				_skill1Parameter.StatusDamagePar = this.MasterSkill.StatusDamagePar1;
				_skill1Parameter.DamageRatio = this.MasterSkill.DamageRatio1;
				_skill1Parameter.SkillFlag = this.MasterSkill.SkillFlag1;

				// Range values are shared by both effects, unlike the numbered fields above.
				_skill1Parameter.Vector = this.MasterSkill.Vector;
				_skill1Parameter.VectorRatio = this.MasterSkill.VectorRatio;

				// Passing true selects only the growth rows marked as main, which apply to the
				// first effect.
				ParameterUp(_skill1Parameter, skillLevel, true);

				return _skill1Parameter;
			}
		}

 		/// <summary>
	  	/// スキルレベルによる効果差分を適用する
		/// </summary>	
              private void ParameterUp(SkillParameter skillParameter, byte skillLevel, bool main)
	      {
	              // 上昇なし
	              if(this.MasterSkill.GrowparamId == 0) { return; }

		      // GrowparamId is used as a string key; a null list means no growth data and leaves
		      // the values unchanged.
		      var slupds = G.SkillLevelUpDataHolder.GetListByKey(this.MasterSkill.GrowparamId.ToString());
		      if(null == slupds) { return; }

	              // Sums growth per type over every row with Level at most skillLevel and matching
	              // Main; at level 3, rows at levels 1 and 3 giving POWER 10 and 15 total 25,
	              // while a level-5 row is skipped.
	              var paramUpDic = new Dictionary<ePARAM_UP_TYPE, uint>();
                      foreach(var slupd in slupds)
		      {
	                   // レベル未達成
	                   if(slupd.Level > skillLevel) { continue; }
 
	                   // メイン、サブ不一致
	                   if(slupd.Main != main) { continue; }
 
		           // 累積
		           foreach(var pud in slupd.ParameterUpDatas)
		           {
	                        if(!paramUpDic.ContainsKey(pud.type)) { paramUpDic[pud.type] = 0; }
				paramUpDic[pud.type] += pud.value;
		           }
                      }
 
                      // 上昇適用
		      foreach(var pair in paramUpDic)
		      {
	                   // Turns a percent total into a multiplier; 25 gives 1.25, so Power 200
	                   // becomes 250, and fractions are truncated: Accuracy 90 becomes 112.
	                   double decideValue = ((double)pair.Value)/100d + 1;
 
	                   switch(pair.Key)
		           {
		           case ePARAM_UP_TYPE.NONE:break;
		           case ePARAM_UP_TYPE.POWER:skillParameter.Power = (ushort)CompatibleMath.Truncate(skillParameter.Power * decideValue);break;
              	           // MaxHit adds the total directly instead of scaling it: MaxHit 3 with a
              	           // total of 2 becomes 5.
              	           case ePARAM_UP_TYPE.MAX_HIT:skillParameter.MaxHit += (byte)pair.Value;break;
              	           case ePARAM_UP_TYPE.ACCURACY:skillParameter.Accuracy = (byte)CompatibleMath.Truncate(skillParameter.Accuracy * decideValue);break;
              	           case ePARAM_UP_TYPE.CRITICAL_RATIO:skillParameter.CriticalRatio = (byte)CompatibleMath.Truncate(skillParameter.CriticalRatio * decideValue);break;
		           case ePARAM_UP_TYPE.CRITICAL_DAMAGE_RATIO:skillParameter.CriticalDamageRatio = (ushort)CompatibleMath.Truncate(skillParameter.CriticalDamageRatio * decideValue);break;
              	           case ePARAM_UP_TYPE.ACTION_COUNT:skillParameter.ActionCount = (byte)CompatibleMath.Truncate(skillParameter.ActionCount * decideValue);break;
              	           case ePARAM_UP_TYPE.DAMAGE_RATIO:skillParameter.DamageRatio = (ushort)CompatibleMath.Truncate(skillParameter.DamageRatio * decideValue);break;
		           // CHAIN_NUM changes no value here; it is only logged as an error.
		           case ePARAM_UP_TYPE.CHAIN_NUM:TriLogger.LogE("invalid ePARAM_UP_TYPE");break;
		           }
		       }
              }

		///<summary>
		/// 第2効果
		/// </summary>
		public SkillParameter Skill2Parameter
		{
			get
			{
				if(_skill2Parameter != null)
				{
					return _skill2Parameter;
				}

				_skill2Parameter = new SkillParameter();
				_skill2Parameter.Element = this.MasterSkill.Element;
				_skill2Parameter.Speceis = this.MasterSkill.Species;
				_skill2Parameter.MarkCategory = this.MasterSkill.MarkCategory;
				_skill2Parameter.EffectType = this.MasterSkill.EffectType2;
				_skill2Parameter.Power = this.MasterSkill.Power2;
				_skill2Parameter.TargetType = this.MasterSkill.TargetType2;
				_skill2Parameter.TargetSubType = this.MasterSkill.TargetSubType2;
				_skill2Parameter.MaxHit = this.MasterSkill.MaxHit2;
				_skill2Parameter.Accuracy = this.MasterSkill.Accuracy2;
				_skill2Parameter.CriticalRatio = this.MasterSkill.CriticalRatio2;
				_skill2Parameter.CriticalDamageRatio = this.MasterSkill.CriticalDamageRatio2;
				_skill2Parameter.ActionCount = this.MasterSkill.ActionCount2;
				_skill2Parameter.AdditionalActionProbability = this.MasterSkill.AdditionalActionProbability2;
				_skill2Parameter.StatusDamageType = this.MasterSkill.StatusDamageType2;
				_skill2Parameter.StatusDamagePar = this.MasterSkill.StatusDamagePar2;
				_skill2Parameter.DamageRatio = this.MasterSkill.DamageRatio2;
				_skill2Parameter.SkillFlag = this.MasterSkill.SkillFlag2;

				_skill2Parameter.Vector = this.MasterSkill.Vector;
				_skill2Parameter.VectorRatio = this.MasterSkill.VectorRatio;

				// Passing false selects only the non-main growth rows, which apply to the second
				// effect.
				ParameterUp(_skill2Parameter, skillLevel, false);

				return _skill2Parameter;
			}
		}
	}
}
