/*
 * Drives the enemy-side battle UI: a gaze marker that follows a unit's body, a boss gauge for the
 * unit whose LocalNpcID is 100, and a row of target buttons. Button contents come from a pattern
 * table chosen by the current tier and by the main target's lane relative to the player's lane.
 * Table entries that pass IsTargetPosition are shown, then summoned zako units stored for the
 * player's lane are placed on buttons derived from their TargetPos. AddSummonZako and
 * RemoveSummonZako maintain those per-lane lists, and GetSelectPartsNum counts what
 * UpdatePartsButton shows. Most gauge methods need AddBossGauge to have created the gauge first.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
    public class EnemyUIController : EnemyUIControllerBase
    {
        /// <summary>
        /// Group id returned by addGroup in CreateGazeMarker; it is later used to show, hide and
        /// remove the marker.
        /// </summary>
        private ushort m_gazeMarker;
        /// <summary>
        /// Marker component holding the target node and both cameras; it stays null until
        /// CreateGazeMarker runs.
        /// </summary>
        private Art_FieldToScreen m_fts;
        private BossGauge m_bossgauge;
        /// <summary>
        /// Summoned zakos per lane. A unit's list is chosen from its TargetPos and, for 9, 10 and
        /// 12, from the player's lane at that moment. Only the list for the player's current lane
        /// is ever read.
        /// </summary>
        private Dictionary<eLANETYPE, List<UnitModel>> m_zakos = new Dictionary<eLANETYPE, List<UnitModel>>();

        public EnemyUIController()
        {
        }
        /// <summary>
        /// Creates the gauge only for the model with LocalNpcID 100; any other model is ignored and
        /// leaves an existing gauge in place.
        /// </summary>
        public override void AddBossGauge(UnitModel model)
        {
            if (model.LocalNpcID != 100)
            {
                return;
            }
            m_bossgauge = new BossGauge();
            m_bossgauge.SetNode(model);
        }


        public override void CreateGazeMarker()
        {
            // The marker is added under the PNL_NONELAYOUT panel. Its circle sprite's component
            // then gets the main camera from the camera group and the scene's UICamera, and the
            // marker starts hidden.
            m_gazeMarker = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/Grp_GazeMarker"
                , G.g_stageTask.m_uiManager.getTransform(G.g_stageTask.m_uiids[eUIID.PNL_NONELAYOUT])
                , string.Empty);
            m_fts = G.g_stageTask.m_uiManager.getTransform(m_gazeMarker, "Spr_circle").GetComponent<Art_FieldToScreen>();
            m_fts.gameCamera = G.g_stageTask.m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).GetComponent<Camera>();
            m_fts.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            G.g_stageTask.m_uiManager.setActive(m_gazeMarker, false);
        }

        public override void SetGazeMarkerTarget(UnitModel model)
        {
            // Before CreateGazeMarker has run, this returns without effect.
            if (m_fts == null)
            {
                return;
            }
            // The marker follows the model's BODY node.
            m_fts.targetNode = model.GetNodeTransform(eMODELNODES.BODY).gameObject;
        }

        public override void SetActiveGazeMarker(bool flag)
        {
            G.g_stageTask.m_uiManager.setActive(m_gazeMarker, flag);
        }

        /// <summary>
        /// Picks the button table for the current turn's tier, falling back to tier 0 when that
        /// tier has no pattern. It then chooses center, left or right buttons from the main
        /// target's lane relative to the player's lane. The same lane gives center_button. For
        /// example, target RIGHT with player LEFT gives right_button, and target LEFT with player
        /// RIGHT gives left_button. A lane outside the three cases leaves the result null.
        /// </summary>
        private byte[] GetTargetPattern()
        {
            byte[] target_table = null;

            UITargetPattern tpp = null;
            if (G.g_stageTask.m_uiTargetPatternParamHolder.Exist(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID))
            {
                tpp = new UITargetPattern(G.g_stageTask.m_uiTargetPatternParamHolder, G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID);
            }
            else
            {
                tpp = new UITargetPattern(G.g_stageTask.m_uiTargetPatternParamHolder, 0);
            }

            if (tpp == null)
            {
                return target_table;
            }
            tpp.ToString();
            // Indexing m_units directly requires the main target to be present; a missing key
            // throws KeyNotFoundException.
            eLANETYPE lane_type = G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].Lane;
            switch (lane_type)
            {
                case eLANETYPE.CENTER:
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.CENTER: target_table = tpp.center_button; break;
                            case eLANETYPE.LEFT: target_table = tpp.left_button; break;
                            case eLANETYPE.RIGHT: target_table = tpp.right_button; break;
                        }
                    }
                    break;
                case eLANETYPE.LEFT:
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.CENTER: target_table = tpp.right_button; break;
                            case eLANETYPE.LEFT: target_table = tpp.center_button; break;
                            case eLANETYPE.RIGHT: target_table = tpp.left_button; break;
                        }
                    }
                    break;
                case eLANETYPE.RIGHT:
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.CENTER: target_table = tpp.left_button; break;
                            case eLANETYPE.LEFT: target_table = tpp.right_button; break;
                            case eLANETYPE.RIGHT: target_table = tpp.center_button; break;
                        }
                    }
                    break;
            }

            return target_table;
        }

        /// <summary>
        /// An id counts as a target when its unit exists and is a target from the player's lane.
        /// Bosses and region units also need a nonzero NowWeakStat.
        /// </summary>
        private bool IsTargetPosition(byte LocalNpcID)
        {
            if (!G.g_stageTask.m_units.ContainsKey(LocalNpcID))
            {
                return false;
            }

            UnitModel target_enemy = G.g_stageTask.m_units[LocalNpcID];
            if (!target_enemy.isTarget(G.g_stageTask.m_myLane))
            {
                return false;
            }

            if ((target_enemy.Param.NpcType == eNPCTYPE.BOSS) || target_enemy.Param.IsRegion())
            {
                if (target_enemy.Param.NowWeakStat == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps a zako's TargetPos to a button index, with 0 meaning no button. The groups
        /// 17/33/65, 18/34/66 and 20/36/68 map to 7, 8 and 6 in any lane. 9, 10 and 12 map to 3 or
        /// 5 depending on the player's lane; for example, 10 gives 5 from CENTER and 3 from RIGHT.
        /// 67, other values and unlisted lane cases all return 0.
        /// </summary>
        byte GetZakoTargePosition(UnitModel target)
        {
            // Logs once per zako on every count or button refresh.
            TriLogger.LogW("----:" + target.LocalNpcID + "," + target.TargetPos);
            byte target_position = target.TargetPos;
            switch (target_position)
            {
                case 17:
                case 33:
                case 65:
                    return 7;	//left
                case 18:
                case 34:
                case 66:
                    return 8;	//right
                case 20:
                case 36:
                case 68:
                    return 6;	//center
                case 9:
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.CENTER:
                                return 3;    //left
                            case eLANETYPE.LEFT:
                                return 5;   //right
                        }
                    }
                    break;
                case 10:
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.CENTER:
                                return 5;   //right
                            case eLANETYPE.RIGHT:
                                return 3;    //left
                        }
                    }
                    break;
                case 12:
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.LEFT:
                                return 3;    //left
                            case eLANETYPE.RIGHT:
                                return 5;   //right
                        }
                    }
                    break;
                case 67:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Counts table entries that pass IsTargetPosition, then adds zakos in the player's lane
        /// that have a button. A zako is skipped when its button index already holds a targetable
        /// entry, because UpdatePartsButton puts the zako on that same button. Example: entries 6
        /// and 7 targetable, zakos at 7 and 8, total 2 + 1 = 3. Returns 0 when no table is found.
        /// </summary>
        public override int GetSelectPartsNum()
        {
            int cnt = 0;
            byte[] target_table = GetTargetPattern();
            if (target_table == null)
            {
                return cnt;
            }
            for (byte i = 0; i < target_table.Length; ++i)
            {
                if (!IsTargetPosition(target_table[i]))
                {
                    continue;
                }
                ++cnt;
            }
            if (0 < m_zakos.Count)
            {
                if (m_zakos.ContainsKey(G.g_stageTask.m_myLane))
                {
                    foreach (UnitModel um in m_zakos[G.g_stageTask.m_myLane])
                    {
                        byte zako_position = GetZakoTargePosition(um);
                        if (zako_position == 0)
                        {
                            continue;
                        }
                        // An index at or past the table's end is counted, since no table entry can
                        // occupy it.
                        if (zako_position < target_table.Length && IsTargetPosition(target_table[zako_position]))
                        {
                            continue;
                        }
                        ++cnt;
                    }
                }
            }

            return cnt;
        }

        /// <summary>
        /// Counts every given enemy, with no targetability check.
        /// </summary>
        public override int GetSelectPartsNum(List<UnitModel> enemies)
        {
            return enemies.Count;
        }

        /// <summary>
        /// Rebuilds the buttons from scratch. After ClearButton, each table index either becomes an
        /// active button for its unit or is deactivated. Then each zako with a nonzero index is
        /// forced active on its button, replacing whatever the table put there. A null table leaves
        /// every button cleared and skips the zakos.
        /// </summary>
        public override void UpdatePartsButton()
        {
            TargetSelect.ClearButton();

            // テーブル参照.
            byte[] target_table = GetTargetPattern();
            if (target_table == null)
            {
                return;
            }

            for (byte pn = 0; pn < target_table.Length; ++pn)
            {
                if (!IsTargetPosition(target_table[pn]))
                {
                    TargetSelect.SetButtonActive(pn, false);
                    continue;
                }
                TargetSelect.SetButtonActive(pn, true);
                TargetSelect.UpdateButton(pn, G.g_stageTask.m_units[target_table[pn]]);
            }

            if (0 < m_zakos.Count)
            {
                if (m_zakos.ContainsKey(G.g_stageTask.m_myLane))
                {
                    foreach (UnitModel um in m_zakos[G.g_stageTask.m_myLane])
                    {
                        byte zako_position = GetZakoTargePosition(um);
                        if (zako_position == 0)
                        {
                            continue;
                        }

                        TargetSelect.SetButtonActive(zako_position, true);
                        TargetSelect.UpdateButton(zako_position, um);
                    }
                }
            }
        }

        /// <summary>
        /// Turns off buttons 0 to 8, then shows each enemy on button 3 + TargetPos; for example,
        /// TargetPos 2 uses button 5. CreateTargetSelect makes only buttons 0 to 8, so a TargetPos
        /// above 5 points past them. The suggestion is refreshed only when more than one part ends
        /// up selectable.
        /// </summary>
        public override void UpdatePartsButton(List<UnitModel> enemies)
        {
            TargetSelect.ClearButton();

            for (byte i = 0; i < 9; ++i)
            {
                TargetSelect.SetButtonActive(i, false);
            }
            foreach (UnitModel em in enemies)
            {
                TargetSelect.SetButtonActive((byte)(3 + em.TargetPos), true);
                TargetSelect.UpdateButton((byte)(3 + em.TargetPos), em);
            }

            if (1 < TargetSelect.GetPartsNum())
            {
                TargetSelect.UpdateSuggest();
            }
        }

        public override void CleanupTarget()
        {
            // Removes the marker group created by CreateGazeMarker, using its stored id.
            G.g_stageTask.m_uiManager.remove(m_gazeMarker);
        }

        public override void SetActiveHp(bool flag)
        {
            // Without a gauge, which only the unit with LocalNpcID 100 gets, this does nothing.
            if (m_bossgauge != null)
            {
                m_bossgauge.SetActive(flag);
            }
        }

        public override void UpdateHp(byte NpcID, float hpratio, bool isheal, bool isanim, bool isHeavyBrow)
        {
            // Only NpcID 100, the same id AddBossGauge accepts, reaches the gauge; other ids
            // return first.
            if (NpcID != 100)
            {
                return;
            }
            m_bossgauge.UpdateHp(hpratio, isheal, isanim, isHeavyBrow);
        }

        /// <summary>
        /// Passes both flags as false, whereas UpdateBossTired passes true and the heavy-blow flag.
        /// </summary>
        public override void InstantUpdateBossTired(float tiredratio)
        {
            m_bossgauge.UpdateTired(tiredratio, false, false);
        }

        public override void UpdateBossTired(float tiredratio, bool isHeavyBrow)
        {
            m_bossgauge.UpdateTired(tiredratio, true, isHeavyBrow);
        }

        public override void PlayFaintDirection()
        {
            m_bossgauge.PlayFaintDirection();
        }

        public override void FaintRecover(float tiredratio)
        {
            m_bossgauge.FaintRecover(tiredratio);
        }

        /// <summary>
        /// Updates buffs only in boss stages and only for the unit with LocalNpcID 100.
        /// </summary>
        public override void UpdateBossBuffs(UnitModel model)
        {
            if (!G.g_stageTask.IsBoss)
            {
                return;
            }
            if (model.LocalNpcID != 100)
            {
                return;
            }
            m_bossgauge.UpdateBuffs(model);
        }

        /// <summary>
        /// Stores a summoned zako in a lane list, in boss stages only. 17/18/20 go to CENTER,
        /// 33/34/36 to LEFT and 65/66/68 to RIGHT whatever the player's lane. 9 goes to the
        /// player's list when the player is CENTER or LEFT, 10 when CENTER or RIGHT, and 12 when
        /// LEFT or RIGHT; these are exactly the cases where GetZakoTargePosition gives a button. 67
        /// and unlisted values are not stored. Lists allow duplicates.
        /// </summary>
        public override void AddSummonZako(UnitModel model)
        {
            if (!G.g_stageTask.IsBoss)
            {
                return;
            }
            byte target_position = model.TargetPos;
            switch (target_position)
            {
                case 17: // left
                case 18: // right
                case 20: // center
                    // A lane's list is created when its first zako arrives.
                    if (!m_zakos.ContainsKey(eLANETYPE.CENTER))
                    {
                        m_zakos.Add(eLANETYPE.CENTER, new List<UnitModel>());
                    }
                    m_zakos[eLANETYPE.CENTER].Add(model);
                    break;
                case 33: // left
                case 34: // right
                case 36: // center
                    if (!m_zakos.ContainsKey(eLANETYPE.LEFT))
                    {
                        m_zakos.Add(eLANETYPE.LEFT, new List<UnitModel>());
                    }
                    m_zakos[eLANETYPE.LEFT].Add(model);
                    break;
                case 65: // left
                case 66: // right
                case 68: // center
                    if (!m_zakos.ContainsKey(eLANETYPE.RIGHT))
                    {
                        m_zakos.Add(eLANETYPE.RIGHT, new List<UnitModel>());
                    }
                    m_zakos[eLANETYPE.RIGHT].Add(model);
                    break;
                case 9: // left : right
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.CENTER:
                                if (!m_zakos.ContainsKey(eLANETYPE.CENTER))
                                {
                                    m_zakos.Add(eLANETYPE.CENTER, new List<UnitModel>());
                                }
                                m_zakos[eLANETYPE.CENTER].Add(model);
                                break;
                            case eLANETYPE.LEFT:
                                if (!m_zakos.ContainsKey(eLANETYPE.LEFT))
                                {
                                    m_zakos.Add(eLANETYPE.LEFT, new List<UnitModel>());
                                }
                                m_zakos[eLANETYPE.LEFT].Add(model);
                                break;
                        }
                    }
                    break;
                case 10: // right : left
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.CENTER:
                                if (!m_zakos.ContainsKey(eLANETYPE.CENTER))
                                {
                                    m_zakos.Add(eLANETYPE.CENTER, new List<UnitModel>());
                                }
                                m_zakos[eLANETYPE.CENTER].Add(model);
                                break;
                            case eLANETYPE.RIGHT:
                                if (!m_zakos.ContainsKey(eLANETYPE.RIGHT))
                                {
                                    m_zakos.Add(eLANETYPE.RIGHT, new List<UnitModel>());
                                }
                                m_zakos[eLANETYPE.RIGHT].Add(model);
                                break;
                        }
                    }
                    break;
                case 12: // left : right
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.LEFT:
                                if (!m_zakos.ContainsKey(eLANETYPE.LEFT))
                                {
                                    m_zakos.Add(eLANETYPE.LEFT, new List<UnitModel>());
                                }
                                m_zakos[eLANETYPE.LEFT].Add(model);
                                break;
                            case eLANETYPE.RIGHT:
                                if (!m_zakos.ContainsKey(eLANETYPE.RIGHT))
                                {
                                    m_zakos.Add(eLANETYPE.RIGHT, new List<UnitModel>());
                                }
                                m_zakos[eLANETYPE.RIGHT].Add(model);
                                break;
                        }
                    }
                    break;
                case 67: // center : center
                    break;
            }
        }

        /// <summary>
        /// Undoes AddSummonZako with the same TargetPos and lane rules, removing one occurrence. It
        /// does nothing outside boss stages or when the list or model is absent. For 9, 10 and 12
        /// the list is picked from the player's lane at removal time, so the model is found only if
        /// that lane matches the one used when it was added.
        /// </summary>
        public override void RemoveSummonZako(UnitModel model)
        {
            if (!G.g_stageTask.IsBoss)
            {
                return;
            }
            byte target_position = model.TargetPos;
            switch (target_position)
            {
                case 17: // left
                case 18: // right
                case 20: // center
                    if (!m_zakos.ContainsKey(eLANETYPE.CENTER))
                    {
                        return;
                    }
                    if (!m_zakos[eLANETYPE.CENTER].Contains(model))
                    {
                        return;
                    }
                    m_zakos[eLANETYPE.CENTER].Remove(model);
                    break;
                case 33: // left
                case 34: // right
                case 36: // center
                    if (!m_zakos.ContainsKey(eLANETYPE.LEFT))
                    {
                        return;
                    }
                    if (!m_zakos[eLANETYPE.LEFT].Contains(model))
                    {
                        return;
                    }
                    m_zakos[eLANETYPE.LEFT].Remove(model);
                    break;
                case 65: // left
                case 66: // right
                case 68: // center
                    if (!m_zakos.ContainsKey(eLANETYPE.RIGHT))
                    {
                        return;
                    }
                    if (!m_zakos[eLANETYPE.RIGHT].Contains(model))
                    {
                        return;
                    }
                    m_zakos[eLANETYPE.RIGHT].Remove(model);
                    break;
                case 9: // left : right
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.CENTER:
                                if (!m_zakos.ContainsKey(eLANETYPE.CENTER))
                                {
                                    return;
                                }
                                if (!m_zakos[eLANETYPE.CENTER].Contains(model))
                                {
                                    return;
                                }
                                m_zakos[eLANETYPE.CENTER].Remove(model);
                                break;
                            case eLANETYPE.LEFT:
                                if (!m_zakos.ContainsKey(eLANETYPE.LEFT))
                                {
                                    return;
                                }
                                if (!m_zakos[eLANETYPE.LEFT].Contains(model))
                                {
                                    return;
                                }
                                m_zakos[eLANETYPE.LEFT].Remove(model);
                                break;
                        }
                    }
                    break;
                case 10: // right : left
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.CENTER:
                                if (!m_zakos.ContainsKey(eLANETYPE.CENTER))
                                {
                                    return;
                                }
                                if (!m_zakos[eLANETYPE.CENTER].Contains(model))
                                {
                                    return;
                                }
                                m_zakos[eLANETYPE.CENTER].Remove(model);
                                break;
                            case eLANETYPE.RIGHT:
                                if (!m_zakos.ContainsKey(eLANETYPE.RIGHT))
                                {
                                    return;
                                }
                                if (!m_zakos[eLANETYPE.RIGHT].Contains(model))
                                {
                                    return;
                                }
                                m_zakos[eLANETYPE.RIGHT].Remove(model);
                                break;
                        }
                    }
                    break;
                case 12: // left : right
                    {
                        switch (G.g_stageTask.m_myLane)
                        {
                            case eLANETYPE.LEFT:
                                if (!m_zakos.ContainsKey(eLANETYPE.LEFT))
                                {
                                    return;
                                }
                                if (!m_zakos[eLANETYPE.LEFT].Contains(model))
                                {
                                    return;
                                }
                                m_zakos[eLANETYPE.LEFT].Remove(model);
                                break;
                            case eLANETYPE.RIGHT:
                                if (!m_zakos.ContainsKey(eLANETYPE.RIGHT))
                                {
                                    return;
                                }
                                if (!m_zakos[eLANETYPE.RIGHT].Contains(model))
                                {
                                    return;
                                }
                                m_zakos[eLANETYPE.RIGHT].Remove(model);
                                break;
                        }
                    }
                    break;
                case 67: // center : center
                    break;
            }
        }
        /// <summary>
        /// Needs the gauge created by AddBossGauge, unlike SetActiveHp, which tolerates its
        /// absence.
        /// </summary>
        public override void SetAngryIcon(bool flag)
        {
            m_bossgauge.SetAngryIcon(flag);
        }
    }
}
