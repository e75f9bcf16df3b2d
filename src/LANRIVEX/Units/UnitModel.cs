namespace LANRIVEX.Units
{
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;
    using LANRIVEX.Managers;
    using LANRIVEX.Tables;
    using LANRIVEX.Task;

    /// <summary>
    /// ユニットモデル
    /// </summary>
    public abstract class UnitModel
    {
        // 表示されているか
        protected bool showAtCreated;

        /// <summary>
        /// 実行中のコマンド
        /// </summary>
        protected LANRIVEX.Task.Command m_command;

        /// <summary>
        /// ターゲット位置
        /// </summary>
        public byte TargetPos;

        /// <summary>
        /// アリーナでの位置
        /// </summary>
        public Vector3 ArenaPosition;

        /// <summary>
        /// アリーナでの間隔
        /// </summary>
        public LANRIVEX.Task.eARENA_INTERVAL ArenaInterval;

        /// <summary>
        /// 歩行時間
        /// </summary>
        protected float m_walktime;

        /// <summary>
        /// 部位破壊エフェクト表示中か
        /// </summary>
        public bool isBreakEffect;

        /// <summary>
        /// 戦闘中モデル差し替えが呼ばれたか
        /// </summary>
        protected bool isCallFightingShift;

        /// <summary>
        /// Every model starts in PREPARE with an empty mask and a fresh UnitParam. Subclass
        /// constructors run after this point.
        /// </summary>
        public UnitModel( eLANETYPE lane )
        {
            Lane = lane;
            State = eUNITSTATE.PREPARE;
            Mask = 0;
            Param = new UnitParam();
        }

        /// <summary>
        /// 位置
        /// </summary>
        public eLANETYPE Lane { get; set; }

        /// <summary>
        /// 状態
        /// </summary>
        public eUNITSTATE State { get; set; }

        /// <summary>
        /// ローカルNPC ID
        /// </summary>
        public byte LocalNpcID { get; protected set; }

        /// <summary>
        /// パラメータ
        /// </summary>
        public UnitParam Param { get; protected set; }

        /// <summary>
        /// マスクビットフラグ
        /// </summary>
        public byte Mask { get; protected set; }

        /// <summary>
        /// コンポーネント.
        /// </summary>
        public UnitModelComponent ModelComponent { get; protected set; }

        /// <summary>
        /// モデル.
        /// </summary>
        private GameObject _unitObject = null;

        /// <summary>
        /// モデル.
        /// </summary>
        public GameObject UnitObject
        {
            get
            {
                // モデルリザレクションで対象となる
                return _unitObject;
            }

            // Each non-null assignment adds another UnitModelComponent to the object and replaces
            // ModelComponent. Assigning null keeps the previous ModelComponent.
            protected set
            {
                if ( value != null )
                {
                    ModelComponent = value.AddComponent<UnitModelComponent>();
                }
                _unitObject = value;
            }
        }

        /// <summary>
        /// エフェクト呼出: 打撃エフェクトID参照
        /// E_GUILD_RAID_TARGET_HIT
        /// </summary>
        /// <returns></returns>
        public virtual ushort WeaponLaunchEffecId()
        {
            return 0;
        }

        /// <summary>
        /// エフェクト呼出: 飛翔エフェクトID参照
        /// E_GUILD_RAID_TARGET_HIT
        /// </summary>
        /// <returns></returns>
        public virtual ushort WeaponProjectileEffecId()
        {
            return 0;
        }

        /// <summary>
        /// エフェクト呼出: 対象エフェクトID参照
        /// E_GUILD_RAID_TARGET_HIT
        /// </summary>
        /// <returns></returns>
        public virtual ushort WeaponTargetEffecId()
        {
            return 0;
        }

        /// <summary>
        /// サウンド再生: 発射SE再生
        /// E_GUILD_WEAPON_SE
        /// </summary>
        public virtual void WeaponLaunchSE()
        {
        }

        /// <summary>
        /// モデルの有するエレメント属性を返す。
        /// </summary>
        /// <returns></returns>
        public virtual eSUBATTRIBUTE GetElement()
        {
            return eSUBATTRIBUTE.NONE;
        }

        /// <summary>
        /// 与えられたエレメントが弱点を付いているかどうかを調べる
        /// </summary>
        /// <param name="element">調べる属性</param>
        /// <returns>当てはまるかどうか</returns>
        public virtual bool IsWeakElement( eSUBATTRIBUTE element )
        {
            return false;
        }

        /// <summary>
        /// 耐性を持っているかを調べる
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual bool IsResistElement( eSUBATTRIBUTE element )
        {
            return false;
        }

        /// <summary>
        /// ○番目の武器の「疲労加算値」は？
        /// </summary>
        /// <returns></returns>
        public virtual byte GetWeaponTired()
        {
            return 0;
        }

        /// <summary>
        /// ○番目の武器の「ダメージ加算値」「ダメージ増幅値」を取得
        /// </summary>
        /// <param name="effecttype"></param>
        /// <param name="damages"></param>
        public virtual void GetWeaponFeature( eEFFECTTYPE effecttype, CommandSkill damages )
        {
        }

        /// <summary>
        /// UnitModelが持っているMonoBehaviourのコルーチンを実行する
        /// </summary>
        protected IEnumerator modelLoadProgress { get; set; }
        /// <summary>
        /// Model-load coroutines run on the data load manager, not on the unit, so they keep
        /// running after the unit's object is destroyed unless they are stopped.
        /// </summary>
        protected MonoBehaviour CoroutineExecutioner
        {
            get { return G.dataloadManager; }
        }
        protected void StartModelLoadCoroutine( IEnumerator loadingProgress )
        {
            modelLoadProgress = loadingProgress;
            CoroutineExecutioner.StartCoroutine( modelLoadProgress );
        }
        private void StopModelLoadCoroutine()
        {
            // Stopping is skipped when the manager no longer exists. In that case
            // modelLoadProgress stays set.
            if ( modelLoadProgress != null && G.ExistDataLoadManager() )
            {
                CoroutineExecutioner.StopCoroutine( modelLoadProgress );
                modelLoadProgress = null;
            }
        }

        /// <summary>
        /// ボーン情報を取得する
        /// </summary>
        /// <param name="node">ボーン情報にアクセスするキー</param>
        /// <returns></returns>
        public virtual Transform GetNodeTransform( eMODELNODES node )
        {
            // ボーンが見つからなかったら、もしくはnodeに対応するボーンがなかったらリニアに探索
            if ( !_NodeTransforms.ContainsKey( node ) )
            {
                // If the requested node is missing, BODY is used; if BODY is missing too, the
                // model root is used. The root lookup needs UnitObject to be set.
                return ( !_NodeTransforms.ContainsKey( eMODELNODES.BODY ) )
                    ? UnitObject.transform
                    : _NodeTransforms[eMODELNODES.BODY];
            }
            return _NodeTransforms[node];
        }

        /// <summary>
        /// モデルのボーン情報を記録する
        /// keyに対応するボーンのTransform
        /// </summary>
        protected Dictionary<eMODELNODES, Transform> _NodeTransforms = new Dictionary<eMODELNODES, Transform>();

        /// <summary>
        /// 使用スキルを登録する
        /// </summary>
        protected void RegesterSkill( ushort skillid )
        {
            usingSkills.Add( new Skill( skillid ) );
        }

        /// <summary>
        /// スキルを取得する
        /// </summary>
        /// <param name="skillid"></param>
        /// <returns></returns>
        protected Skill GetSkill( ushort skillid )
        {
            // Skills are cached per id, so repeated lookups return the same instance.
            // RegesterSkill adds without this check and can create duplicates.
            Skill skill = usingSkills.Find( item => { return item.skill_id == skillid; } );
            if ( skill == null )
            {
                skill = new Skill( skillid );
                if ( skill != null )
                {
                    usingSkills.Add( skill );
                }
            }
            return skill;
        }

        /// <summary>
        /// スキルリスト
        /// </summary>
        private List<Skill> usingSkills = new List<Skill>();

        /// <summary>
        /// モデルの状態チェック
        /// </summary>
        /// <param name="isTurnStart">ターン開始時にはTURN_PARAM（ターンパラメータ）を返す</param>
        public abstract CharacterMaskEffect CheckMask( bool isTurnStart );

        /// <summary>
        /// //戦闘中か
        /// </summary>
        public abstract bool IsFighting();

        /// <summary>
        /// ノーマルモーション中か
        /// </summary>
        public abstract bool IsNormalMotion();

        /// <summary>
        /// モデルの状態を変更。(アイドル以外では再生が止まったり等があります)
        /// 変更した場合は、アイドルに戻すには自分で対応する必要がある。
        /// </summary>
        public abstract void SetIdleMotion( eUNITMOTION motionid );

        /// <summary>
        /// アイドルモーションを取得する。(再生中モーションとは異なる)
        /// </summary>
        public abstract eUNITMOTION GetIdleMotion();

        /// <summary>
        /// 影を表示する
        /// </summary>
        public abstract void SetShadow();

        /// <summary>
        /// 準備
        /// </summary>
        protected abstract void Prepare();

        /// <summary>
        /// ロードが終了して誕生モーション再生が可能になった時呼ばれる
        /// </summary>
        protected abstract void Spawn();

        /// <summary>
        /// ロードが終了して誕生モーション再生が可能になった時呼ばれる
        /// </summary>
        public abstract void Birth();

        /// <summary>
        /// 戦闘場面へ
        /// </summary>
        public abstract void Fighting();

        /// <summary>
        /// 瀕死開始
        /// </summary>
        public abstract void Dying();

        /// <summary>
        /// 死んだ
        /// </summary>
        protected abstract void Die();

        /// <summary>
        /// ダメージを受ける
        /// </summary>
        /// <param name="damage">ダメージ数値</param>
        public abstract uint Damaged( uint damage );

        /// <summary>
        /// 回復する
        /// </summary>
        /// <param name="healpoint">回復量</param>
        public abstract void Healed( uint healpoint );

        /// <summary>
        /// DOT
        /// </summary>
        /// <param name="damage">ダメージ数値</param>
        public abstract uint Dot( uint damage );

        /// <summary>
        /// HOT
        /// </summary>
        /// <param name="healpoint">回復量</param>
        public abstract void Hot( uint healpoint );

        /// <summary>
        /// バフを付与する。
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="turn"></param>
        /// <param name="isTarget"></param>
        public abstract void AddBuff( eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel );

        /// <summary>
        /// デバフを付与する。
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="turn"></param>
        /// <param name="isTarget"></param>
        public abstract void AddDeBuff( eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel );

        /// <summary>
        /// バフを切る。
        /// </summary>
        /// <param name="buffs"></param>
        public abstract void BuffOff( List<CommandSkillShieldInfo> buffs );

        /// <summary>
        /// デバフを切る。
        /// </summary>
        /// <param name="effect"></param>
        public abstract void DeBuffOff( eEFFECTTYPE effect );

        /// <summary>
        /// バフの残ターンを減らす。
        /// </summary>
        public abstract void UpdateBuff();

        /// <summary>
        /// デバフの残ターンを減らす。
        /// </summary>
        public abstract void UpdateDeBuff();

        /// <summary>
        /// バフをチェックする。
        /// リミットが0になったものを返す。
        /// </summary>
        /// <returns></returns>
        public abstract void CheckBuff( List<Buff> buffs );

        /// <summary>
        /// デバフをチェックする。
        /// リミットが0になったものを返す。
        /// </summary>
        /// <returns></returns>
        public abstract void CheckDeBuff( List<DeBuff> debuffs );

        /// <summary>
        /// とどめを刺される。
        /// </summary>
        public abstract void FinishBlow();

        /// <summary>
        /// 常に実行する処理
        /// </summary>
        public abstract void LateUpdate();

        /// <summary>
        /// シールドを切る。
        /// </summary>
        /// <param name="effect"></param>
        public abstract void ShieldOff( eEFFECTTYPE effect );

        /// <summary>
        /// シールドを付与する。
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="turn"></param>
        /// <param name="uncancel"></param>
        public abstract void AddShield( eEFFECTTYPE effect, byte turn, bool uncancel );

        /// <summary>
        /// ゲームに参加しているか
        /// </summary>
        public bool IsInGame()
        {
            // A model whose object exists but is hidden counts as in game whatever its state, even
            // PREPARE or WAITING.
            if ( UnitObject != null && !UnitObject.activeSelf )
            {
                return true;
            }
            if ( State == eUNITSTATE.PREPARE || State == eUNITSTATE.WAITING )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 生きているか
        /// </summary>
        public bool IsAlive()
        {
            // SPAWN counts as alive even before an object exists or while it is hidden. IDLE
            // counts only with an active object.
            if ( ( UnitObject != null && UnitObject.activeSelf && State == eUNITSTATE.IDLE )
                || State == eUNITSTATE.SPAWN )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 死んでいるか
        /// </summary>
        public bool IsDead()
        {
            // 復活シールド持ちは死んでいない
            if ( Param.IsBuff( eEFFECTTYPE.SHIELD_REBIRTH ) )
            {
                // A rebirth shield overrides the state, so a unit in DYING, DEAD or EXPIRE still
                // reports not dead while the buff is present.
                return false;
            }
            if ( State == eUNITSTATE.DYING || State == eUNITSTATE.DEAD || State == eUNITSTATE.EXPIRE )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 行動中か
        /// </summary>
        public bool IsAction()
        {
            if ( IsAlive() && IsFighting() )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ＜＜＜＜＜　ここから下の処理は演出注意！
        /// </summary>

        /// <summary>
        /// キャラクターモデルを表示する。
        /// </summary>
        public void Show()
        {
            // The flag is recorded even when no object exists yet.
            showAtCreated = true;
            if ( UnitObject && !UnitObject.activeSelf )
            {
                UnitObject.SetActive( true );
            }
        }

        /// <summary>
        /// キャラクターモデルを非表示にする。
        /// </summary>
        public void Hide()
        {
            // The flag is recorded even when no object exists yet.
            showAtCreated = false;
            if ( UnitObject && UnitObject.activeSelf )
            {
                UnitObject.SetActive( false );
            }
        }

        /// <summary>
        /// モデルを削除する。
        /// </summary>
        public virtual void Delete()
        {
            // 既にオブジェクトが削除されていた場合にMissingReferenceExceptionが発生するため
            if ( UnitObject != null )
            {
                // Destroy takes effect at the end of the frame, so UnitObject still holds the
                // object until then.
                GameObject.Destroy( UnitObject );
            }
            // The load coroutine is stopped after the destroy call and before the state becomes
            // EXPIRE, so a load still running cannot continue on an expired model.
            StopModelLoadCoroutine();
            State = eUNITSTATE.EXPIRE;
        }

        /// <summary>
        /// 戦闘開始時の準備。(コマンドを受け付けるなど)
        /// </summary>
        public virtual void BattleStart()
        {
        }

        /// <summary>
        /// HP条件CUTIN
        /// </summary>
        public virtual void CheckDying()
        {
        }

        /// <summary>
        /// ボス専用
        /// </summary>
        public virtual uint BossDamaged( uint damage )
        {
            return 0;
        }

        /// <summary>
        /// ボス専用
        /// </summary>
        public virtual uint BossDot( uint damage )
        {
            return 0;
        }

        /// <summary>
        /// 4割ダメージ中か
        /// </summary>
        public virtual bool IsTear()
        {
            return false;
        }

        /// <summary>
        /// ダメージ補正.
        /// </summary>
        public virtual Damage.eDAMAGESCALE GetMarkDamageScale( LANRIVEX.Tables.eMARKCATEGORY mark )
        {
            return Damage.eDAMAGESCALE.NORMAL;
        }

        /// <summary>
        /// ダメージ補正リストを取得
        /// </summary>
        /// <returns></returns>
        public virtual LinkedList<LANRIVEX.Tables.eMARKCATEGORY> GetMarkDamageScaleList()
        {

            return new LinkedList<LANRIVEX.Tables.eMARKCATEGORY>();
        }

        /// <summary>
        /// ユーザーの行動
        /// </summary>
        /// <param name="command"></param>
        public virtual void UseCommand( LANRIVEX.Task.Command command )
        {
        }

        /// <summary>
        /// [ティアスキル] ユーザーの行動
        /// </summary>
        /// <param name="command"></param>
        public virtual void UseTierSkill( LANRIVEX.Task.Command command )
        {
        }

        /// <summary>
        /// 自分の武器がリロードされる
        /// たとえば庇護持ちが武器を手放し、持ち主が次のターンで武器を持てるようになる
        /// </summary>
        public virtual void WeaponReady()
        {
        }

        /// <summary>
        /// 敵専用
        /// </summary>
        /// <param name="motionid"></param>
        public virtual void Walk( eUNITMOTION motionid, float walktime )
        {
        }

        /// <summary>
        /// 復活
        /// </summary>
        public virtual void Rebirth( uint hp, uint maxhp )
        {
        }

        /// <summary>
        /// 撤退する
        /// </summary>
        public virtual void Escape()
        {
        }

        /// <summary>
        /// Damageから疲労チェック
        /// </summary>
        public virtual byte GetAddTired( uint damage, uint maxhp, bool isHalf )
        {
            return 0;
        }

        public virtual void AddTired( byte tired )
        {
        }

        /// <summary>
        /// 気絶中か？
        /// </summary>
        public virtual bool IsFaint()
        {
            return false;
        }

        /// <summary>
        /// 気絶し始め
        /// </summary>
        public virtual void StartFaint()
        {
        }

        public virtual void Faint()
        {
        }

        /// <summary>
        /// 呪言の時
        /// </summary>
        public virtual void Meance()
        {

        }

        /// <summary>
        /// 連続攻撃
        /// </summary>
        public virtual void ComboSkill()
        {

        }

        /// <summary>
        /// ジャスト攻撃のチャージ前モーション再生
        /// </summary>
        /// <param name="motionid"></param>
        public virtual void Charge( eUNITMOTION motionid )
        {

        }

        /// <summary>
        /// チャージをキャンセルする
        /// </summary>
        public virtual void ChargeCancel()
        {

        }

        /// <summary>
        /// ティア変更
        /// </summary>
        public virtual void TierChange()
        {

        }

        /// <summary>
        /// 敵専用　部位破壊時に呼ばれる
        /// </summary>
        /// <param name="isAnim">部位破壊アニメを再生するかどうか</param>
        public virtual void RegionBreak( bool isAnim )
        {
        }

        /// <summary>
        /// 庇護中かどうか
        /// </summary>
        public virtual bool IsGuardPose()
        {
            return false;
        }

        public virtual void GuardPose()
        {
        }

        public virtual void GuardDamage( uint damage )
        {
        }

        public virtual void GuardOut()
        {
        }

        /// <summary>
        /// 勝利時
        /// </summary>
        public virtual void Win()
        {
        }

        /// <summary>
        /// 戦闘中モデル差し替え
        /// </summary>
        protected virtual void FightingShift()
        {
        }

        /// <summary>
        /// Objectの文字列化
        /// </summary>
        public override string ToString()
        {
            return string.Format( "[{0}: LocalNpcID={1}]", GetType().Name, LocalNpcID );
        }

        /// <summary>
        /// プレイヤーのレーンから攻撃対象にできるかどうか
        /// </summary>
        /// <param name="playerlane">プレイヤーのレーン</param>
        /// <returns>対象にできるかどうか</returns>
        public bool isTarget( eLANETYPE playerlane )
        {
            // Targetable is evaluated once for the log and again for the result, so it must not
            // change state.
            G.AddDebugLog( "id:" + LocalNpcID + ",player:" + playerlane + ",enemy:" + Lane
                          + "," + Damage.Util.Targetable( (byte)playerlane, (byte)Param.ReachLane, (byte)Lane ) );
            return Damage.Util.Targetable( (byte)playerlane, (byte)Param.ReachLane, (byte)Lane );
        }

        /// <summary>
        /// エフェクト呼出要求時のコールバック
        /// </summary>
        /// <param name="effectid"></param>
        /// <param name="scale"></param>
        protected virtual void EffectCallback( ushort effectid, EffectScale scale )
        {
			TriLogger.Log( "Call Effect:" + this.LocalNpcID + "," + effectid + "," + scale);
            // G.g_stageTask must be non-null here; AbsolutePos shows it can be null in some
            // sessions. UnitObject must be set as well.
            G.g_stageTask.m_effectManager.AddEffect( new EffectArgs( effectid, this, UnitObject.transform.eulerAngles, scale ) );
        }

        /// <summary>
        /// 画面シェイク要求時のコールバック
        /// </summary>
        /// <param name="shakeid"></param>
        protected virtual void CameraShakeCallback( eCAMERASHAKE shakeid )
        {
			TriLogger.Log( "Call Shake:" + this.LocalNpcID + "," + shakeid);
            G.g_stageTask.CameraShake( shakeid );
        }

        /// <summary>
        /// 影の表示非表示を設定
        /// </summary>
        /// <param name="flag"></param>
        public void SetShadowActive( bool flag )
        {
            // This throws when UnitObject is null. Only a missing ShadowComponent returns quietly.
            var ms = this.UnitObject.GetComponent<ShadowComponent>();
            if ( ms == null )
            {
                return;
            }
            ms.SetActive( flag );
        }

        /// <summary>
        /// ゲームボディサイズを獲得
        /// </summary>
        /// <returns></returns>
        public Vector3 GetSphereSize()
        {
            // GetNodeTransform can return the model root, so null here generally means no BODY
            // node and no root to fall back to.
            if ( GetNodeTransform( eMODELNODES.BODY ) == null )
            {
                return Vector3.one;
            }

            return GetNodeTransform( eMODELNODES.BODY ).transform.localScale;
        }

        /// <summary>
        /// バフ情報登録
        /// </summary>
        /// <param name="buffs"></param>
        public void SetBuffs( System.Collections.Generic.IList<Damage.BuffAndDebuffParameter> buffs )
        {
            this.Param.SetBuffs( buffs );
        }

        /// <summary>
        /// デバフ情報登録
        /// </summary>
        /// <param name="debuffs"></param>
        public void SetDebuffs( System.Collections.Generic.IList<Damage.BuffAndDebuffParameter> debuffs )
        {
            this.Param.SetDebuffs( debuffs );
        }

        /// <summary>
        /// 戦神演舞中の神魔レイヤー変更
        /// </summary>
        /// <param name="model"></param>
        /// <param name="shadow"></param>
        public virtual void SetLayerForArena( ChangeLayer.eLAYER model, ChangeLayer.eLAYER shadow )
        {

        }

        /// <summary>
        /// 弱点時のみ破壊できる部位か
        /// </summary>
        public virtual void CheckBreakStat()
        {

        }

        /// <summary>
        /// 弱点状態中かどうか
        /// </summary>
        /// <returns></returns>
        public bool IsWeakStat()
        {
            // Only FATAL, VITAL and WEAK count as a weak state; any other value counts as not
            // weak.
            return ( this.Param.NowWeakStat == eWEAKNESSSTAT.FATAL
                || this.Param.NowWeakStat == eWEAKNESSSTAT.VITAL
                || this.Param.NowWeakStat == eWEAKNESSSTAT.WEAK );
        }
    }
}
