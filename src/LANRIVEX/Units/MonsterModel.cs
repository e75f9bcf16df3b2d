/*
 * Represents one enemy unit in battle, built from an Npc table record. The model is either cloned
 * from an already loaded object in the constructor, or loaded asynchronously when LateUpdate finds
 * the unit in the PREPARE state. Once the model exists, InitializeMotionAndShadow creates the
 * MonsterMotion, hooks its callbacks and maps named child transforms to model nodes. LateUpdate
 * then acts as the per-frame state machine: it advances spawn, death and faint animations and
 * falls back to the idle motion. Damage, heal and buff calls update Param and refresh the enemy HP
 * and buff displays, while boss-only paths handle tiredness, fainting, tier changes, masks and the
 * angry icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LANRIVEX.Units
{
    public class MonsterModel : UnitModel
    {
        /// <summary>
        /// Keys for Breaks, matched to model children named "Break0", "Break1" and "Break2".
        /// </summary>
        protected enum eBreakType : byte
        {
            BREAK0,
            BREAK1,
            BREAK2
        }

        /// <summary>
        /// Npc table row for this unit; it supplies model ids, scale, element, per-mark damage
        /// scales and tiredness values.
        /// </summary>
        public Tables.Npc record;
        public MonsterMotion m_motion;
        /// <summary>
        /// Filled by InitializeMotionAndShadow from the model's Break children; Dictionary.Add
        /// throws if two children share the same Break name.
        /// </summary>
        protected Dictionary<eBreakType, GameObject> Breaks = new Dictionary<eBreakType, GameObject>();
        /// <summary>
        /// Handle of the current tier loop effect from the effect manager, with 0 meaning none;
        /// SetFaint and TierChange remove it and reset it to 0 before any new one is added.
        /// </summary>
        ushort m_LoopEffectID = 0;

        /// <summary>
        /// Passed to InitializeMotionAndShadow when the model finishes loading asynchronously; only
        /// the constructor without a local NPC id turns it off.
        /// </summary>
        bool isShadow = true;

        /// <summary>
        /// Builds the unit without a model; UnitObject and m_motion stay unset until Prepare's
        /// coroutine finishes, so members that use m_motion must not run before then.
        /// </summary>
        public MonsterModel(eLANETYPE lane, byte localNpcId, Tables.Npc record)
            : base(lane)
        {
            this.LocalNpcID = localNpcId;
            this.record = record;

            Param.SetMonsterParam(record);
        }

        //ロード済みユニットから作成した場合
        bool preperSterted = false;
        /// <summary>
        /// Clones an already loaded prefab instead of loading one, then multiplies its scale by
        /// record.scaleFloat; for example, a scale of (1,1,1) with scaleFloat 1.5 becomes
        /// (1.5,1.5,1.5). Setting preperSterted makes Prepare skip the asynchronous load, so the
        /// clone is never replaced.
        /// </summary>
        public MonsterModel(eLANETYPE lane, byte localNpcId, Tables.Npc record, GameObject unitObject)
            : base(lane)
        {
            this.LocalNpcID = localNpcId;
            this.record = record;

            Param.SetMonsterParam(record);

            UnitObject = GameObject.Instantiate(unitObject) as GameObject;
            UnitObject.transform.localScale = UnitObject.transform.localScale * record.scaleFloat;
            InitializeMotionAndShadow(true);
            preperSterted = true;
        }


        /// <summary>
        /// Leaves LocalNpcID at its default value and disables the shadow; the model is still
        /// loaded later through Prepare.
        /// </summary>
        public MonsterModel(eLANETYPE lane, Tables.Npc record)
            : base(lane)
        {
            this.record = record;

            Param.SetMonsterParam(record);
            isShadow = false;
        }

        /// <summary>
        /// Requires UnitObject to be set. It wires the motion callbacks that later execute the
        /// stored command, and registers node transforms by child name, so a model without "hit0"
        /// or "hit_head" gets no BODY, REGION or HEAD entries.
        /// </summary>
        void InitializeMotionAndShadow(bool isShadow)
        {
            m_motion = new MonsterMotion(UnitObject, record.modelid);
            m_motion.m_atkhit = new ExecAtkHitCallback(AtkHitCallback);
            m_motion.m_effect = new ExecEffectCallback(EffectCallback);
            m_motion.m_shake = new ExecShakeCallback(CameraShakeCallback);
            m_motion.m_shot = new ExecShotCallback(ShotCallback);
            m_motion.m_shotimpact = new ExecShotImpactCallback(ShotImpactCallback);

            // Unity's GetComponentsInChildren skips inactive objects by default, so named nodes
            // under an inactive parent are not registered.
            Transform[] children = UnitObject.GetComponentsInChildren<Transform>();
            foreach (Transform child in children)
            {
                switch (child.name)
                {
                    // The single "hit0" child serves as body, region, region target and projectile
                    // launch point alike.
                    case "root":
                        _NodeTransforms.Add(eMODELNODES.FOOT, child);
                        break;
                    case "hit0":
                        _NodeTransforms.Add(eMODELNODES.BODY, child);
                        _NodeTransforms.Add(eMODELNODES.REGION, child);
                        _NodeTransforms.Add(eMODELNODES.REGION_TARGET, child);
                        _NodeTransforms.Add(eMODELNODES.PROJECTILE_LAUNCH, child);
                        break;
                    case "hit_head":
                        _NodeTransforms.Add(eMODELNODES.HEAD, child);
                        break;
                    case "Break0":
                        Breaks.Add(eBreakType.BREAK0, child.gameObject);
                        break;
                    case "Break1":
                        Breaks.Add(eBreakType.BREAK1, child.gameObject);
                        break;
                    case "Break2":
                        Breaks.Add(eBreakType.BREAK2, child.gameObject);
                        break;
                }
            }

            if (isShadow == true)
            {
                SetShadow();
            }
        }

        /// <summary>
        /// Attaches a ShadowComponent to the model and then reparents the model under the stage's
        /// world root object.
        /// </summary>
        public override void SetShadow()
        {
            UnitObject.AddComponent<ShadowComponent>();
            ShadowComponent shadowComponent = UnitObject.GetComponent<ShadowComponent>();
            shadowComponent.Attach(UnitObject, 1f);
            UnitObject.transform.parent = G.g_stageTask.m_objs[Task.eGOBJID.WORLD_ROOT].transform;
        }

        //読み込みプレハブをNpcから作る場合
        protected override void Prepare()
        {
            if (preperSterted == false)
            {
                StartModelLoadCoroutine(LoadModelAsync());
                preperSterted = true;
            }
        }



        IEnumerator LoadModelAsync()
        {
            // The callback assigns UnitObject, which must happen before InitializeMotionAndShadow
            // reads it on the next line.
            yield return G.dataloadManager.StartCoroutine(Units.ViewLoadUtils.LoadMonster(record.nType, record.nModel, record.nColor, record.scaleFloat, (loadedPrefab) => UnitObject = loadedPrefab));
            InitializeMotionAndShadow(isShadow);
            
            if (showAtCreated)
            {
                Show();
            }
            else
            {
                Hide();
            }
            // The state changes only after m_motion exists, because LateUpdate ignores WAITING and
            // calls nothing on m_motion in PREPARE.
            State = eUNITSTATE.WAITING;
        }

        /// <summary>
        /// Starts the spawn animation; while the current motion is SPAWN, LateUpdate keeps calling
        /// Spawn.
        /// </summary>
        public override void Birth()
        {
            Show();

            m_motion.Play(eUNITMOTION.SPAWN, 0.25f);
            State = eUNITSTATE.SPAWN;
        }
        /// <summary>
        /// Runs each frame during the spawn animation, but only acts once it has finished: it
        /// switches the idle motion to FIGHTING and moves the unit to IDLE.
        /// </summary>
        protected override void Spawn()
        { 
            if (m_motion.IsPlaying()) { return; }
            m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
            Fighting();
            State = eUNITSTATE.IDLE;
        }
        public override void Fighting()
        {
            m_motion.Idle();

        }

        /// <summary>
        /// Shows a floating skill banner above the unit's HEAD node, which is removed when its
        /// tween finishes. The sprite names are built from numeric enum values; for example, a
        /// sub_attribute value of 2 gives "ico_skills_element_2".
        /// </summary>
        void ShowUseCommand(Tables.Skill skillInfo)
        {
            ushort icon_id = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_EnemySkill3D", G.g_stageTask.m_uiids[Task.eUIID.GRP_DAMAGES], System.String.Empty);
            // An id of 0 is treated as the group not having been created, so nothing is shown.
            if (icon_id == 0)
            {
                return;
            }

            Transform t = G.g_stageTask.m_uiManager.getTransform(icon_id);
            Art_GameObjectList gol = t.GetComponent<Art_GameObjectList>();
            if (gol == null) { return; }

            gol.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_skills_element_" + (byte)skillInfo.sub_attribute;
            gol.FindByName("icon1").GetComponent<UISprite>().spriteName = "ico_skills_mark_" + (byte)skillInfo.mark_category;
            gol.FindByName("text0").GetComponent<UILabel>().text = skillInfo.oneLineSkillName;
            gol.FindByName("text2").GetComponent<UILabel>().text = "1";

            Vector3 pos = G.g_stageTask.GetGUIPos(GetNodeTransform(eMODELNODES.HEAD).gameObject);
            G.g_stageTask.m_uiManager.setWorldPosition(icon_id, pos);


            gol.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(()
                =>
                {
                    G.g_stageTask.m_uiManager.remove(icon_id);
                });
        }


        /// <summary>
        /// Clears m_command first, so a stunned or sleeping unit leaves no command for the motion
        /// callbacks to execute.
        /// </summary>
        public override void UseCommand(Task.Command command)
        {
            m_command = null;

            //気後れならば何も返さない
            if (command.m_isStunOrSleep == true)
            {
                string name = "";
                if (G.g_stageTask.IsArena)
                {
                    // The unit's display name comes from the arena data in arenas, from the
                    // stage's boss name in boss stages, and otherwise from Param.Name.
                    name = G.g_stageTask.CreateNameStr(G.g_stageTask.arenaData.boss_name_str_id, Task.eUILANE.BOSS);
                }
                else if (G.g_stageTask.IsBoss)
                {
                    name = G.g_stageTask.CreateNameStr(G.g_stageTask.m_stage.boss_name_str_id, Task.eUILANE.BOSS);
                }
                else
                {
                    name = G.g_stageTask.CreateNameStr(Param.Name, Task.eUILANE.BOSS);
                }

                name = name + " " + Tables.String.ConvertString(75634u);
                G.g_stageTask.m_LeadLog.Add(new Controller.LeadLogArgs(name, null));
                m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
                return;
            }

            //スキルのアニメーションをここに戻す
            Tables.Skill skillInfo = new Tables.Skill(command.m_skillid);
            ShowUseCommand(skillInfo);
            m_motion.Play((eUNITMOTION)skillInfo.motion_id, 0.25f);

            // When skill_origin_part is nonzero and names a unit in m_units, the launch effect
            // plays on that unit; otherwise it plays on this monster.
            if (skillInfo.skill_origin_part != 0)
            {
                G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(skillInfo.skill_effect_id_launch, G.g_stageTask.m_units.ContainsKey(skillInfo.skill_origin_part) ? G.g_stageTask.m_units[skillInfo.skill_origin_part] : this, Vector3.zero, skillInfo.skill_effect_scaling));
            }
            else
            {
                G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(skillInfo.skill_effect_id_launch, this, Vector3.zero, skillInfo.skill_effect_scaling));
            }
            G.g_stageTask.CameraShake(skillInfo.shake_type_launch);

            //command保存
            m_command = command;
        }

        /// <summary>
        /// Unlike UseCommand, this path plays no motion and does not store the command; it executes
        /// the command immediately, with the effect rotated from the REGION node's angles.
        /// </summary>
        public override void UseTierSkill(Task.Command command)
        {
            Tables.Skill skillInfo = new Tables.Skill(command.m_skillid);
            ShowUseCommand(skillInfo);

            G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(skillInfo.skill_effect_id_launch, this, G.g_stageTask.GetEulerAngles(GetNodeTransform(eMODELNODES.REGION).eulerAngles, command.m_skillid), skillInfo.skill_effect_scaling));
            G.g_stageTask.CameraShake(skillInfo.shake_type_launch);
            G.g_stageTask.CommandExec(command);
        }


        /// <summary>
        /// Called by the motion when the attack connects; it executes the command stored by
        /// UseCommand.
        /// </summary>
        void AtkHitCallback()
        {
            TriLogger.Log("Call AtkHit:" + LocalNpcID);
            G.g_stageTask.CommandExec(m_command);
        }
        /// <summary>
        /// Called by the motion with a flight time for the projectile effect of the stored command.
        /// </summary>
        void ShotCallback(float time)
        {
            TriLogger.Log("Call ShotImpact:" + LocalNpcID);
            G.g_stageTask.PlayShotEffect(m_command, time);
        }
        /// <summary>
        /// Called by the motion when a projectile lands; like AtkHitCallback, it executes the
        /// stored command.
        /// </summary>
        void ShotImpactCallback()
        {
            TriLogger.Log("Call ShotImpact:" + LocalNpcID);
            G.g_stageTask.CommandExec(m_command);
        }


        /// <summary>
        /// Ignored once the unit is DEAD or EXPIRE, so repeated calls don't replay the death. In a
        /// boss stage, a LESSER unit is also removed from the summon list. LateUpdate calls Die
        /// while the DIE motion is current.
        /// </summary>
        public override void Dying()
        {
            if (State == eUNITSTATE.DEAD || State == eUNITSTATE.EXPIRE) { return; }
            Param.Dead();

            if ( G.g_stageTask.IsBoss && Param.NpcType == eNPCTYPE.LESSER) {
                G.g_stageTask.m_enemies.RemoveSummonZako(this);
            }

            m_motion.Play(eUNITMOTION.DIE, 0.25f);
            State = eUNITSTATE.DYING;
        }

        /// <summary>
        /// Waits until the death or escape animation ends. Non-boss units are hidden and become
        /// DEAD, which makes the next LateUpdate call Delete. A boss instead keeps its state and
        /// idles in DEADPOSE.
        /// </summary>
        protected override void Die()
        {
            if (m_motion.IsPlaying() == true) { return; }
            if (Param.NpcType != eNPCTYPE.BOSS)
            {
                Hide();

                State = eUNITSTATE.DEAD;
            }
            else
            {
                m_motion.SetIdleMotion(eUNITMOTION.DEADPOSE);
            }

        }

        /// <summary>
        /// Same flow as Dying, but with the ESCAPE animation; Die handles both animations.
        /// </summary>
        public override void Escape()
        {
            if (State == eUNITSTATE.DEAD || State == eUNITSTATE.EXPIRE) { return; }
            Param.Dead();

            if (G.g_stageTask.IsBoss && Param.NpcType == eNPCTYPE.LESSER)
            {
                G.g_stageTask.m_enemies.RemoveSummonZako(this);
            }

            m_motion.Play(eUNITMOTION.ESCAPE, 0.25f);
            State = eUNITSTATE.DYING;
        }

        /// <summary>
        /// Zero damage returns 0 with no display or motion change. Damage motions only play while
        /// the idle motion is FIGHTING, so a fainted or dead-posed unit keeps its pose.
        /// </summary>
        public override uint Damaged(uint damage)
        {
            if (damage == 0) { return 0; }

            uint result = Param.Damaged(damage);

            //体力変化の表示
            G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(damage));

            //ダメージモーション
            if (IsNormalMotion() == true)
            {
                // The knockout threshold depends on type: LESSER needs a DamageRatio of at least
                // 0.5 and BOSS at least 0.05, while any other type always plays DAMAGE. For
                // example, a ratio of 0.06 knocks out a boss but not a LESSER unit.
                if (Param.NpcType == eNPCTYPE.LESSER && Param.DamageRatio(damage) >= 0.5f
                 || Param.NpcType == eNPCTYPE.BOSS && Param.DamageRatio(damage) >= 0.05f)
                {
                    m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
                }
                else
                {
                    m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
                }
            }

            if (Param.Hp <= 0)
            {
                // When Param.IsRegion() is true, reaching zero HP goes through Dying, with its
                // death motion and summon handling. Otherwise only the state changes to DYING, and
                // no DIE motion starts here.
                if ( Param.IsRegion() == true ) {
                    Dying();
                } else {
                    State = eUNITSTATE.DYING;
                }
            }

            return result;
        }

        /// <summary>
        /// Catches LESSER units whose HP reached zero outside Damaged, for example through damage
        /// over time, and starts their death.
        /// </summary>
        public override void CheckDying()
        {
            if (Param.NpcType != eNPCTYPE.LESSER) { return; }
            if (Param.Hp > 0) { return; }

            //リジェネとかで死んでる可能性を通知
            Dying();
        }

        /// <summary>
        /// Like Damaged, but only BOSS can be knocked out, and zero HP just sets DYING for every
        /// type.
        /// </summary>
        public override uint BossDamaged(uint damage)
        {
            if (damage == 0) { return 0; }

            uint result = Param.Damaged(damage);

            //体力変化の表示
            G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(damage));

            //ダメージモーション
            if (IsNormalMotion() == true)
            {
                if (Param.NpcType == eNPCTYPE.BOSS && Param.DamageRatio(damage) >= 0.05f)
                {
                    m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
                }
                else
                {
                    m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
                }
            }

            if (Param.Hp <= 0)
            {
                State = eUNITSTATE.DYING;
            }
            return result;
        }

        /// <summary>
        /// Passes true as the third UpdateHp argument, where the damage paths pass false.
        /// </summary>
        public override void Healed(uint healpoint)
        {
            if (healpoint == 0) { return; }

            Param.Healed(healpoint);

            //体力変化の表示
            G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), true, true, false);
        }

        /// <summary>
        /// FinishBlow and ComboSkill only react while the unit idles in FIGHTING.
        /// </summary>
        public override void FinishBlow()
        {
            if (IsNormalMotion() == false) { return; }
            m_motion.Play(eUNITMOTION.FINISHDAMAGE, 0.25f);
	    }

        public override void ComboSkill()
        {
            if (IsNormalMotion() == false) { return; }
            m_motion.Play(eUNITMOTION.COMBOSKILLDAMAGE, 0.25f);
        }

        /// <summary>
        /// Returns the current turn's tier table, or null when there is no stage task; the other
        /// members here use the result without a null check.
        /// </summary>
        protected virtual Tables.Tier GetTierTable()
        {
            if (G.g_stageTask == null) { return null; }
            return G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable;
        }

        /// <summary>
        /// Boss only. If the boss is charging a skill, the charge is cancelled: the gaze marker is
        /// hidden, the gaze lane objects are destroyed and cleared, and the charge flags are reset.
        /// Tiredness is then pinned at 100 and the tier's faint animation plays; LateUpdate calls
        /// Faint when that animation ends.
        /// </summary>
        public override void StartFaint()
        {
            if (Param.NpcType != eNPCTYPE.BOSS) { return; }

            if (G.g_stageTask.m_CurrentTurnInfo.m_IsCharging == true)
            {
                G.g_stageTask.m_enemies.SetActiveGazeMarker(false);

                foreach (var item in G.g_stageTask.gazeLanes.Values) {
                    GameObject.Destroy(item);
                }

                G.g_stageTask.gazeLanes.Clear();

                //検索可能にする
                G.g_stageTask.m_CurrentTurnInfo.m_IsCharging = false;
                G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill = 0;
            }

            Param.NowTiredness = 100;
            State = eUNITSTATE.FAINTSTART;
            m_motion.Play((eUNITMOTION)GetTierTable().faint_animation_id, 0.25f);
        }

        /// <summary>
        /// Boss only. It applies the faint damage, shows it as a direct damage number, and
        /// refreshes the HP display.
        /// </summary>
        void FaintDamaged(uint damage)
        {
            if (Param.NpcType != eNPCTYPE.BOSS) { return; }
            if (damage == 0) { return; }

            Param.FaintDamaged(damage);


            G.g_stageTask.PlayDamageScore(this.LocalNpcID, Tables.eEFFECTTYPE.DIRECT_DAMAGE
                , Tables.eSUBATTRIBUTE.NONE
                , Tables.eMARKCATEGORY.NONE, damage, false, 0, false);
            //体力変化の表示
            G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(damage));
        }

        protected void SetFaint()
        {
            m_motion.Play(eUNITMOTION.FAINT, 0.25f);
            // Making FAINT the idle motion is what IsFaint checks, and it also makes
            // IsNormalMotion false, which suppresses damage and charge motions while fainted.
            m_motion.SetIdleMotion(eUNITMOTION.FAINT);

            //気絶エフェクト
            if (G.g_stageTask.m_faintEffectID.ContainsKey(this.LocalNpcID) == false)
            {
                G.g_stageTask.m_faintEffectID.Add(this.LocalNpcID, G.g_stageTask.m_effectManager.AddEffect(new Managers.EffectArgs(4145, this, Vector3.zero, EffectScale.SCALE_L))); 
            }

            // Fainting drops the tier loop effect and resets the mask to entry 0 of
            // m_enemyMaskData.
            if (m_LoopEffectID != 0) {
                G.g_stageTask.m_effectManager.RemoveEffect(m_LoopEffectID);
                m_LoopEffectID = 0;
            }
            Mask = 0;
            ViewLoadUtils.ChangeMask(UnitObject, G.g_stageTask.m_enemyMaskData[Mask]);

            G.audioManager.PlaySE(2010, eSOUNDPRIORITY.BATTLE_SE);

            // Only faint scenes 171 to 173 add a lead-log message; any other value adds none.
            switch (G.g_stageTask.m_CurrentTurnInfo.m_FaintScene)
            {
            case 171:
                G.g_stageTask.m_LeadLog.Add(new Controller.LeadLogArgs(Tables.String.ConvertString(75768u), null));
                break;
            case 172:
                G.g_stageTask.m_LeadLog.Add(new Controller.LeadLogArgs(Tables.String.ConvertString(75771u), null));
                break;
            case 173:
                G.g_stageTask.m_LeadLog.Add(new Controller.LeadLogArgs(Tables.String.ConvertString(75769u), null));
                break;
            }
        }

        /// <summary>
        /// Order matters: the faint pose and effects are set first, and the faint damage and
        /// background colour change follow.
        /// </summary>
        public override void Faint()
        {
            SetFaint();

            FaintDamaged(G.g_stageTask.m_DamageInfo.m_FaintDamage);

            G.g_stageTask.m_fieldModel.SetTargetColor(LANRIVEX.Fields.eBGCOLOR.FAINT);
        }

        /// <summary>
        /// Compares the record against fixed thresholds: a fixed tiredness of at least 10 or a
        /// tiredness ratio of at least 150.
        /// </summary>
        public override bool IsTear()
        {
            return (record.fixed_tiredness_value >= 10)
                || (record.tiredness_ratio >= 150);
        }

        /// <summary>
        /// Derived only from the idle motion, so anything that sets the idle back to FIGHTING, such
        /// as ChargeCancel or Spawn, ends the faint.
        /// </summary>
        public override bool IsFaint()
        {
            return m_motion.GetIdleMotion() == eUNITMOTION.FAINT;
        }

        public override void Meance()
        {
            if (IsNormalMotion() == false) { return; }
            m_motion.Play(eUNITMOTION.CHARGEA, 0.25f);
        }
        /// <summary>
        /// Plays a knockout regardless of the current motion and restores the FIGHTING idle, which
        /// also leaves a FAINT idle.
        /// </summary>
        public override void ChargeCancel()
        {
            m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
            m_motion.SetIdleMotion(eUNITMOTION.FIGHTING);
        
            G.g_stageTask.m_LeadLog.Add(new Controller.LeadLogArgs(Tables.String.ConvertString(75746u), null));
        }

        public override void Walk(eUNITMOTION motionid, float walktime)
        {
            m_walktime = walktime;
            m_motion.Play(motionid, 0.25f);
        }

        /// <summary>
        /// Does nothing if the damage is zero or HP is already at or below zero. It never sets
        /// DYING; CheckDying covers LESSER units killed this way.
        /// </summary>
        public override uint Dot(uint damage)
        {
            if (damage == 0 || Param.Hp <= 0) { return 0; }

            uint result = Param.Dot(damage);

            //体力変化の表示
            G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(damage));

            //ダメージモーション
            if (IsNormalMotion() == true)
            {
                // The ratio is taken straight from max_hp: with max_hp 1000 and damage 60 it is
                // 0.06, which knocks out a BOSS but only plays DAMAGE on a LESSER unit.
                float rateangain = (float)damage / (float)Param.Attributes.max_hp;
                eNPCTYPE npctype = Param.NpcType;
                if (npctype == eNPCTYPE.LESSER && rateangain >= 0.5f
                    || npctype == eNPCTYPE.BOSS && rateangain >= 0.05f)
                {
                    m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
                }
                else
                {
                    m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
                }
            }

            return result;
        }

        /// <summary>
        /// Same as Dot, except that only BOSS units can be knocked out.
        /// </summary>
        public override uint BossDot(uint damage)
        {
            if (damage == 0 || Param.Hp <= 0) { return 0; }

            uint result = Param.Dot(damage);

            //体力変化の表示
            G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(damage));

            //ダメージモーション
            if (IsNormalMotion() == true)
            {
                float rateangain = (float)damage / (float)Param.Attributes.max_hp;
                if (Param.NpcType == eNPCTYPE.BOSS && rateangain >= 0.05f)
                {
                    m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
                }
                else
                {
                    m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
                }

            }

            return result;
        }

        public override void Hot(uint healpoint)
        {
            if (healpoint == 0) { return; }

            Param.Hot(healpoint);

            //体力変化の表示
            G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), true, true, false);
        }

        /// <summary>
        /// Each buff, debuff and shield change below updates Param first and then refreshes the
        /// boss buff display from it.
        /// </summary>
        public override void AddBuff(Tables.eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel)
        {
            Param.AddBuff(effect, turn, isTarget, uncancel);
            G.g_stageTask.m_enemies.UpdateBossBuffs(this);
        }
        public override void AddDeBuff(Tables.eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel)
        {
            Param.AddDeBuff(effect, turn, isTarget, uncancel);
            G.g_stageTask.m_enemies.UpdateBossBuffs(this);
        }
        public override void BuffOff(List<Task.CommandSkillShieldInfo> buffs)
        {
            Param.BuffOff(buffs);
            G.g_stageTask.m_enemies.UpdateBossBuffs(this);
        }
        public override void DeBuffOff(Tables.eEFFECTTYPE effect)
        {
            Param.DeBuffOff(effect);
            G.g_stageTask.m_enemies.UpdateBossBuffs(this);
        }
        public override void ShieldOff(Tables.eEFFECTTYPE effect)
        {
            Param.ShieldOff(effect);
            G.g_stageTask.m_enemies.UpdateBossBuffs(this);
        }
        public override void AddShield(Tables.eEFFECTTYPE effect, byte turn, bool uncancel)
        {
            Param.AddShield(effect, turn, uncancel);
            G.g_stageTask.m_enemies.UpdateBossBuffs(this);
        }



        /// <summary>
        /// Tiredness gain is 0 for LESSER units, and also 0 in boss stages whose current tier has a
        /// faint_chance of 0.
        /// </summary>
        public override byte GetAddTired(uint damage, uint maxhp, bool isHalf)
        {
            if (Param.NpcType == eNPCTYPE.LESSER) { return 0; }
            if (G.g_stageTask.IsBoss && GetTierTable().faint_chance == 0) { return 0; }
            TriLogger.Log("hoge:" + record.fixed_tiredness_value + "," + damage + "," + maxhp + "," + record.tiredness_ratio);
            // Worked example: fixed 10, isHalf false, damage 200, maxhp 1000, record ratio 150 and
            // tier ratio 100 give 10 + 0.2*100*1.5*1.0 = 40. With isHalf true the fixed part
            // halves, giving 35.
            double result = record.fixed_tiredness_value * (isHalf ? 0.5 : 1) + (double)damage / (double)maxhp * 100 * (record.tiredness_ratio / 100.0d) * (GetTierTable().tiredness_ratio / 100.0d);

            // Fractions are dropped, so 39.9 becomes 39.
            byte b = (byte)System.Math.Truncate(result);
            TriLogger.Log("AddTired:" + (int)b);
            return b;
        }


        /// <summary>
        /// Boss only, and ignored while fainted or when tired is 0. The total is clamped at 100;
        /// for example, 90 + 25 is stored as 100.
        /// </summary>
        public override void AddTired(byte tired)
        {
            if (Param.NpcType != eNPCTYPE.BOSS) { return; }
            if (tired <= 0) { return; }
            if (IsFaint() == true) { return; }

            Param.NowTiredness += tired;
            if (Param.NowTiredness >= 100) { Param.NowTiredness = 100; }
            TriLogger.Log("tired:" + Param.NowTiredness);
        }

        /// <summary>
        /// Per-frame state machine: PREPARE keeps trying to start the load, DEAD deletes the unit,
        /// and WAITING or EXPIRE skip everything, including m_motion, which may not exist yet.
        /// Every other state advances the motion.
        /// </summary>
        public override void LateUpdate()
        {
            switch (State)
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
                default:
                    m_motion.LateUpdate();

                    switch (State)
                    {
                        // The faint-start animation from StartFaint must finish before the state
                        // becomes IDLE and Faint applies the faint pose and damage.
                        case eUNITSTATE.FAINTSTART:
                            if (m_motion.IsPlaying() == false)
                            {
                                State = eUNITSTATE.IDLE;
                                Faint();
                            }
                            break;
                    }

                    // Dispatches on the motion currently playing: SPAWN finishes through Spawn,
                    // and DIE or ESCAPE finish through Die.
                    switch (m_motion.GetNowMotion())
                    {
                        case eUNITMOTION.SPAWN:
                            Spawn();
                            break;
                        case eUNITMOTION.DIE:
                        case eUNITMOTION.ESCAPE:
                            Die();
                            break;
                    }
                    // Once nothing is playing, the unit returns to its idle motion through
                    // FightingShift and Fighting.
                    if (m_motion.IsPlaying() == false)
                    {
                        FightingShift();
                        Fighting();
                    }
                    break;
            }
        }

        /// <summary>
        /// Reports only whether any motion is playing; it does not depend on the unit's state.
        /// </summary>
        public override bool IsFighting()
        {
            return m_motion.IsPlaying();
        }


        /// <summary>
        /// True only while the idle motion is FIGHTING; a FAINT or DEADPOSE idle makes it false.
        /// </summary>
        public override bool IsNormalMotion()
        {
            return m_motion.IsIdleMotion(eUNITMOTION.FIGHTING);
        }

        public override void SetIdleMotion(eUNITMOTION motionid)
        {
            m_motion.SetIdleMotion(motionid);
        }
        public override eUNITMOTION GetIdleMotion()
        {
            return m_motion.GetIdleMotion();
        }

        /// <summary>
        /// The buff updates and checks below are skipped once the unit counts as dead.
        /// </summary>
        public override void UpdateBuff()
        {
            if (IsDead() == true) { return; }

            Param.UpdateBuff();
            G.g_stageTask.m_enemies.UpdateBossBuffs(this);
        }
        public override void UpdateDeBuff()
        {
            if (IsDead() == true) { return; }

            Param.UpdateDeBuff();
            G.g_stageTask.m_enemies.UpdateBossBuffs(this);
        }
        public override void CheckBuff(List<Buff> buffs)
        {
            if (IsDead() == true) { return; }

            Param.CheckBuff(buffs);
        }
        public override void CheckDeBuff(List<DeBuff> debuffs)
        {
            if (IsDead() == true) { return; }

            Param.CheckDeBuff(debuffs);
        }

        /// <summary>
        /// Non-boss units always get mask entry 0. A boss adopts its tier's uv_effect_id as Mask
        /// when it differs, playing a sound only for ids 1 to 3, and the result is an index into
        /// m_enemyMaskData.
        /// </summary>
        public override CharacterMaskEffect CheckMask(bool isTurnStart)
        {
            if (Param.NpcType != eNPCTYPE.BOSS) { return G.g_stageTask.m_enemyMaskData[0]; }

            if (GetTierTable().uv_effect_id != Mask)
            {
                Mask = GetTierTable().uv_effect_id;
                switch (GetTierTable().uv_effect_id)
                {
                case 1: G.audioManager.PlaySE(2019, eSOUNDPRIORITY.BATTLE_SE); break;
                case 2: G.audioManager.PlaySE(2018, eSOUNDPRIORITY.BATTLE_SE); break;
                case 3: G.audioManager.PlaySE(2017, eSOUNDPRIORITY.BATTLE_SE); break;
                }
            }
            
            return G.g_stageTask.m_enemyMaskData[Mask];
        }


        /// <summary>
        /// Boss only. It swaps the tier loop effect, removing the old one before adding the new one
        /// when the tier defines it, and reapplies the mask. Outside arenas, the angry icon shows
        /// when the boss tier's faint_chance is 0 and the boss is not fainted, which is the same
        /// case in which GetAddTired returns 0.
        /// </summary>
        public override void TierChange()
        {
            if (Param.NpcType != eNPCTYPE.BOSS) { return; }

            if (m_LoopEffectID != 0)
            {
                G.g_stageTask.m_effectManager.RemoveEffect(m_LoopEffectID);
                m_LoopEffectID = 0;
            }
            if (GetTierTable().tier_loop_effect_id != 0)
            {
                m_LoopEffectID = G.g_stageTask.m_effectManager.AddEffect(new LANRIVEX.Managers.EffectArgs(GetTierTable().tier_loop_effect_id, this, GetNodeTransform(eMODELNODES.REGION).eulerAngles, GetTierTable().tier_loop_effect_scale));
            }

            ViewLoadUtils.ChangeMask(UnitObject, CheckMask(true));

            if (G.g_stageTask.IsArena == false)
            {
                if (G.g_stageTask.IsBoss && GetTierTable().faint_chance == 0 && IsFaint() == false)
                {
                    G.g_stageTask.m_enemies.SetAngryIcon(true);
                    G.g_stageTask.BattleHeader.BattleStatus.SetAngryIcon(true);
                }
                else
                {
                    G.g_stageTask.m_enemies.SetAngryIcon(false);
                    G.g_stageTask.BattleHeader.BattleStatus.SetAngryIcon(false);
                }
            }
        }

        /// <summary>
        /// REGION and REGION_SPARE units skip the spawn animation.
        /// </summary>
        public override void BattleStart()
        {
            if (Param.NpcType == eNPCTYPE.REGION || Param.NpcType == eNPCTYPE.REGION_SPARE) { return; }
            m_motion.Play(eUNITMOTION.SPAWN, 0);
        }

        public override Tables.eSUBATTRIBUTE GetElement()
        {
            return record.element;
        }

        /// <summary>
        /// SLASH reads the record's sword scale; any mark other than the three listed counts as
        /// NORMAL.
        /// </summary>
        public override Damage.eDAMAGESCALE GetMarkDamageScale(Tables.eMARKCATEGORY mark)
        {
            switch (mark)
            {
                case Tables.eMARKCATEGORY.SLASH: return record.damageScale.sword;
                case Tables.eMARKCATEGORY.SMASH: return record.damageScale.smash;
                case Tables.eMARKCATEGORY.SPEAR: return record.damageScale.spear;
                default:
                    return Damage.eDAMAGESCALE.NORMAL;
            }
        }

        /// <summary>
        /// The unit is weak when the incoming element beats its own: fire beats tree, water beats
        /// fire and tree beats water, while light and dark each beat the other.
        /// </summary>
        public override bool IsWeakElement(Tables.eSUBATTRIBUTE element)
        {
            switch (element)
            {
                case Tables.eSUBATTRIBUTE.FIRE:
                    if (record.element == Tables.eSUBATTRIBUTE.TREE) { return true; }
                    break;
                case Tables.eSUBATTRIBUTE.WATER:
                    if (record.element == Tables.eSUBATTRIBUTE.FIRE) { return true; }
                    break;
                case Tables.eSUBATTRIBUTE.TREE:
                    if (record.element == Tables.eSUBATTRIBUTE.WATER) { return true; }
                    break;
                case Tables.eSUBATTRIBUTE.LIGHT:
                    if (record.element == Tables.eSUBATTRIBUTE.DARK) { return true; }
                    break;
                case Tables.eSUBATTRIBUTE.DARK:
                    if (record.element == Tables.eSUBATTRIBUTE.LIGHT) { return true; }
                    break;
            }
            return false;
        }

        /// <summary>
        /// The unit resists when its element beats the incoming one within the fire, water and tree
        /// cycle; light resists only light, and dark resists only dark.
        /// </summary>
        public override bool IsResistElement(Tables.eSUBATTRIBUTE element)
        {
            switch (element)
            {
                case Tables.eSUBATTRIBUTE.FIRE:
                    if (record.element == Tables.eSUBATTRIBUTE.WATER) { return true; }
                    break;
                case Tables.eSUBATTRIBUTE.WATER:
                    if (record.element == Tables.eSUBATTRIBUTE.TREE) { return true; }
                    break;
                case Tables.eSUBATTRIBUTE.TREE:
                    if (record.element == Tables.eSUBATTRIBUTE.FIRE) { return true; }
                    break;
                case Tables.eSUBATTRIBUTE.LIGHT:
                    if (record.element == Tables.eSUBATTRIBUTE.LIGHT) { return true; }
                    break;
                case Tables.eSUBATTRIBUTE.DARK:
                    if (record.element == Tables.eSUBATTRIBUTE.DARK) { return true; }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Pairs a mark category with this unit's damage scale for it, so the pairs can be sorted
        /// together.
        /// </summary>
        class DamageScaleSort
        {
            public Tables.eMARKCATEGORY mark;
            public Damage.eDAMAGESCALE scale;
            public DamageScaleSort(Tables.eMARKCATEGORY mark, Damage.eDAMAGESCALE scale)
            {
                this.mark = mark;
                this.scale = scale;
            }
        }

        /// <summary>
        /// A negative result puts a first. By scale, the order is TWICE, HALF_AGAIN, NORMAL,
        /// RESIST, INVALID. When both scales are equal, the mark checks put SLASH before SMASH and
        /// SPEAR, and SMASH before SPEAR; every other pair returns 0.
        /// </summary>
        int DamageScaleSortFunc(DamageScaleSort a, DamageScaleSort b)
        {
            //弱点は絶対に一番上
            if (a.scale == Damage.eDAMAGESCALE.TWICE)
            {
                switch (b.scale)
                {
                    case Damage.eDAMAGESCALE.NORMAL:
                    case Damage.eDAMAGESCALE.RESIST:
                    case Damage.eDAMAGESCALE.INVALID:
                    case Damage.eDAMAGESCALE.HALF_AGAIN:
                        return -1;
                    default:
                        break;
                }
            }

            //有利は普通、耐性、無効の上
            if (a.scale == Damage.eDAMAGESCALE.HALF_AGAIN)
            {
                switch (b.scale)
                {
                    case Damage.eDAMAGESCALE.TWICE:
                        return 1;

                    case Damage.eDAMAGESCALE.NORMAL:
                    case Damage.eDAMAGESCALE.RESIST:
                    case Damage.eDAMAGESCALE.INVALID:
                        return -1;
                    default:
                        break;
                }
            }

            //通常は弱点、有利が下
            if (a.scale == Damage.eDAMAGESCALE.NORMAL)
            {
                switch (b.scale)
                {
                    case Damage.eDAMAGESCALE.HALF_AGAIN:
                    case Damage.eDAMAGESCALE.TWICE:
                        return 1;

                    case Damage.eDAMAGESCALE.RESIST:
                    case Damage.eDAMAGESCALE.INVALID:
                        return -1;

                    default:
                        break;
                }
            }

            //耐性は、一番下か無効の上
            if (a.scale == Damage.eDAMAGESCALE.RESIST)
            {
                switch (b.scale)
                {
                    case Damage.eDAMAGESCALE.NORMAL:
                    case Damage.eDAMAGESCALE.HALF_AGAIN:
                    case Damage.eDAMAGESCALE.TWICE:
                        return 1;

                    case Damage.eDAMAGESCALE.INVALID:
                        return -1;
                    default:
                        break;
                }
            }

            //無効は一番下
            if (a.scale == Damage.eDAMAGESCALE.INVALID)
            {
                switch (b.scale)
                {
                    case Damage.eDAMAGESCALE.NORMAL:
                    case Damage.eDAMAGESCALE.RESIST:
                    case Damage.eDAMAGESCALE.HALF_AGAIN:
                    case Damage.eDAMAGESCALE.TWICE:
                        return 1;
                    default:
                        break;
                }
            }

            //互角の中では斬撃は上
            if (a.mark == Tables.eMARKCATEGORY.SLASH)
            {
                switch (b.mark)
                {
                    case Tables.eMARKCATEGORY.SPEAR:
                    case Tables.eMARKCATEGORY.SMASH:
                        return -1;
                }
            }

            //互角の中では打撃は斬撃より下
            if (a.mark == Tables.eMARKCATEGORY.SMASH)
            {
                switch (b.mark)
                {
                    case Tables.eMARKCATEGORY.SLASH:
                        return 1;
                    case Tables.eMARKCATEGORY.SPEAR:
                        return -1;
                }
            }

            //斬撃打撃は序列不明
            return 0;
        }

        /// <summary>
        /// Lists the three marks from most to least effective against this unit. For example, sword
        /// NORMAL, smash TWICE and spear RESIST give SMASH, SLASH, SPEAR.
        /// </summary>
        public override LinkedList<Tables.eMARKCATEGORY> GetMarkDamageScaleList()
        {
            LinkedList<Tables.eMARKCATEGORY> result = new LinkedList<Tables.eMARKCATEGORY>();
            List<DamageScaleSort> sortList = new List<DamageScaleSort>();
            sortList.Add(new DamageScaleSort(Tables.eMARKCATEGORY.SLASH, GetMarkDamageScale(Tables.eMARKCATEGORY.SLASH)));
            sortList.Add(new DamageScaleSort(Tables.eMARKCATEGORY.SMASH, GetMarkDamageScale(Tables.eMARKCATEGORY.SMASH)));
            sortList.Add(new DamageScaleSort(Tables.eMARKCATEGORY.SPEAR, GetMarkDamageScale(Tables.eMARKCATEGORY.SPEAR)));
            // List.Sort is not stable, so marks the comparer scores as 0 may come out in any
            // order.
            sortList.Sort(DamageScaleSortFunc);

            foreach (DamageScaleSort s in sortList)
            {
                result.AddLast(s.mark);
            }
            return result;
        }
    }
}
