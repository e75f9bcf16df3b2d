/*
 * Drives a boss's on-screen gauge: HP and tired fill bars, a tired percentage label, faint and
 * angry states, and up to eight status-effect icons. The constructor builds the UI group, links it
 * to the main and UI cameras, caches tweens and icon slots, sets full HP and zero tired, then
 * hides the gauge. After SetNode attaches it to the boss's head node, callers push new values
 * through the Update methods. Each HP, tired and buff update is also forwarded to the battle
 * header's boss status. PlayFaintDirection hides the tired bar until FaintRecover shows it again.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
	public class BossGauge
	{

		/// <summary>
		/// Picks which tween variant plays. Only NORMAL and HEAVY_BLOW are registered in the
		/// animation dictionaries.
		/// </summary>
		public enum eANIMATION_TYPE : byte
		{
			NORMAL = 0,
			HEAVY_BLOW, 
			Max,
		}

		/// <summary>
		/// Zero means addGroup failed, and the constructor stops there.
		/// </summary>
		private ushort m_uiid;
		private Art_FieldToScreen m_fts;
		private UIWidget m_widget;
		private Art_GameObjectList m_GameObjectList;
		private List<StatusIcon> m_Buffs;
		
		
		//個別アニメーション用
		private Dictionary<eANIMATION_TYPE,Art_UIPlayTweens> damageAnims = new Dictionary<eANIMATION_TYPE, Art_UIPlayTweens>();
		/// <summary>
		/// Filled in the constructor: tired uses tween0 (HEAVY_BLOW) and tween1 (NORMAL), damage
		/// uses tween2 and tween3.
		/// </summary>
		private Dictionary<eANIMATION_TYPE,Art_UIPlayTweens> tiredAnims = new Dictionary<eANIMATION_TYPE, Art_UIPlayTweens>();

		public BossGauge()
		{
			// uiidを作成.
			m_uiid = G.g_stageTask.m_uiManager.addGroup(
				"UI/Battle/Component/pre_Grp_bossGauge"
				, G.g_stageTask.m_uiManager.getTransform(G.g_stageTask.m_uiids[Task.eUIID.PNL_NONELAYOUT])
				, string.Empty
			);
			// Each early return here and below skips the rest of the setup, including the initial
			// gauge values and the final hide.
			if (m_uiid == 0) { return; }

			// widgetを取得.
			m_widget = G.g_stageTask.m_uiManager.getTransform(m_uiid).GetComponent<UIWidget>();
			if (m_widget == null) { return; }
			
			m_fts = G.g_stageTask.m_uiManager.getTransform(m_uiid).GetComponent<Art_FieldToScreen>();
			if (m_fts == null) { return; }
			m_fts.gameCamera = G.g_stageTask.m_objs[Task.eGOBJID.CAMERA_GROUP_ROOT].transform.Find(
				C.CAMERAGROUP_MAINCAMERA_PATH
			).GetComponent<Camera>();
			m_fts.uiCamera = (GameObject.Find("UICamera")).GetComponent<Camera>();
			
			//ゲージオブジェクトリスト管理用
			m_GameObjectList = G.g_stageTask.m_uiManager.getGameObject(m_uiid).GetComponent<Art_GameObjectList>();
			
			//タイアードアニメーション準備
			tiredAnims.Add(eANIMATION_TYPE.HEAVY_BLOW, m_GameObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
			tiredAnims.Add(eANIMATION_TYPE.NORMAL,     m_GameObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
			
			//ダメージアニメーション準備
			damageAnims.Add(eANIMATION_TYPE.HEAVY_BLOW, m_GameObjectList.FindByName("tween2").GetComponent<Art_UIPlayTweens>());
			damageAnims.Add(eANIMATION_TYPE.NORMAL,     m_GameObjectList.FindByName("tween3").GetComponent<Art_UIPlayTweens>());

			// 状態異常
			m_Buffs = new List<StatusIcon>();
			// Slots icon1 to icon8 are looked up by name, and absent ones are skipped, so m_Buffs
			// can hold fewer than eight entries. icon0 is kept apart for SetAngryIcon.
			for(int i = 1; i <= 8; ++i) {
				if (m_GameObjectList.FindByName("icon" + i) == null) { continue; }

				StatusIcon st = new StatusIcon();
				st.m_icon = m_GameObjectList.FindByName("icon" + i).GetComponent<UISprite>();
				st.m_turn = m_GameObjectList.FindByName("icon" + i).FindChild("count").GetComponent<UISprite>();

				st.m_icon.gameObject.SetActive(false);
				st.m_turn.gameObject.SetActive(false);
				
				m_Buffs.Add(st);
			}

				
			// These calls also push full HP and zero tired to the battle header.
			UpdateHp(1f,false,false,false);
			UpdateTired(0f,false,false);

			//グループ管理のため、最後に非アクティブ
			SetActive(false);
		}

		public void SetActive(bool flag)
		{
			// Hides by setting alpha to 0, so the GameObject stays active and its children can
			// still be found and tweened.
			if ( flag ) {
				m_widget.alpha = 1f;
			} else {
				m_widget.alpha = 0f;
			}
		}

		public void SetNode(UnitModel model)
		{
			var monster = model.UnitObject;

			// The gauge tracks the "root/hit_head" child. If it or m_fts is missing, the name
			// labels are left unchanged as well.
			Transform head = monster.transform.Find("root/hit_head");
			GameObject node = (head != null) ? head.gameObject : null;

			if ((node == null) || ( m_fts == null ))
				return;
			
			//頭の中心
			m_fts.targetNode = node;
			
			//モンスター名更新
			m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = G.g_stageTask.m_stage.boss_name_str_id;

			// 右上から出る点滅しているボスのゲージのモンスター名のアップデート.
			G.g_stageTask.BattleHeader.BattleStatus.UpdateBossName( G.g_stageTask.m_stage.boss_name_str_id );
		}

		//HP更新
		public void UpdateHp(float hpratio, bool isheal, bool isanim, bool isHeavyBrow)
		{
			// node0 and node1 are the two HP fill sprites. In the animated case, the sprite given
			// 0.5f instead of 0f as the last argument is node1 on damage and node0 on heal.
			if(isheal == false) {
				G.g_stageTask.m_uiManager.setFillAmount(
					m_GameObjectList.FindByName("node0").GetComponent<UISprite>(), 
					hpratio, 0f
				);
				
				//ダメージアニメーション
				if(isanim){
					// HEAVY_BLOW is used when isHeavyBrow is set, otherwise NORMAL. The same
					// choice is made in UpdateTired.
					eANIMATION_TYPE idx = ( isHeavyBrow ) ? eANIMATION_TYPE.HEAVY_BLOW : eANIMATION_TYPE.NORMAL;
					damageAnims[idx].Play();
					
					G.g_stageTask.m_uiManager.setFillAmount(
						m_GameObjectList.FindByName("node1").GetComponent<UISprite>(), 
						hpratio, 
						0.5f 
					);
				} else {
					G.g_stageTask.m_uiManager.setFillAmount(
						m_GameObjectList.FindByName("node1").GetComponent<UISprite>(), 
						hpratio, 0f
					);
				}
			} else {
				//回復の場合
				//回復アニメーション
				if(isanim) {
					G.g_stageTask.m_uiManager.setFillAmount(
						m_GameObjectList.FindByName("node0").GetComponent<UISprite>(), 
						hpratio, 
						0.5f
					 );
				} else {
					G.g_stageTask.m_uiManager.setFillAmount(
						m_GameObjectList.FindByName("node0").GetComponent<UISprite>(),
						hpratio, 0f
					);
				}
				
				G.g_stageTask.m_uiManager.setFillAmount(
					m_GameObjectList.FindByName("node1").GetComponent<UISprite>(), 
					hpratio, 0f
				);
			}

			// 右上から出る点滅しているボスのゲージのHPのアップデート.
			G.g_stageTask.BattleHeader.BattleStatus.UpdateBossHp( hpratio );
		}

		//タイアード更新
		public void UpdateTired(float tiredratio, bool isanim, bool isHeavyBrow)
		{
			// The ratio is shown as a percentage without rounding, so 0.5 gives "50%".
			m_GameObjectList.FindByName("text1").GetComponent<UILabel>().text = (tiredratio * 100f).ToString()+ "%";
			
			//タイアードアップアニメーション
			if( isanim ){
				eANIMATION_TYPE idx = ( isHeavyBrow ) ? eANIMATION_TYPE.HEAVY_BLOW : eANIMATION_TYPE.NORMAL;
				// tween8 starts at once, and tween9 starts only when the chosen tired tween
				// reports completion.
				m_GameObjectList.FindByName("tween8").GetComponent<Art_UIPlayTweens>().Play();
				tiredAnims[idx].Play(()=>{
					m_GameObjectList.FindByName("tween9").GetComponent<Art_UIPlayTweens>().Play();
				});			
				G.g_stageTask.m_uiManager.setFillAmount(
					m_GameObjectList.FindByName("node2").FindChild("color3").GetComponent<UISprite>(), 
					tiredratio, 
					0.5f
				);
			} else {
				G.g_stageTask.m_uiManager.setFillAmount(
					m_GameObjectList.FindByName("node2").FindChild("color3").GetComponent<UISprite>(), 
					tiredratio, 0f
				);
			}

			// 右上から出る点滅しているボスのゲージのタイアードのアップデート.
			G.g_stageTask.BattleHeader.BattleStatus.UpdateBossTired( tiredratio );
		}
		
		//ピヨアップ
		public void PlayFaintDirection()
		{
			m_GameObjectList.FindByName("tween10").GetComponent<Art_UIPlayTweens>().Play();
			// node2 holds the tired bar. It stays hidden until FaintRecover reactivates it.
			m_GameObjectList.FindByName("node2").SetActive(false);
		}
 
		//ピヨ解除用
		public void FaintRecover(float tiredratio)
		{
			m_GameObjectList.FindByName("node2").SetActive(true);
			// Resets the bar without animation after it is shown again.
			UpdateTired(tiredratio, false, false);
		}

		//ボス部分のゲージのみ削除
		public void Clear()
		{
			// Removes only this gauge's UI group. The header status is left as it is.
			G.g_stageTask.m_uiManager.remove(m_uiid);
		}
		
		/// <summary>
		/// Buffs fill slots first, then debuffs, in list order. Together they index m_Buffs
		/// directly; effects beyond the last slot are not shown.
		/// </summary>
		public void UpdateBuffs( UnitModel monster )
		{			
			// Every slot is cleared first, so effects that have ended disappear.
			foreach(StatusIcon icon in m_Buffs) {
				icon.m_icon.gameObject.SetActive(false);
				icon.m_turn.gameObject.SetActive(false);
			}

			int i = 0;
			foreach (Buff buff in monster.Param.Buffs) {
				if(i >= m_Buffs.Count) break;
				m_Buffs[i].m_icon.gameObject.SetActive(true);
				
				byte visibleNum = (byte)buff.m_effecttype;
				// For example, effect type 12 that can be cancelled gives "ico_status_012_0", and
				// one that cannot gives "ico_status_012_1".
				m_Buffs[i].m_icon.spriteName = "ico_status_" + visibleNum.ToString("D3") + "_" + (buff.m_cancelable ? 0:1).ToString("D1");

				m_Buffs[i].m_turn.gameObject.SetActive(true);
				m_Buffs[i].m_turn.spriteName = "ico_status_nums_" + buff.m_turn.ToString();

				i++;
			}

			foreach (DeBuff buff in monster.Param.Debuffs) {
				if(i >= m_Buffs.Count) break;
				m_Buffs[i].m_icon.gameObject.SetActive(true);
				
				byte visibleNum = (byte)buff.m_effecttype;
				m_Buffs[i].m_icon.spriteName = "ico_status_" + visibleNum.ToString("D3") + "_" + (buff.m_cancelable ? 0:1).ToString("D1");
				
				m_Buffs[i].m_turn.gameObject.SetActive(true);
				m_Buffs[i].m_turn.spriteName = "ico_status_nums_" + buff.m_turn.ToString();
				
				i++;
			}
			
			// i now counts the icons shown. More than four plays tween6, four or fewer plays
			// tween7.
			if(i > 4) {
				m_GameObjectList.FindByName("tween6").GetComponent<Art_UIPlayTweens>().Play();
			} else {
				m_GameObjectList.FindByName("tween7").GetComponent<Art_UIPlayTweens>().Play();
			}

			// 右上から出る点滅しているボスのゲージのバフ状態の異常の表示のアップデート.
			G.g_stageTask.BattleHeader.BattleStatus.UpdateBossBuffs( monster );
		}

		//怒りに応じて盾の表示
		public void SetAngryIcon(bool flag)
		{
			if(flag)	{
				// icon0 switches between the shield and base sprites.
				m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_tired_shield";
			} else {
				m_GameObjectList.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_tired_base";
			}
		}
	}
}
