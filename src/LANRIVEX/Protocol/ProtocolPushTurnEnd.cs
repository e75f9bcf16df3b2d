/*
 * Carries the outcome of a turn: the turn number, damage, three faint flags, the faint scene and
 * the boss direction. These are followed by one target byte and one skill per lane, each in
 * center, left, right order. Pack and Unpack walk the fields in one fixed order, so both must
 * change together. The GetSet properties regroup the per-lane fields into dictionaries keyed by
 * eLANETYPE for callers that loop over lanes.
 */
using System.Collections.Generic;

namespace LANRIVEX.Protocol
{
    /// <summary>
    /// PUSH_TURN_ENDの同意通知
    /// 
    ///    クルーの情報更新を通知
    ///    最終的に手札を通知、（ＤＥＣＫ更新）
    ///    各クルーがコマンドを決める
    /// 
    /// パケット構造  u8(byte)
    /// ---------HEADER---------
    /// パケットサイズ    u16
    /// パケットID
    /// ---------BODY-----------
    /// 現在のターン数
    ///
    /// </summary>
    public class ProtocolPushTurnEnd : ProtocolBase
    {
        public byte turn;

        public ProtocolDamageInfo damageInfo;

        public bool isFaintOccurred;

        public bool isFaintChanceAfterUserAttack;

        public bool isFaintChanceAfterEnemyDot;

        public byte faintScene;

        public byte bossDirection;

        public byte laneCenterTarget;

        public byte laneLeftTarget;

        public byte laneRightTarget;

        public ProtocolSkill laneCenterSkillData;

        public ProtocolSkill laneLeftSkillData;

        public ProtocolSkill laneRightSkillData;

        #region GetSet
        /// <summary>
        /// Casts the raw byte without validation, so an out-of-range value becomes an eLANETYPE
        /// with no named member.
        /// </summary>
        public LANRIVEX.Units.eLANETYPE BossDirection { get { return (LANRIVEX.Units.eLANETYPE)this.bossDirection; } }
        /// <summary>
        /// Builds a new dictionary on every read, so changes to it never reach the lane fields. It
        /// maps CENTER, LEFT and RIGHT to their target bytes.
        /// </summary>
        public Dictionary<LANRIVEX.Units.eLANETYPE, byte> LastTargets
        {
            get
            {
                Dictionary<LANRIVEX.Units.eLANETYPE, byte> targets = new Dictionary<LANRIVEX.Units.eLANETYPE, byte>();
                targets.Add(LANRIVEX.Units.eLANETYPE.CENTER, this.laneCenterTarget);
                targets.Add(LANRIVEX.Units.eLANETYPE.LEFT, this.laneLeftTarget);
                targets.Add(LANRIVEX.Units.eLANETYPE.RIGHT, this.laneRightTarget);
                return targets;
            }
        }

        /// <summary>
        /// Also rebuilt on every read, but the values are the same ProtocolSkill references the
        /// fields hold. Changing a skill taken from the dictionary therefore changes this message.
        /// </summary>
        public Dictionary<LANRIVEX.Units.eLANETYPE, ProtocolSkill> SelectedCommands
        {
            get
            {
                Dictionary<LANRIVEX.Units.eLANETYPE, ProtocolSkill> cmds = new Dictionary<LANRIVEX.Units.eLANETYPE, ProtocolSkill>();
                cmds.Add(LANRIVEX.Units.eLANETYPE.CENTER, this.laneCenterSkillData);
                cmds.Add(LANRIVEX.Units.eLANETYPE.LEFT, this.laneLeftSkillData);
                cmds.Add(LANRIVEX.Units.eLANETYPE.RIGHT, this.laneRightSkillData);
                return cmds;
            }
        }
        #endregion
        
        
        #region コンストラクタ
        /// <summary>
        /// Allocates the damage info and all three skills so a sender can fill and pack the message
        /// without null checks.
        /// </summary>
        public ProtocolPushTurnEnd()
        {
            this.damageInfo =  new ProtocolDamageInfo();
            this.laneCenterSkillData = new ProtocolSkill();
            this.laneLeftSkillData = new ProtocolSkill();
            this.laneRightSkillData = new ProtocolSkill();
        }

        /// <summary>
        /// Allocates nothing itself; Unpack creates the damage info and the three skills as it
        /// reads them.
        /// </summary>
        public ProtocolPushTurnEnd(byte[] pd) : base(pd)
        {

        }
        #endregion

        #region Override
        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {

            this.pid = (ushort) PID.PushTurnEnd;

            pack.PackU8(this.turn);

            // Damage info sits between the turn byte and the faint flags. Its Unpack must consume
            // exactly what its Pack wrote, or every field after it is read from the wrong offset.
            this.damageInfo.Pack(pack);

            pack.PackBool(this.isFaintOccurred);

            pack.PackBool(this.isFaintChanceAfterUserAttack);

            pack.PackBool(this.isFaintChanceAfterEnemyDot);

            pack.PackU8(this.faintScene);

            pack.PackU8(this.bossDirection);

            pack.PackU8(this.laneCenterTarget);

            pack.PackU8(this.laneLeftTarget);

            pack.PackU8(this.laneRightTarget);

            // Skills are written center, left, right, matching the target bytes above, and Unpack
            // reads them in the same sequence.
            this.laneCenterSkillData.Pack(pack);

            this.laneLeftSkillData.Pack(pack);

            this.laneRightSkillData.Pack(pack);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {

            this.turn = unpack.GetU8();

            this.damageInfo =  new ProtocolDamageInfo();
            this.damageInfo.Unpack(unpack);

            this.isFaintOccurred = unpack.GetBool();

            this.isFaintChanceAfterUserAttack = unpack.GetBool();

            this.isFaintChanceAfterEnemyDot = unpack.GetBool();

            this.faintScene = unpack.GetU8();

            this.bossDirection = unpack.GetU8();

            this.laneCenterTarget = unpack.GetU8();

            this.laneLeftTarget = unpack.GetU8();

            this.laneRightTarget = unpack.GetU8();

            // Each skill is created anew before unpacking, so nothing from an earlier read carries
            // over.
            this.laneCenterSkillData =  new ProtocolSkill();
            this.laneCenterSkillData.Unpack(unpack);

            this.laneLeftSkillData =  new ProtocolSkill();
            this.laneLeftSkillData.Unpack(unpack);

            this.laneRightSkillData =  new ProtocolSkill();
            this.laneRightSkillData.Unpack(unpack);
        }
        #endregion
    }
}
