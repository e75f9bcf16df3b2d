/*
 * Drives one target-selection button in the battle UI. Initialize builds the button from a prefab
 * panel through the stage UI manager, wires its click to the caller's delegate and collects up to
 * eight status-effect slots. Later calls refresh it from a UnitModel: name colored by HP, icons,
 * effect slots, and a line drawn from the button to the model's body. It also plays the lane
 * tweens and works out a suggestion priority that SetSuggest turns into a "recommended" marker.
 * Every other method depends on the panel handle and the components that Initialize stores, so
 * Initialize must return true first.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    #region ターゲットボタンクラス

    /// <summary>
    /// Wraps one target button panel. It caches the panel's components once and reapplies a unit's
    /// state onto them each time UpdateButton runs.
    /// </summary>
    public class TargetButton
    {
        /// @brief ターゲットボタンの制御用クラス
        public enum eTARGETSUGGEST_PRIORITY : byte
        {
            /// <summary>
            /// SetSuggestPriority tests these cases in this same order and stops at the first
            /// match. NONE means no marker is shown.
            /// </summary>
            PRIORITY_1 = 0, /// <summary>詠唱キャンセル対象</summary>
            PRIORITY_2, /// <summary>ティア状態</summary>
            PRIORITY_3, /// <summary>耐性なし状態</summary>
            PRIORITY_4, /// <summary>Aレギオン</summary>
            PRIORITY_5, /// <summary>Bレギオン</summary>
            NONE, /// <summary>おすすめ対象なし</summary>
        };

        /// <summary>
        /// Handle returned by addPanel. Initialize treats 0 as failure, and the other methods pass
        /// this handle back to the UI manager.
        /// </summary>
        private ushort m_GrpTargetButton;  
        private PartsButtonComponent m_ButtonComponent; 
        private UIButton m_Button; 
        private BoxCollider m_ButtonCollider;
        private UIWidget m_Widget;  
        private LineRenderer m_Line;
        private Material m_LineOff;    
        private Material m_LineOn;
        private UIToggle m_Toggle;
        private Art_FieldToScreen m_Fts;
        /// <summary>
        /// Reusable status-effect slots filled in Initialize. Only the icon1..icon8 children that
        /// actually exist are added, so there may be fewer than eight.
        /// </summary>
        private List<StatusIcon> m_Buffs;
        private Art_GameObjectList m_GameObjectList;
        private Art_GameObjectList m_GrpStatusGameObjectList;
        /// <summary>
        /// Written by SetSuggestPriority and read by SetSuggest, so those two must run in that
        /// order.
        /// </summary>
        public eTARGETSUGGEST_PRIORITY m_SuggestPriority;
        /// <summary>
        /// UI manager handle from the latest SetSuggest that got past its NONE check. ClearSuggest
        /// passes this value to remove as it stands.
        /// </summary>
        private ushort suggestIcon;

        public TargetButton()
        {
            m_Buffs = new List<StatusIcon>();
        }

        /// @brief 初期化を行います。
        public bool Initialize(byte pos,OnChangeTarget Delegate)
        {
            // A returned handle of 0 means the panel was not created. The method then stops before
            // touching any components and returns false.
            m_GrpTargetButton = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Grp_targetButton");
            if (m_GrpTargetButton == 0)
            {
                return false;
            }

            // The click component is added to the panel root and given the caller's delegate. The
            // UIButton's onClick then forwards to it, so clicks reach the delegate.
            m_ButtonComponent
                = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton).gameObject.AddComponent<PartsButtonComponent>();
            m_ButtonComponent.Delegate = Delegate;   

            m_Button = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton).GetComponent<UIButton>();
            m_ButtonCollider = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton).GetComponent<BoxCollider>();
            EventDelegate.Add(m_Button.onClick, m_ButtonComponent.onClickEvent);

            m_Widget = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton).GetComponent<UIWidget>();
            m_Line = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton).GetComponentInChildren<LineRenderer>();
            m_LineOff = Resources.Load("System/src/Materials/ui_partsLine_off") as Material;
            m_LineOn = Resources.Load("System/src/Materials/ui_partsLine_on") as Material;

            Art_ConnectLine line = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton).GetComponentInChildren<Art_ConnectLine>();
            // Slot positions 0-2 anchor the connecting line at the bottom of the button, and 3-9
            // anchor it at the top. Any other value leaves startNode as the prefab set it.
            switch (pos)
            {
                case 0:
                case 1:
                case 2:
                    line.startNode = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton, "Grp_partsLine/pos_bottom").gameObject;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    line.startNode = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton, "Grp_partsLine/pos_top").gameObject;
                   
                    break;
            }


            m_GameObjectList = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton).GetComponent<Art_GameObjectList>();
            m_GrpStatusGameObjectList = m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>();
            // Slots icon1..icon8 are looked up by name, and missing ones are skipped. Each slot's
            // icon and its "count" turn sprite start hidden until UpdateButton fills them.
            for (int i = 1; i <= 8; i++)
            {
                GameObject icon = m_GrpStatusGameObjectList.FindByName("icon" + i);
                if( icon == null )
                {
                    continue;
                }
                StatusIcon status = new StatusIcon();
                status.m_icon = icon.GetComponent<UISprite>();
                status.m_turn = icon.FindChild("count").GetComponent<UISprite>();
                status.m_icon.gameObject.SetActive(false);
                status.m_turn.gameObject.SetActive(false);
                m_Buffs.Add(status);
            }

            // The world node is projected from the main battle camera onto the UI camera. This
            // keeps the line's end on the target, which UpdateButton sets to the model's body
            // node.
            m_Fts = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton, "Grp_partsLine/pos_worldNode").GetComponent<Art_FieldToScreen>();
            m_Fts.gameCamera = G.g_stageTask.m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).GetComponent<Camera>();
            m_Fts.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            m_Toggle = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton).GetComponent<UIToggle>();

            // Clears every lane highlight. The CENTER call also switches the line to the "off"
            // material.
            SetActiveLaneColor(eUILANE.CENTER, false);
            SetActiveLaneColor(eUILANE.LEFT, false);
            SetActiveLaneColor(eUILANE.RIGHT, false);
            // In arena battles the connecting line is hidden entirely.
            if (G.g_stageTask.IsArena)
            {
                m_Line.gameObject.SetActive(false);
            }
            return true;
        }

        /// <summary>親トランスフォームを変更する。</summary>
        public void SetParent(Transform parent)
        {
            Transform transform = G.g_stageTask.m_uiManager.getTransform(m_GrpTargetButton);
            if (transform == null)
            {
                return;
            }
            // Zeroing the local position after reparenting puts the panel at the new parent's
            // origin.
            transform.parent = parent;
            transform.localPosition = Vector3.zero;
        }

        public void SetActive(bool flag)
        {
            G.g_stageTask.m_uiManager.setActive(m_GrpTargetButton, flag);
        }

        public void SetActiveLaneColor(eUILANE uilane, bool flag)
        {
            // CENTER toggles icon7 and also swaps the line between its on and off materials. LEFT
            // and RIGHT only toggle icon8 and icon9. Any other lane does nothing.
            switch (uilane)
            {
                case eUILANE.CENTER:
                    m_GameObjectList.FindByName("icon7").SetActive(flag);
                    if (flag)
                    {
                        m_Line.material = m_LineOn;
                    }
                    else
                    {
                        m_Line.material = m_LineOff;
                    }
                    break;
                case eUILANE.LEFT:
                    m_GameObjectList.FindByName("icon8").SetActive(flag);
                    break;
                case eUILANE.RIGHT:
                    m_GameObjectList.FindByName("icon9").SetActive(flag);
                    break;
            }
        }

        /// <summary>
        /// Builds the label text by wrapping the name in a bracketed color code and closing it with
        /// white. As a side effect it also sets the outline color of text0.
        /// </summary>
        private string CreateHpColor(UnitModel model, string name)
        {
            string hpname = string.Empty;

            // The default is colorData 8 for text and 11 for the outline, used when the HP ratio
            // is 0.6 or higher.
            hpname = "[" + ColorX.RGBToHex(G.g_stageTask.m_colorData[8].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";
            m_GameObjectList.FindByName("text0").GetComponent<UILabel>().effectColor = G.g_stageTask.m_colorData[11].color;
            // Below 0.3 uses colors 10 and 13, and from 0.3 up to below 0.6 uses 9 and 12. For
            // example, a ratio of 0.45 fails the first test and passes the second, giving 9 and
            // 12.
            if (model.Param.LeftHpRatio() < 0.3f)
            {
                hpname = "[" + ColorX.RGBToHex(G.g_stageTask.m_colorData[10].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";
                m_GameObjectList.FindByName("text0").GetComponent<UILabel>().effectColor = G.g_stageTask.m_colorData[13].color;
            }
            else if (model.Param.LeftHpRatio() < 0.6f && model.Param.LeftHpRatio() >= 0.3f)
            {
                hpname = "[" + ColorX.RGBToHex(G.g_stageTask.m_colorData[9].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";
                m_GameObjectList.FindByName("text0").GetComponent<UILabel>().effectColor = G.g_stageTask.m_colorData[12].color;
            }
            return hpname;
        }

        public void SetButtonEnable(bool flag)
        {
            // Both the UIButton and its collider are switched, so a disabled button neither
            // changes appearance nor receives touches. The visual state is then applied
            // immediately.
            m_Button.enabled = flag;
            m_ButtonCollider.enabled = flag;
            if( flag )
            {
                m_Button.SetState(UIButtonColor.State.Normal, true);
            }else{
                m_Button.SetState(UIButtonColor.State.Disabled, true);
            }
        }
        /// <summary>
        /// Fully resets the button for the given model on every call. It re-enables the button,
        /// clears the lanes and effect slots, and sets the toggle off, then reapplies the model's
        /// HP, drop, part and effect state.
        /// </summary>
        public void UpdateButton(UnitModel model, string partsstatus, string name)
        {
            TriLogger.Log("model:" + model.LocalNpcID );
            // The click component stores the NPC id, so the click delegate receives whichever
            // model was shown last.
            m_ButtonComponent.LocalNpcID = model.LocalNpcID;
            // Points the screen-projection target at the model's body node, so the line follows
            // this unit.
            m_Fts.targetNode = model.GetNodeTransform(eMODELNODES.BODY).gameObject;
            m_Widget.alpha = 1;
            SetButtonEnable(true);
            SetActiveLaneColor(eUILANE.CENTER, false);
            SetActiveLaneColor(eUILANE.LEFT, false);
            SetActiveLaneColor(eUILANE.RIGHT, false);
            m_Line.material = m_LineOff;
            m_Toggle.startsActive = true;
            m_Toggle.Set(false, true);   

            m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = CreateHpColor(model, name);
            // Full HP is checked before death, so icon5, the half alpha and the disabled state
            // apply only when the ratio is below 1 and the model is dead.
            if (  model.Param.LeftHpRatio() >= 1.0f )
            {
                m_GameObjectList.FindByName("icon5").SetActive(false);
            }
            else if (model.IsDead() )
            {
                m_GameObjectList.FindByName("icon5").SetActive(true);
                m_Widget.alpha = 0.5f;
                SetButtonEnable(false);
            }
            else
            {
                m_GameObjectList.FindByName("icon5").SetActive(false);
            }

            // icon6 is shown whenever the model has one or more drops.
            if (model.Param.DropNum > 0)
            {
                m_GameObjectList.FindByName("icon6").SetActive(true);
            }
            else
            {
                m_GameObjectList.FindByName("icon6").SetActive(false);
            }

            // アイコンの更新
            if (partsstatus == string.Empty)
            {
                m_GameObjectList.FindByName("icon4").SetActive(false);
            }
            else
            {
                m_GameObjectList.FindByName("icon4").SetActive(true);
                m_GameObjectList.FindByName("icon4").GetComponent<UISprite>().spriteName = partsstatus;
            }

            // Every slot is hidden first so that effects left over from a previously shown model
            // do not linger.
            foreach (StatusIcon buff in m_Buffs)
            {
                buff.m_icon.gameObject.SetActive(false);
                buff.m_turn.gameObject.SetActive(false);
            }

            int count = 0;
            foreach( Buff buff in model.Param.Buffs )
            {
                if (count >= m_Buffs.Count)
                {
                    break;
                }
                m_Buffs[count].m_icon.gameObject.SetActive(true);
                byte buffId = (byte)buff.m_effecttype;
                // The sprite name is the effect type as three digits plus 0 if cancelable or 1 if
                // not. For example, type 12 and cancelable gives "ico_status_012_0".
                m_Buffs[count].m_icon.spriteName = "ico_status_" + buffId.ToString("D3") + "_" + (buff.m_cancelable ? 0 : 1).ToString("D1");

                // Buffs and debuffs share one slot list, buffs first, so slot order is all buffs
                // followed by all debuffs. The list holds only the iconN children that exist under
                // list0 (at most eight), and effects beyond the last slot are not shown.
                m_Buffs[count].m_turn.gameObject.SetActive(true);
                // The turn-count sprite name is built from the remaining turn number, for example
                // "ico_status_nums_3".
                m_Buffs[count].m_turn.spriteName = "ico_status_nums_" + buff.m_turn.ToString();

                count++;
            }
            foreach (DeBuff debuff in model.Param.Debuffs)
            {
                if (count >= m_Buffs.Count)
                {
                    break;
                }
                m_Buffs[count].m_icon.gameObject.SetActive(true);
                byte debuffId = (byte)debuff.m_effecttype;
                m_Buffs[count].m_icon.spriteName = "ico_status_" + debuffId.ToString("D3") + "_" + (debuff.m_cancelable ? 0 : 1).ToString("D1");

                m_Buffs[count].m_turn.gameObject.SetActive(true);
                m_Buffs[count].m_turn.spriteName = "ico_status_nums_" + debuff.m_turn.ToString();
                count++;
            }

            // count is the number of filled slots, capped at the slot count. For example, 3 buffs
            // and 2 debuffs give 5, which plays tween8. Four or fewer effects play tween9.
            if ( count > 4 )
            {
                m_GameObjectList.FindByName("tween8").GetComponent<Art_UIPlayTweens>().Play();
            }
            else
            {
                m_GameObjectList.FindByName("tween9").GetComponent<Art_UIPlayTweens>().Play();
            }

            // These are the same tweens that PlayTweenFixed plays with flag false for CENTER, LEFT
            // and RIGHT, so every lane starts out unfixed.
            m_GameObjectList.FindByName("tween5").GetComponent<Art_UIPlayTweens>().Play();
            m_GameObjectList.FindByName("tween6").GetComponent<Art_UIPlayTweens>().Play();
            m_GameObjectList.FindByName("tween7").GetComponent<Art_UIPlayTweens>().Play();
        }


        public void PlayTweenSelected(eUILANE uilane)
        {
            // LEFT plays tween0 and RIGHT plays tween1. CENTER and any other lane play nothing.
            switch(uilane)
            {
                case eUILANE.LEFT:
                    m_GameObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();  
                    break;

                case eUILANE.RIGHT:
                    m_GameObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play();
                    break;

            }
        }

        public void PlayTweenFixed( eUILANE uilane, bool flag )
        {
            // Each lane has a fixed tween (tween2/3/4 for CENTER/LEFT/RIGHT) and an unfixed tween
            // (tween5/6/7), chosen by flag.
            switch (uilane)
            {
                case eUILANE.CENTER:

                    if( flag )
                    {
                        m_GameObjectList.FindByName("tween2").GetComponent<Art_UIPlayTweens>().Play();
                    }
                    else
                    {
                        m_GameObjectList.FindByName("tween5").GetComponent<Art_UIPlayTweens>().Play();
                    }
                    
                    break;
                case eUILANE.LEFT:
                    if (flag)
                    {
                        m_GameObjectList.FindByName("tween3").GetComponent<Art_UIPlayTweens>().Play();
                    }
                    else
                    {
                        m_GameObjectList.FindByName("tween6").GetComponent<Art_UIPlayTweens>().Play();
                    }
                   
                    break;

                case eUILANE.RIGHT:
                    if (flag)
                    {
                        m_GameObjectList.FindByName("tween4").GetComponent<Art_UIPlayTweens>().Play();
                    }
                    else
                    {
                        m_GameObjectList.FindByName("tween7").GetComponent<Art_UIPlayTweens>().Play();
                    }
                   

                    break;

            }           
        }

        public void SetSuggestPriority(UnitModel model)
        {
            // The priority starts at NONE so that any case not matched below leaves no suggestion.
            m_SuggestPriority = eTARGETSUGGEST_PRIORITY.NONE;

            // LESSER NPCs return before the region table is read.
            if (model.Param.NpcType == eNPCTYPE.LESSER)
            {
                m_SuggestPriority = eTARGETSUGGEST_PRIORITY.NONE;
                return;
            }

            // caution_region is indexed from NPC id 100. For example, LocalNpcID 103 reads entry
            // 3.
            int index = model.LocalNpcID - 100;
            // A region value of 2 suppresses the suggestion, even if a cancel or tear condition
            // would have matched.
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[index] == 2)
            {
                m_SuggestPriority = eTARGETSUGGEST_PRIORITY.NONE;
                return;
            }

            // The cancel-target check applies only while the turn is charging. The model must
            // match one of the three cancel ids.
            if (G.g_stageTask.m_CurrentTurnInfo.m_IsCharging)
            {
                if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.cancel_region_id1 == model.LocalNpcID ||
                G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.cancel_region_id2 == model.LocalNpcID ||
                G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.cancel_region_id3 == model.LocalNpcID)
                {
                    m_SuggestPriority = eTARGETSUGGEST_PRIORITY.PRIORITY_1;
                    return;
                }
            }
            //ティア状態
            if (model.IsTear())
            {
                m_SuggestPriority = eTARGETSUGGEST_PRIORITY.PRIORITY_2;
                return;
            }
            // A region value of 4 gives PRIORITY_3 only when the model is also weak. Otherwise it
            // falls through and ends as NONE, as does any region value not tested here.
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[index] == 4 && model.IsWeakStat())
            {
                m_SuggestPriority = eTARGETSUGGEST_PRIORITY.PRIORITY_3; 
                return;
            }
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[index] == 1)
            {
                m_SuggestPriority = eTARGETSUGGEST_PRIORITY.PRIORITY_4;
                return;
            }

            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[index] == 0)
            {
                m_SuggestPriority = eTARGETSUGGEST_PRIORITY.PRIORITY_5;
                return;
            }
        }

        public void SetSuggest()
        {
            // Nothing is created for NONE, and suggestIcon keeps its previous value.
            if ( m_SuggestPriority == eTARGETSUGGEST_PRIORITY.NONE)
            {
                return;
            }
            // Every call adds a new marker group under node0 and overwrites suggestIcon with the
            // new handle. The marker is set to the recommended sprite and its open animation is
            // started.
            suggestIcon = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_suggest", m_GameObjectList.FindByName("node0").transform, string.Empty);
            GrpSuggestComponent grp = G.g_stageTask.m_uiManager.getGameObject(suggestIcon).AddComponent<GrpSuggestComponent>();
            grp.UpdateSprite(GrpSuggestComponent.eSpriteType.RECOMMENDED);
            grp.PlayTween(GrpSuggestComponent.eAnimationType.OPEN, null);
        }
        public void ClearSuggest()
        {
            // Removes only the group whose handle is currently stored in suggestIcon.
            G.g_stageTask.m_uiManager.remove(suggestIcon);
        }
    }
    #endregion
}
