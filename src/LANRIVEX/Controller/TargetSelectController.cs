/*
 * Drives the battle target-selection panel. Initialize loads the panel and marker prefabs, maps
 * nine layout nodes and wires the confirm button to a caller callback. In each input round,
 * callers register buttons by slot and fill them from unit models through UpdateButton, which
 * records each NPC ID's slot in m_Parts. SetCommandInputTime opens the panel and UpdateGauge
 * drains the timer. Picking a unit calls SetTargetMarker, which pins the marker to the unit's body
 * and fills the detail window; TargetDecided or EndCommandInput then locks or closes the panel,
 * and ClearButton resets per-round state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    public class TargetSelectController
    {
        // Prefab_ID, list
        private ushort     m_PnlTargetSelect; 		// pre_Pnl_TargetSelect	
        /// <summary>
        /// UI manager handle of the marker group; it stays 0 until Initialize creates the group,
        /// and Initialize fails if the handle is still 0.
        /// </summary>
        private ushort     m_SprMarker;			// ターゲットマーカー
        /// <summary>
        /// Named-child list of the panel root, holding node1 to node9, the gauge parts icon0 and
        /// icon1, and the gauge holder node0.
        /// </summary>
        private Art_GameObjectList m_GameObjectList;        
		/// <summary>
		/// Detail window holding list0 for normal targets, list1 for arena targets, text0, icon0,
		/// icon1, button0, node0, node1 and the tweens tween0 and tween1.
		/// </summary>
		private Art_GameObjectList m_GrpTargetDetailWindow;	// list1の中のlist
		/// <summary>
		/// Found as "list1" inside the detail window and written only by the arena detail path.
		/// </summary>
		private Art_GameObjectList m_GrpContentPvP;			// 上のlist用アリーナ専
        
        /// <summary>
        /// Keys 0 to 8 map to the objects node1 to node9, so only those slot keys accept buttons.
        /// </summary>
        private Dictionary<byte, Transform>       m_PosNodes;     // ボタンレイアウトする場所
        private Dictionary<byte, TargetButton>    m_Buttons;      // ターゲットボタンまとめ

        /// <summary>
        /// Maps a unit's LocalNpcID to its slot key. Dictionary.Add throws on a repeated NPC ID, so
        /// ClearButton must empty this map between rounds.
        /// </summary>
        private Dictionary<byte, byte>    m_Parts;        // 存在しているパーツ

        /// <summary>
        /// Stays null if Initialize stops before the marker is built; both SetTargetMarker
        /// overloads return early in that case.
        /// </summary>
        private Art_FieldToScreen     m_fts;

        private GameObject panel;

        /// <summary>
        /// Becomes true once tween0 has opened the detail window, so the window opens only once per
        /// round. SetCommandInputTime resets it, and EndCommandInput reads it to choose between the
        /// closing tween and an immediate hide.
        /// </summary>
        private bool IsDetailOpen = false;


        // リスト追加
        private List<TargetButton> m_SuggestButtons = new List<TargetButton>();
        
		// ゲッター
		public int GetPartsNum()
		{ 
            // Counts the NPC IDs registered through UpdateButton since the last ClearButton.
            return m_Parts.Count;
        }

        public TargetSelectController()
        {
            m_PnlTargetSelect   = 0;
            m_SprMarker         = 0;

            m_PosNodes = new Dictionary<byte, Transform>();
            m_Buttons = new Dictionary<byte, TargetButton>();
            
            m_Parts = new Dictionary<byte, byte>();
            
            m_fts = null;
        }

        /// <summary>
        /// Steps run in order and each uses fields filled earlier. On a failure it returns false at
        /// that point and leaves the earlier steps applied. A second call throws, because
        /// m_PosNodes.Add would repeat its keys.
        /// </summary>
        public bool Initialize(System.Action action)
        {
            m_PnlTargetSelect   = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_TargetSelect");

            if (m_PnlTargetSelect == 0) {
                TriLogger.Log("pre_Pnl_TargetSelect prefab none");
                return false;
            }

            panel = G.g_stageTask.m_uiManager.getGameObject(m_PnlTargetSelect);
                
            m_GameObjectList = G.g_stageTask.m_uiManager.getTransform(m_PnlTargetSelect).GetComponent<Art_GameObjectList>();
            if (m_GameObjectList == null) {
                TriLogger.Log("pre_Pnl_TargetSelect GameObjectList none");
                return false;
            }

			//-----
			m_GrpTargetDetailWindow = m_GameObjectList.FindByName("list1").GetComponent<Art_GameObjectList>();
			if(m_GrpTargetDetailWindow == null) {
				TriLogger.Log("pre_Pnl_TargetSelct list1 none");
				return false;
            }
			
  			m_GrpContentPvP = m_GrpTargetDetailWindow.FindByName("list1").GetComponent<Art_GameObjectList>();
			
			//-----
            // node9まで生成
            for (byte i = 0; i < 9; ++i)
            {
                // Slot key i maps to the object named node(i+1); for example, key 0 maps to
                // "node1" and key 8 maps to "node9".
                m_PosNodes.Add(i, m_GameObjectList.FindByName("node" + (i + 1)).transform);
            }

            // ターゲットマーカー作成
            m_SprMarker = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Spr_marker", m_PnlTargetSelect, string.Empty);
			// On failure it returns without logging, and m_fts stays null.
			if(m_SprMarker == 0) { return false; }
			
			//-----
			                
            m_fts = G.g_stageTask.m_uiManager.getTransform(m_SprMarker).GetComponent<Art_FieldToScreen>();

            // FieldToScreen gets both the world camera and the UI camera so it can project the
            // target's body node onto the UI layer.
            m_fts.gameCamera = G.g_stageTask.m_objs[Task.eGOBJID.CAMERA_GROUP_ROOT].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).GetComponent<Camera>();
            m_fts.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            
			//-----
			m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().fillAmount = 1.0f;
			// The gauge starts full and hidden until SetCommandInputTime shows it.
			m_GameObjectList.FindByName("node0").SetActive(false);

			// Each click on button0 invokes the callback passed to Initialize.
			EventDelegate.Add(
				m_GrpTargetDetailWindow.FindByName("button0").GetComponent<UIButton>().onClick, 
				() => {action (); }
			);
			
			//-----
			SetShowPanel(false);
			
			return true;
        }

        public void SetShowPanel(bool flag)
        {
            panel.SetActive(flag);
        }

        // 各ボタン登録
        public void AddPartsButton(byte pos, TargetButton button)
        {
            // A slot key outside 0 to 8 is ignored. Registering the same key twice throws, because
            // m_Buttons.Add rejects duplicates.
            if (!m_PosNodes.ContainsKey(pos))
            {
                return;
            }

            // The button is parented under its layout node, so it takes that node's position.
            button.SetParent(m_PosNodes[pos]);

            m_Buttons.Add(pos, button);
        }

        public void SetButtonActive(byte pos, bool flag)
        {
            if (!m_Buttons.ContainsKey(pos))
            {
                return;
            }

            m_Buttons[pos].SetActive(flag);
        }

        /// <summary>
        /// Buttons stay registered in m_Buttons. Only the NPC-to-slot map and the suggestion list
        /// are reset, and each suggested button first clears its own highlight.
        /// </summary>
        public void ClearButton()
        {
            m_Parts.Clear();
            foreach(TargetButton suggestbutton in m_SuggestButtons)
            {
                suggestbutton.ClearSuggest();
            }
            m_SuggestButtons.Clear();
        }

        // 残りHPに応じた名前の色付け
        private string CreateHpColor(UnitModel model, string name)
        {
            // Returns the name wrapped in bracketed color tags, with white restored after it. It
            // also sets the outline color of the detail window's text0 label as a side effect.
            string ret = string.Empty;
            ret = "[" + ColorX.RGBToHex(G.g_stageTask.m_colorData[17].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";
            m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().effectColor = Color.black;

            // The default pair is color entries 17 and black; later branches override it. For
            // example, a ratio of 0.45 uses entries 18 and 12, a ratio of 0.2 uses entries 19 and
            // 13, and a ratio of 0.6 or more keeps the default.
            if (model.Param.LeftHpRatio() < 0.3f)
            {
                ret = "[" + ColorX.RGBToHex(G.g_stageTask.m_colorData[19].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";
                m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().effectColor = G.g_stageTask.m_colorData[13].color;
            }
            else if (model.Param.LeftHpRatio() < 0.6f && model.Param.LeftHpRatio() >= 0.3f)
            {
                ret = "[" + ColorX.RGBToHex(G.g_stageTask.m_colorData[18].color) + "]" + name + "[" + ColorX.RGBToHex(Color.white) + "]";
                m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().effectColor = G.g_stageTask.m_colorData[12].color;
            }

            return ret;
        }

        // パーツ状態アイコン名取得
        private string GetPartsStatusSprite(UnitModel model)
        {
            // LESSER units never get a status icon.
            if (model.Param.NpcType == eNPCTYPE.LESSER)
            {
                return string.Empty;
            }

            // Non-LESSER units index caution_region by their NPC ID minus 100; for example, ID 102
            // reads entry 2.
            int localNpcID = model.LocalNpcID - 100;
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[localNpcID] == 0)
            {
                return string.Empty;
            }
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[localNpcID] == 2)
            {
                return "ico_partsStatus_3";
            }
            // A value of 4 yields the icon only while model.IsTear() is true; otherwise checking
            // falls through to the faint-region test.
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[localNpcID] == 4 && model.IsTear())
            {
                return "ico_partsStatus_0";
            }
            // The faint icon applies only when the pattern is 1 or 2 and the unit's ID matches one
            // of the three faint IDs.
            if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_pattern == 1
                || G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_pattern == 2)
            {
                if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id1 == model.LocalNpcID
                    || G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id2 == model.LocalNpcID
                    || G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.region_break_faint_id3 == model.LocalNpcID)
                {
                    return "ico_partsStatus_5";
                }
            }

            return string.Empty;
        }

        // 対象ボタンの表示情報一括更新
        public void UpdateButton(byte pos, UnitModel model, string name)
        {
            if(!m_Buttons.ContainsKey(pos))
            {
                return;
            }
            
            // Takes the caller's name and no status icon, and does not add the button to the
            // suggestion list.
            m_Buttons[pos].UpdateButton(model, string.Empty, name);
            
            // Records the NPC's slot so GetPartsButtonFromNpcid can find its button later.
            m_Parts.Add(model.LocalNpcID, pos);
        }

        // 対象ボタンの表示情報一括更新
        public void UpdateButton(byte pos, UnitModel model)
        {
            if (!m_Buttons.ContainsKey(pos))
            {
                return;
            }
            
            // Unlike the named overload, this one derives the status icon and uses the model's own
            // name.
            m_Buttons[pos].UpdateButton(model, GetPartsStatusSprite(model), model.Param.Name);
            
            m_Parts.Add(model.LocalNpcID, pos);
            // サジェストフラグが立っていなかったら抜ける
            if ( !G.g_stageTask.IsSuggest() )
            { 
                return;
            }

            // サジェスト優先ボタン選定
            m_Buttons[pos].SetSuggestPriority( model );

            m_SuggestButtons.Add(m_Buttons[pos]);
        }

        public TargetButton GetPartsButtonFromNpcid(byte npcid)
        {
            if (!m_Parts.ContainsKey(npcid))
            {
                return null;
            }

            if (!m_Buttons.ContainsKey(m_Parts[npcid]))
            {
                return null;
            }

            // Resolves NPC ID to slot and then slot to button; it returns null if either step is
            // missing.
            return m_Buttons[m_Parts[npcid]];
        }

        public List<byte> GetBossNpcidList()
        {
            List<byte> ret = new List<byte>();

            // IDs of 100 and above count as boss parts, matching the offset used for
            // caution_region. Result order follows the dictionary's enumeration.
            foreach (byte i in m_Parts.Keys)
            {
                if (i >= 100)
                {
                    ret.Add(i);
                }
            }

            return ret;
        }

        public List<byte> GetZakoNpcidList()
        {
            List<byte> ret = new List<byte>();

            foreach (byte i in m_Parts.Keys)
            {
                if (i < 100)
                {
                    ret.Add(i);
                }
            }

            return ret;
        }

        public void SetTargetMarker(UnitModel model, string name, eCLASS front, Dictionary<eCLASS, bool> deadstats)
        {
            if (m_fts == null)
            {
                return;
            }

            // The marker is shown before any detail check, so it stays visible even when
            // SetTargetDetail returns early.
            G.g_stageTask.m_uiManager.setActive(m_SprMarker, true);
            m_fts.targetNode = model.GetNodeTransform(eMODELNODES.BODY).gameObject;
			   
			SetTargetDetailArena(model, name, front, deadstats);
        }

        public void SetTargetMarker(UnitModel model)
        {
            if (m_fts == null)
            {
                return;
            }

            G.g_stageTask.m_uiManager.setActive(m_SprMarker, true);
            m_fts.targetNode = model.GetNodeTransform(eMODELNODES.BODY).gameObject;

			// The normal detail window shows the derived status icon and the model's own name.
			SetTargetDetail(model, GetPartsStatusSprite(model), model.Param.Name);
        }
		
		//-----
		private void SetTargetDetailArena(UnitModel model, string name, eCLASS front, Dictionary<eCLASS, bool> deadstats)
		{
			// The arena layout swaps list0 for list1 and always hides list1's icon1.
			m_GrpTargetDetailWindow.FindByName("list0").SetActive(false);
			m_GrpTargetDetailWindow.FindByName("list1").SetActive(true);
			
			m_GrpContentPvP.FindByName("text0").GetComponent<UILabel>().text = CreateHpColor(model, name);
			m_GrpContentPvP.FindByName("icon1").SetActive(false);

			if(IsDetailOpen == false) {
				m_GrpTargetDetailWindow.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
				IsDetailOpen = true;
			}
		}
		
		//-----
		private void SetTargetDetail(UnitModel model, string partsstatus, string name)
		{
			// No detail is shown during the auto phase or while the panel is hidden.
			if(G.g_stageTask.PhaseAuto == true) { return; }
			if(this.panel.activeSelf == false) { return; }
			
			m_GrpTargetDetailWindow.FindByName("list0").SetActive(true);
			m_GrpTargetDetailWindow.FindByName("list1").SetActive(false);
			
			if( model.Param.NpcType == eNPCTYPE.LESSER ) {
                m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().text = CreateHpColor(model, name);
            }
            else if( model.Param.NpcType == eNPCTYPE.BOSS
			    || model.Param.NpcType == eNPCTYPE.REGION
			    || model.Param.NpcType == eNPCTYPE.REGION_SPARE)
            {
			    if( G.g_stageTask.IsArena == true ) {
					m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().text = CreateHpColor(model, name);
				} else {
					// Outside the arena, boss and region targets get the stage's boss_name_str_id
					// and " - " before the HP-colored part name.
					m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().text
					= "[" + ColorX.RGBToHex(G.g_stageTask.m_colorData[17].color) + "]"
                      +  G.g_stageTask.m_stage.boss_name_str_id + " - "
					  + "[" + ColorX.RGBToHex(Color.white) + "]"
					  +  CreateHpColor(model, name);
				}
			}
            else
            {
                m_GrpTargetDetailWindow.FindByName("text0").GetComponent<UILabel>().text = CreateHpColor(model, name);
            }

			// icon0 shows only when the target has a DropNum above 0.
			if(model.Param.DropNum > 0)
			{
				m_GrpTargetDetailWindow.FindByName("icon0").SetActive(true);
			}
			else
			{
				m_GrpTargetDetailWindow.FindByName("icon0").SetActive(false);
			}
			
			// An empty status string hides icon1; otherwise icon1 shows that sprite.
			if(partsstatus == string.Empty) {
				m_GrpTargetDetailWindow.FindByName("icon1").SetActive(false);
			} else {
				m_GrpTargetDetailWindow.FindByName("icon1").SetActive(true);
				m_GrpTargetDetailWindow.FindByName("icon1").GetComponent<UISprite>().spriteName = partsstatus;
			}
			
			if(IsDetailOpen == false) {
				m_GrpTargetDetailWindow.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
				IsDetailOpen = true;
			}
		}

		// 時間表示
		public void SetCommandInputTime(float InputTime)
		{
			// Stored for UpdateGauge, which divides by it to get the remaining fraction.
			MaxInputTime = InputTime;

			m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().fillAmount = 1.0f;
			m_GameObjectList.FindByName("node0").SetActive(true);
			
			// Re-enables the confirm button's input, including its collider, after TargetDecided
			// disabled it.
			m_GrpTargetDetailWindow.FindByName("button0").GetComponent<UIButton>().enabled = true;
			m_GrpTargetDetailWindow.FindByName("button0").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
			m_GrpTargetDetailWindow.FindByName("button0").GetComponent<BoxCollider>().enabled = true;
			
			// Shows node1 and hides node0; TargetDecided swaps these back.
			m_GrpTargetDetailWindow.FindByName("node0").SetActive(false);
			m_GrpTargetDetailWindow.FindByName("node1").SetActive(true);
			
			// Clearing the flag lets the next selection play tween0 again.
			IsDetailOpen = false;
			
			SetShowPanel(true);
			
			// The marker stays hidden until SetTargetMarker picks a unit.
			G.g_stageTask.m_uiManager.setActive(m_SprMarker, false);
		}

		private float MaxInputTime;
		public void UpdateGauge(float time)
		{
			// Zero or negative time empties the gauge and leaves the sprites as they were.
			if(time <= 0.0f) { m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().fillAmount = 0.0f; return; } 
			
			// Bands use the remaining fraction. For example, with a maximum of 30, a time of 6
			// gives 0.2, so the sprite is fg3 and icon1 is shown; a time of 12 gives 0.4, so the
			// sprite is fg2.
			if(time / MaxInputTime <= 0.25f) {
				m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "spr_gageTimeLest_fg3";
				m_GameObjectList.FindByName("icon1").SetActive(true);
			} else if(time / MaxInputTime <= 0.50f) {
				m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "spr_gageTimeLest_fg2";
				m_GameObjectList.FindByName("icon1").SetActive(false);
			} else {
				m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "spr_gageTimeLest_fg1";
				m_GameObjectList.FindByName("icon1").SetActive(false);
			}
			
			// Both gauge sprites get the same fill, even while icon1 is hidden.
			m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().fillAmount = time / MaxInputTime;
			m_GameObjectList.FindByName("icon1").GetComponent<UISprite>().fillAmount = time / MaxInputTime;
		}
		
		// 入力終了
		public void EndCommandInput()
		{
            foreach (TargetButton button in m_Buttons.Values)
            {
                button.SetButtonEnable(false);
            }
			if(IsDetailOpen == true) {
				// If the window was opened, the panel hides only after the closing tween finishes;
				// otherwise it hides at once.
				m_GrpTargetDetailWindow.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play(
					() => {
						SetShowPanel(false);
					}
				);
			} else {
				SetShowPanel(false);
			}
			
			m_GameObjectList.FindByName("node0").SetActive(false);
			G.g_stageTask.m_uiManager.setActive(m_SprMarker, false);
		}
		
		// 入力完了
		public void TargetDecided()
		{
            foreach (TargetButton button in m_Buttons.Values)
            {
                button.SetButtonEnable(false);
            }

            // Disables the confirm button visually and removes its collider, so the target cannot
            // be confirmed twice.
            m_GrpTargetDetailWindow.FindByName("button0").GetComponent<UIButton>().enabled = false;
			m_GrpTargetDetailWindow.FindByName("button0").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			m_GrpTargetDetailWindow.FindByName("button0").GetComponent<BoxCollider>().enabled = false;
			
			m_GrpTargetDetailWindow.FindByName("node0").SetActive(true);
			m_GrpTargetDetailWindow.FindByName("node1").SetActive(false);			
		}
		// 優先度が高い順にソート
        private int SortSuggestPriority ( TargetButton a, TargetButton b)
        {
            // Ascending comparison, so the smallest m_SuggestPriority value sorts to index 0.
            return a.m_SuggestPriority.CompareTo(b.m_SuggestPriority);
        }

        // サジェスト表示の更新
        public void UpdateSuggest()
        {
            if ( !G.g_stageTask.IsSuggest() )
            {
                return;
            }

            if ( m_SuggestButtons.Count <= 0 )
            {
                return; 
            }

            // Sorts the collected buttons in place and highlights only the first one.
            m_SuggestButtons.Sort(SortSuggestPriority);

            m_SuggestButtons[0].SetSuggest();
        }

		void bop()
		{
			SetShowPanel(false);
		}
	}
}
