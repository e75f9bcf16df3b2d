/*
 * Treats one breakable part of a boss as a unit of its own, whose visuals live inside the parent
 * monster's object hierarchy. LateUpdate runs a small state machine. It goes from PREPARE to
 * WAITING, and after Birth from SPAWN to IDLE. Once idle, the part copies the parent's spawn and
 * death motions. Damage and DoT lower the part's own HP, while commands, fighting status and the
 * break motion go to the parent. For spare-type parts, an intact object and a broken object are
 * swapped on break and swapped back on rebirth.
 */
namespace LANRIVEX.Units
{
    using System;
    using UnityEngine;
    using LANRIVEX.Tables;
    using LANRIVEX.Task;
    using LANRIVEX.Managers;
    using Object = UnityEngine.Object;

    /// <summary>
    /// RegionOnly MOdel
    /// </summary>
    public class RegionModel : MonsterModel
    {
        /// <summary>
        /// 親のMonsterModel
        /// </summary>
        protected MonsterModel parentModel;

        /// <summary>
        /// スペアオブジェクト.
        /// </summary>
        protected Transform[] spareObject;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegionModel( eLANETYPE lane, byte localNpcId, Npc record, UnitModel parent )
            : base( lane, localNpcId, record )
        {
            LocalNpcID = localNpcId;
            this.record = record;
            Param.SetMonsterParam( this.record );
            // The cast throws if the parent is not a MonsterModel. Birth and Spawn then read
            // parentModel.UnitObject, so the parent's model must exist before they run.
            parentModel = (MonsterModel)parent;
        }

        /// <summary>
        /// 主体となるオブジェクトのロード開始
        /// </summary>
        protected override void Prepare()
        {
            // A part loads nothing of its own. It stays WAITING, which LateUpdate skips, until the
            // public Birth call moves it to SPAWN.
            State = eUNITSTATE.WAITING;
        }

        /// <summary>
        /// 誕生準備
        /// </summary>
        public override void Birth()
        {
            // ノードを探してセットする
            Transform[] childs = parentModel.UnitObject.GetComponentsInChildren<Transform>();

            // 対象コライダーの名前
            string findname = "hit" + LocalNpcID.ToString().Substring( LocalNpcID.ToString().Length - 1);
            // Only the last digit of the local ID is used, so ID 23 gives "hit3". A matching child
            // becomes the region, target, launch and body node at once. Dictionary.Add throws on a
            // repeated key, so each searched name may appear only once under the parent.
            foreach ( Transform child in childs )
            {
                // コライダーがレガシー式の名前になった
                if (child.name == findname)
                {
                    _NodeTransforms.Add( eMODELNODES.REGION, child );
                    _NodeTransforms.Add( eMODELNODES.REGION_TARGET, child );
                    _NodeTransforms.Add( eMODELNODES.PROJECTILE_LAUNCH, child );
                    _NodeTransforms.Add( eMODELNODES.BODY, child );
                }

                // ボスの部位探査
                switch ( child.name )
                {
                    case "root":
                        _NodeTransforms.Add( eMODELNODES.FOOT, child );
                        break;
                    case "hit_head":
                        _NodeTransforms.Add( eMODELNODES.HEAD, child );
                        break;
                }
            }

            // UnitObject becomes the matched child itself. Its setter therefore attaches a
            // UnitModelComponent to that child, and Delete later destroys that child inside the
            // parent's model.
            UnitObject = GetNodeTransform( eMODELNODES.BODY ).gameObject;

            State = eUNITSTATE.SPAWN;
        }

        /// <summary>
        /// 出現
        /// </summary>
        protected override void Spawn()
        {
            // With ID 23, this finds "Parts_3_0" and "Parts_3_1" directly under the parent's root.
            // The second one starts hidden and is shown only when the part breaks.
            if ( Param.NpcType == eNPCTYPE.REGION_SPARE )
            {
                spareObject = new Transform[2];
                spareObject[0] = parentModel.UnitObject.transform
                    .Find("Parts_" + LocalNpcID.ToString().Substring(LocalNpcID.ToString().Length -1, 1) + "_0");
                spareObject[1] = parentModel.UnitObject.transform
                    .Find("Parts_" + LocalNpcID.ToString().Substring(LocalNpcID.ToString().Length - 1, 1) + "_1");

                if ( spareObject[1] != null )
                {
                    spareObject[1].gameObject.SetActive( false );
                }
            }

            State = eUNITSTATE.IDLE;
        }

        /// <summary>
        /// ダメージを受ける
        /// </summary>
        /// <param name="damage"></param>
        public override uint Damaged( uint damage )
        {
            // ダメージが0ならなにもしない
            if ( damage == 0 )
            {
                return 0;
            }

            // ダメージを受けてHPを減らす
            uint realdamage = Param.Damaged( damage );

            // 死亡判定
            if ( Param.Hp <= 0 )
            {
                // At zero HP the part enters DYING. LateUpdate deletes it only after its state has
                // become DEAD.
                Dying();
            }

            return realdamage;
        }

        /// <summary>
        /// 死にかけ開始
        /// </summary>
        public override void Dying()
        {
            Param.Dead();
            this.State = eUNITSTATE.DYING;
        }

        /// <summary>
        /// 死ぬ
        /// </summary>
        protected override void Die()
        {
            State = eUNITSTATE.DEAD;
        }

        /// <summary>
        /// ユーザーの行動
        /// </summary>
        /// <param name="command"></param>
        public override void UseCommand( LANRIVEX.Task.Command command )
        {
            // Commands act on the parent, so a part performs no actions of its own.
            parentModel.UseCommand( command );
        }

        /// <summary>
        /// 常に実行する処理
        /// </summary>
        public override void LateUpdate()
        {
            switch ( State )
            {
                case eUNITSTATE.PREPARE:
                    Prepare();
                    break;
                case eUNITSTATE.DEAD:
                    Delete();
                    break;
                case eUNITSTATE.WAITING:
                case eUNITSTATE.EXPIRE:
                    break;
                case eUNITSTATE.SPAWN:
                    Spawn();
                    break;
                default:
                    // In IDLE, DYING and any other unlisted state, the part follows the parent's
                    // current motion. A parent SPAWN motion re-runs Spawn unless the part is
                    // already IDLE. A parent DIE motion starts Dying only from IDLE, so a part
                    // that is already dying is not started again.
                    switch (parentModel.m_motion.GetNowMotion())
                    {
                        case eUNITMOTION.SPAWN:
                            if ( this.State != eUNITSTATE.IDLE )
                            {
                                Spawn(); // 自分も出現させる
                            }
                            break;
                        case eUNITMOTION.DIE:
                            if ( this.State == eUNITSTATE.IDLE )
                            {
                                Dying(); // 自分も死なせようとしてみる
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// 戦闘開始
        /// </summary>
        public override void Fighting()
        {
        }

        /// <summary>
        /// 部位破壊
        /// </summary>
        /// <param name="isAnim">部位破壊アニメを再生するかどうか</param>
        public override void RegionBreak( bool isAnim )
        {
            // 部位破壊時の効果音
            G.audioManager.PlaySE( 2011, eSOUNDPRIORITY.BATTLE_SE );

            // The knockout motion plays only when asked for and the parent is in a normal motion.
            // Otherwise only the sound, the spare swap and the break flag change.
            if ( ( isAnim ) && (parentModel.IsNormalMotion() ) )
            {
                // 部位破壊モーションさせる
                parentModel.m_motion.Play( eUNITMOTION.KNOCKOUT, 0.25f );
            }

            // HPを消して部位破壊エフェクトを表示
            if (Param.NpcType == eNPCTYPE.REGION_SPARE)
            {
                // spareObject is filled only in Spawn, so this path expects Spawn to have run for
                // this part.
                if (spareObject[0] != null)
                {
                    spareObject[0].gameObject.SetActive(false);
                }
				// 無いこともあるので対策
                if ( (this.spareObject.Length >= 2) && (spareObject[1] != null) )
                {
                    spareObject[1].gameObject.SetActive( true );
                }
            }
            isBreakEffect = true;
        }

        /// <summary>
        /// ダメージを受ける(DoT用)
        /// MaxDoTDamage制限を行なわない
        /// </summary>
        /// <param name="damage"></param>
        public override uint Dot( uint damage )
        {
            // ダメージが0ならなにもしない
            if ( damage == 0
                || Param.Hp <= 0 )
            {
                // Unlike Damaged, a DoT never calls Dying here. A part already at zero HP takes no
                // further DoT and reports 0.
                return 0;
            }

            // ダメージを受けてHPを減らす
            uint realdamage = Param.Dot( damage );

            return realdamage;
        }

        /// <summary>
        /// 現在戦闘中か？
        /// </summary>
        public override bool IsFighting()
        {
            // Fighting status comes from the parent and is true while its motion component reports
            // playing.
            return parentModel.m_motion.IsPlaying();
        }

        /// <summary>
        /// 復活
        /// </summary>
        public override void Rebirth( uint hp, uint maxhp )
        {
			TriLogger.Log( "rebirth:" + this.LocalNpcID + "," + hp + "," + maxhp );
            // Rebirth goes straight back to IDLE without re-running Spawn. It shows the intact
            // spare object again, hides the broken one and clears the break flag.
            Param.Rebirth( hp, maxhp );

            // スポアを復元
            if ( Param.NpcType == eNPCTYPE.REGION_SPARE )
            {
                if ( spareObject[0] != null )
                {
                    spareObject[0].gameObject.SetActive( true );
                }
                if ( spareObject[1] != null )
                {
                    spareObject[1].gameObject.SetActive( false );
                }
            }
            isBreakEffect = false;
            State = eUNITSTATE.IDLE;
        }
    }
}
