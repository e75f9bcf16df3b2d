
/*
 * Records one condition under which a skill effect applies: a type code, the caster, the skill,
 * the main and sub effect types, a lane and a group. The seven TYPE_ constants name the type
 * codes, but the constructor stores any byte without checking it. All properties have private
 * setters and are set only by the constructor. The public _main field is the one value that
 * outside code can change after construction.
 */
namespace Damage
{
    /// <summary>
    /// 条件
    /// </summary>
    public class Condition
    {
        //使用者が攻撃側になる条件
        public const byte TYPE_USER_ATTACK = 1;
        //使用者がカウンターかつ、レーン指定のため使うレーンを指定する
        public const byte TYPE_BOSS_COUNTER = 2;
        //使用者がチャージ技でカウンターかつ、レーン指定のため使うレーンを指定する
        public const byte TYPE_BOSS_CHARGE = 3;
        //全てのアタックに影響を及ぼす
        public const byte TYPE_BOSS_ATTACK = 4;
        //使用者が防御側になる条件
        public const byte TYPE_USER_GUARD = 5;
        //特定のレアリティに限定
        public const byte TYPE_BOSS_TIER = 6;
        //フィーバーゲージ上昇倍率
        public const byte TYPE_LESSER_ATTACK = 7;

        /// <summary>
        /// Set true for every new instance. Because it is a plain public field, any caller can set
        /// it false directly, and IsMain reports whatever was assigned last.
        /// </summary>
        public bool _main;

        /// <summary>
        /// Group defaults to 0 when omitted, and every other argument is stored unchanged.
        /// </summary>
        public Condition(byte type,
            byte casterLocalNpcId,
            ushort masterSkillId,
            byte mainEffectType,
            byte subEffectType,
            byte lane,
            byte group = 0)
        {
            Type = type;
            CasterLocalNpcId = casterLocalNpcId;
            MasterSkillId = masterSkillId;
            MainEffectType = mainEffectType;
            SubEffectType = subEffectType;
            Lane = lane;
            Group = group;
            _main = true;
        }


        public byte Type { get; private set; }
        /// <summary>
        /// 使用者のローカルNPCID
        /// </summary>
        public byte CasterLocalNpcId { get; private set; }
        /// <summary>
        /// スキル発動者のマスタースキルID
        /// </summary>
        public ushort MasterSkillId { get; private set; }
        /// <summary>
        /// メインで発動するバフデバフ （スキル、ブーステーブルの効果タイプ）
        /// </summary>
        public byte MainEffectType { get; private set; }
        /// <summary>
        /// MainEffectTypeがブーステーブル限定 自信バフのスキル効果を発動
        /// </summary>
        public byte SubEffectType { get; private set; }
        /// <summary>
        /// 対象のターゲットレーン
        /// </summary>
        public byte Lane { get; private set; }
        /// <summary>
        /// 対象のスキルグループ
        /// </summary>
        public byte Group { get; private set; }

        /// <summary>
        /// Read-only view of _main; it has no setter of its own.
        /// </summary>
        public bool IsMain
        {
            get { return _main; }
        }

    }
}
