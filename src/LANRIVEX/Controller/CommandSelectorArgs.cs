using System.Collections.Generic;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// スキル選択処理の入力データ
    /// </summary>
    public class CommandSelectorArgs
    {
        /// <summary>
        /// 攻撃対象の localNpcId（無い場合は0）
        /// </summary>
        public byte TargetLocalNpcId { get; set; }

        /// <summary>
        /// 直前に使われた NPC のスキルのタグ（直前が NONE の場合無効値）
        /// </summary>
        public eMARKCATEGORY BeforeNpcSkillMarkCategory { get; set; }

        /// <summary>
        /// 直前に使われた NPC のスキルの効果（直前が DIRECT_DAMAGE で無い場合無効値）
        /// </summary>
        public eEFFECTTYPE BeforeNpcSkillEffectType { get; set; }

        /// <summary>
        /// 攻撃対象がカウンター状態か
        /// </summary>
        public bool IsTargetCounterRegion { get; set; }

        /// <summary>
        /// 攻撃対象が NPC で、且つ、直前スキルを使った NPC のスキルでは無いか
        /// </summary>
        public bool IsTargetDifferentOtherUser { get; set; }

        /// <summary>
        /// 残りターン数
        /// </summary>
        public byte RemainTurn { get; set; }

        /// <summary>
        /// 味方キャラクターのHP割合
        /// </summary>
        public Dictionary<byte, double> HpRatios { get; set; }

        /// <summary>
        /// 疲労度
        /// </summary>
        public byte Tiredness { get; set; }

        /// <summary>
        /// ボスHPゲージ割合
        /// </summary>
        public double BossHpRatio { get; set; }

        /// <summary>
        /// 使用クエストで指定されている、自爆攻撃ターンか
        /// </summary>
        public bool IsChargeAttackTurn { get; set; }

        /// <summary>
        /// ボスの登場したTier
        /// </summary>
        public byte TierId { get; set; }

        /// <summary>
        /// 相手がひんしか
        /// </summary>
        public bool IsFaint { get; set; }
    }
}
