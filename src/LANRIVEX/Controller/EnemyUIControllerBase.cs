/*
 * Holds the TargetSelectController used by enemy UI controllers and wraps its command-input
 * timing, gauge, panel visibility and target highlighting. It also declares empty virtual hooks
 * that EnemyUIController fills for the gaze marker, boss gauge, part buttons and summons.
 * CreateTargetSelect must run before any wrapper, since each one dereferences TargetSelect.
 * Targets are named by LocalNpcID and mapped to buttons through the controller. Ids without a
 * button are ignored, except that a center-lane change still moves the target marker.
 */
using UnityEngine;
using LANRIVEX.Task;
using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    public abstract class EnemyUIControllerBase
    {
        protected TargetSelectController TargetSelect;

        public EnemyUIControllerBase()
        {
        }
        /// <summary>
        /// Builds the controller with the stage task's OnDecidedTarget, then buttons 0 to 8, each
        /// given the caller's delegate. If the controller fails to initialize, no buttons are
        /// added. A button whose own Initialize fails is skipped, leaving its index empty.
        /// </summary>
        public void CreateTargetSelect(OnChangeTarget Delegate)
        {
            TargetSelect = new TargetSelectController();
            if (!TargetSelect.Initialize(G.g_stageTask.OnDecidedTarget))
            {
                return;
            }

            for (byte i = 0; i < 9; ++i)
            {
                TargetButton target_select_button = new TargetButton();
                if (!target_select_button.Initialize(i, Delegate))
                {
                    continue;
                }
                TargetSelect.AddPartsButton(i, target_select_button);
            }
        }

        /// <summary>
        /// Sets the input time, then refreshes the suggestion outside arena stages when more than
        /// one part is selectable. The enemy-list overload of UpdatePartsButton applies the same
        /// more-than-one rule itself.
        /// </summary>
        public void SetCommandInputTime(float inputtime)
        {
            TargetSelect.SetCommandInputTime(inputtime);
            if (!G.g_stageTask.IsArena)
            {
                if (1 < TargetSelect.GetPartsNum())
                {
                    TargetSelect.UpdateSuggest();
                }
            }
        }

        public void UpdateGauge(float time)
        {
            TargetSelect.UpdateGauge(time);
        }

        public void EndCommandInput()
        {
            TargetSelect.EndCommandInput();
        }

        public void SetActivePartsSelect(bool flag)
        {
            TargetSelect.SetShowPanel(flag);
        }

        /// <summary>
        /// Does nothing, sound included, when the id has no button. Otherwise it plays the sound,
        /// lights and fixes the center-lane state on that button, then tells the controller.
        /// </summary>
        public void TargetDecided(byte LocalNpcID)
        {
            TargetButton target_select_button = TargetSelect.GetPartsButtonFromNpcid(LocalNpcID);
            if (target_select_button == null)
            {
                return;
            }
            G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
            target_select_button.SetActiveLaneColor(eUILANE.CENTER, true);
            target_select_button.PlayTweenFixed(eUILANE.CENTER, true);
            TargetSelect.TargetDecided();
        }

        /// <summary>
        /// Moves one lane's highlight from the old button to the new one, and either button may be
        /// missing. On the center lane it plays a sound and moves the target marker to the new
        /// unit, logging a warning if that id is not in m_units. On other lanes it plays the
        /// selected tween on the new button instead.
        /// </summary>
        public virtual void ChangeTarget(eUILANE uilane, byte oldtarget, byte newtarget)
        {
            TargetButton target_select_button_old = TargetSelect.GetPartsButtonFromNpcid(oldtarget);
            TargetButton target_select_button_new = TargetSelect.GetPartsButtonFromNpcid(newtarget);

            if (target_select_button_old != null)
            {
                target_select_button_old.SetActiveLaneColor(uilane, false);
            }
            if (target_select_button_new != null)
            {
                target_select_button_new.SetActiveLaneColor(uilane, true);
            }
            if (uilane == eUILANE.CENTER)
            {
                G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
                if (G.g_stageTask.m_units.ContainsKey(newtarget))
                {
                    TargetSelect.SetTargetMarker(G.g_stageTask.m_units[newtarget]);
                }
                else
                {
                    TriLogger.LogW("---- no target:" + newtarget);
                }
            }
            else
            {
                if (target_select_button_new != null)
                {
                    target_select_button_new.PlayTweenSelected(uilane);
                }
            }
        }

        /// <summary>
        /// Marks a lane's choice as fixed on the button, like TargetDecided but with no sound and
        /// no controller call.
        /// </summary>
        public void FixedTarget(eUILANE uilane, byte target)
        {
            TargetButton target_select_button = TargetSelect.GetPartsButtonFromNpcid(target);
            if (target_select_button == null)
            {
                return;
            }
            target_select_button.SetActiveLaneColor(uilane, true);
            target_select_button.PlayTweenFixed(uilane, true);
        }

        public List<byte> GetBossNpcidList()
        {
            return TargetSelect.GetBossNpcidList();
        }

        public List<byte> GetZakoNpcidList()
        {
            return TargetSelect.GetZakoNpcidList();
        }

        /// <summary>
        /// The hooks from here down are empty or return 0. EnemyUIController overrides every one of
        /// them except the TeamInfo overload of UpdatePartsButton.
        /// </summary>
        public virtual void CreateGazeMarker()
        {
        }

        public virtual void SetGazeMarkerTarget(UnitModel model)
        {
        }

        public virtual void SetActiveGazeMarker(bool flag)
        {
        }

        public virtual int GetSelectPartsNum()
        {
            return 0;
        }

        public virtual int GetSelectPartsNum(List<UnitModel> enemies)
        {
            return 0;
        }

        public virtual void UpdatePartsButton()
        {
        }

        public virtual void UpdatePartsButton(List<UnitModel> enemies)
        {
        }

        public virtual void UpdatePartsButton(TeamInfo enemies)
        {
        }

        public virtual void AddBossGauge(UnitModel model)
        {
        }

        public virtual void SetActiveHp(bool flag)
        {
        }

        public virtual void UpdateHp(byte NpcID, float hpratio, bool isheal, bool isanim, bool isHeavyBrow)
        {
        }

        public virtual void PlayFaintDirection()
        {
        }

        public virtual void InstantUpdateBossTired(float tiredratio)
        {
        }

        public virtual void UpdateBossTired(float tiredratio, bool isHeavyBrow)
        {
        }

        public virtual void SetAngryIcon(bool flag)
        {

        }

        public virtual void FaintRecover(float tiredratio)
        {
        }

        public virtual void UpdateBossBuffs(UnitModel model)
        {
        }

        public virtual void AddSummonZako(UnitModel model)
        {
        }

        public virtual void RemoveSummonZako(UnitModel model)
        {
        }

        public virtual void CleanupTarget()
        {
        }
    }
}
