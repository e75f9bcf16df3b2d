/*
 * Runs a battle panel that shows, for each UI lane (center, left, right), a skill card and the
 * bets placed on lanes. Initialize must run first: it loads the panel, attaches its component and
 * marks all three lanes as hidden, and later calls depend on m_Disps having all three keys.
 * OpenSkill and CloseSkill switch a lane's card on and off through m_Disps. ToBet records who bet
 * on whom in m_BetNums and passes the running count to the target's living characters.
 * PlayCutinOpen turns on the side-lane bet buttons once its chained tweens finish, and CleanUp
 * removes the panel by its handle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace LANRIVEX
{
	namespace Controller
	{
		public class BetSkills
		{
			private enum eANIMATION : byte
			{
				ALLOPEN,
				ALLCLOSE,
				CUTINPOSITION
			}

			public enum eBETSKILLS_TWEEN : byte
			{
				START,
				FIXED,

				BET_CENTER,
				BET_LEFT,
				BET_RIGHT,
				CHANGE,
				OPEN,
				CLOSE
			}

			private ushort m_PnlBetSkills;

			Dictionary<LANRIVEX.Task.eUILANE, bool> m_Disps = new Dictionary<LANRIVEX.Task.eUILANE, bool>();

			Dictionary<LANRIVEX.Task.eUILANE, List<LANRIVEX.Task.eUILANE>> m_BetNums =
				new Dictionary<LANRIVEX.Task.eUILANE, List<LANRIVEX.Task.eUILANE>>();

			bool IsBet;

			public bool IsBetReady { get; private set; }

			PnlBetSkillsComponent betSkillsComponent;

			public bool Initialize(bool isBet)
			{
				// addPanel returns a handle, and 0 means the prefab was not created, so setup
				// stops before the component is attached.
				m_PnlBetSkills = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_BetSkills");
				if (m_PnlBetSkills == 0)
				{
					TriLogger.Log("pre_Pnl_BetSkills prefab none");
					return false;
				}

				betSkillsComponent = G.g_stageTask.m_uiManager.getGameObject(m_PnlBetSkills).AddComponent<PnlBetSkillsComponent>();

				// Every lane starts hidden. OpenSkill, CloseSkill and DecidedSkill index m_Disps
				// directly, so a lane missing here would throw KeyNotFoundException.
				m_Disps.Add(LANRIVEX.Task.eUILANE.CENTER, false);
				m_Disps.Add(LANRIVEX.Task.eUILANE.LEFT, false);
				m_Disps.Add(LANRIVEX.Task.eUILANE.RIGHT, false);

				// Betting is on only when the caller asks for it and the stage is a boss stage;
				// isBet true on a non-boss stage gives false.
				IsBet = isBet && G.g_stageTask.IsBoss ? true : false;

				SetBetActive(LANRIVEX.Task.eUILANE.CENTER, IsBet);
				SetBetActive(LANRIVEX.Task.eUILANE.LEFT, IsBet);
				SetBetActive(LANRIVEX.Task.eUILANE.RIGHT, IsBet);

				if (!G.g_stageTask.IsBoss)
				{
					betSkillsComponent.SetBetIconHide(LANRIVEX.Task.eUILANE.CENTER, false);
				}

				IsBetReady = false;

				return true;
			}

			/// <summary>
			/// The stage-wide IsBet check overrides flag: when it is false, the button is turned
			/// off whatever flag says.
			/// </summary>
			public void SetBetButtonActive(LANRIVEX.Task.eUILANE uilane, bool flag)
			{
				if (!G.g_stageTask.IsBet())
				{
					betSkillsComponent.SetBetButtonActive(uilane, false);
				}
				else
				{
					betSkillsComponent.SetBetButtonActive(uilane, flag);
				}
			}

			/// <summary>
			/// Both branches clear the lane's icon and start with its button off. Only the left and
			/// right lanes get a press handler that reports the lane to the stage task, so the
			/// center lane is never bettable.
			/// </summary>
			void SetBetActive(LANRIVEX.Task.eUILANE uilane, bool flag)
			{
				if (flag)
				{
					betSkillsComponent.ClearBetIcon(uilane);

					if (uilane == LANRIVEX.Task.eUILANE.CENTER)
					{
						SetBetButtonActive(uilane, false);
					}
					else
					{
						SetBetButtonActive(uilane, false);

						// イベントセット
						betSkillsComponent.SetBetButtonAction(uilane, () =>
						{
							G.g_stageTask.OnPushBet(uilane);
						});
					}
				}
				else
				{
					betSkillsComponent.ClearBetIcon(uilane);
					SetBetButtonActive(uilane, false);
				}
			}

			public void OpenSkill(LANRIVEX.Task.eUILANE uilane, PlayerSkill skill = default(PlayerSkill))
			{
				// Player info is looked up only for the side lanes; the center lane passes null.
				betSkillsComponent.OpenSkill(uilane, skill, uilane != LANRIVEX.Task.eUILANE.CENTER ? G.g_stageTask.GetPlayerFromUI(uilane).userinfo : null);
				SetBetReady();

				// A lane already shown plays CHANGE to swap the card, while a hidden lane plays
				// OPEN and then START and is marked as shown.
				if (m_Disps[uilane])
				{
					betSkillsComponent.PlayBetTween(uilane, PnlBetSkillsComponent.GrpBetSkill.eAnimationType.CHANGE);
				}
				else
				{
					betSkillsComponent.PlayBetTween(uilane, PnlBetSkillsComponent.GrpBetSkill.eAnimationType.OPEN);
					betSkillsComponent.PlayBetTween(uilane, PnlBetSkillsComponent.GrpBetSkill.eAnimationType.START);
					m_Disps[uilane] = true;
				}
			}

			public void CloseSkill(LANRIVEX.Task.eUILANE uilane)
			{
				if (!m_Disps[uilane])
					return;

				if (m_Disps[uilane])
				{
					betSkillsComponent.PlayBetTween(uilane, PnlBetSkillsComponent.GrpBetSkill.eAnimationType.CLOSE);
				}

				m_Disps[uilane] = false;
				// ベット先のクリア
				m_BetNums.Clear();
				betSkillsComponent.ClearBetIcon(uilane);
				IsBetReady = false;
			}

			public void DecidedSkill(LANRIVEX.Task.eUILANE uilane)
			{
				if (!m_Disps[uilane])
					return;

				betSkillsComponent.PlayBetTween(uilane, PnlBetSkillsComponent.GrpBetSkill.eAnimationType.FIXED);
			}

			public void ToBet(LANRIVEX.Task.eUILANE from, LANRIVEX.Task.eUILANE to)
			{
				// ベット先のリストがなければ作成
				if (!m_BetNums.ContainsKey(to))
				{
					List<LANRIVEX.Task.eUILANE> _list = new List<LANRIVEX.Task.eUILANE>();
					m_BetNums.Add(to, _list);
				}

				// The count taken before adding is the slot index for the new bet icon. For
				// example, two earlier bets give slot 2, and after the Add the living characters
				// receive 3.
				byte _count = (byte)m_BetNums[to].Count;

				// ベット処理.
				betSkillsComponent.ToBet(from, to, _count);
				
				// ベット情報のアップデート.
				m_BetNums[to].Add(from);

				// 対象のキャラにもベット情報をわたす.
				foreach (var item in G.g_stageTask.GetPlayerFromUI(to).characters.Values)
				{
					// キャラが死んでいれば対象外.
					if (item.IsDead())
						continue;

					item.Bet((byte)(m_BetNums[to].Count));
				}

			}

			/// <summary>
			/// Translates the lane-type bet map into UI lanes through player lookups and pushes
			/// each target's list to the component. m_BetNums is not updated here, so GetBetCount
			/// does not reflect these bets.
			/// </summary>
			public void UpdateBet(Dictionary<LANRIVEX.Units.eLANETYPE,List<LANRIVEX.Units.eLANETYPE>> bets)
			{
				foreach(var target in bets.Keys)
				{
					LANRIVEX.Task.eUILANE _to = G.g_stageTask.GetPlayerFromLane(target).userinfo.uilane;
					List <LANRIVEX.Task.eUILANE> _bets= new List<LANRIVEX.Task.eUILANE>();
					foreach(var bet in bets[target])
					{
						_bets.Add(G.g_stageTask.GetPlayerFromLane(bet).userinfo.uilane);
					}

					  betSkillsComponent.UpdateBet(_to,_bets);
				}
			}

			/// <summary>
			/// A lane nobody has bet on returns 0 instead of throwing.
			/// </summary>
			public int GetBetCount(LANRIVEX.Task.eUILANE uilane)
			{
				if (!m_BetNums.ContainsKey(uilane))
				{
					return 0;
				}

				return m_BetNums[uilane].Count;
			}

			public void PlayCutinOpen()
			{
				// The callbacks are nested, so CUTIN starts only after ALL_OPEN completes. Bet
				// readiness and the side buttons turn on only after CUTIN completes, and only when
				// IsBet is set.
				betSkillsComponent.PlayTween(PnlBetSkillsComponent.eAnimationType.ALL_OPEN, () =>
				{
					// カットイン表示時間
					betSkillsComponent.PlayTween(PnlBetSkillsComponent.eAnimationType.CUTIN, () =>
					{
						// コントローラのベットセットアップ
						if (IsBet)
						{
							IsBetReady = true;
							SetBetButtonActive(LANRIVEX.Task.eUILANE.LEFT, true);
							SetBetButtonActive(LANRIVEX.Task.eUILANE.RIGHT, true);
						}
					});
				});
			}

			public void PlayCutinClose()
			{
				betSkillsComponent.PlayTween(PnlBetSkillsComponent.eAnimationType.ALL_CLOSE, null);
			}

			// 後処理
			public void CleanUp()
			{
				// Removes the panel by the handle stored in Initialize.
				G.g_stageTask.m_uiManager.remove(m_PnlBetSkills);
			}

			public void SetBetSkillHide(LANRIVEX.Task.eUILANE uilane, bool flag)
			{
				betSkillsComponent.SetBetSkillHide(uilane, flag);
			}

			/// <summary>
			/// 状況によってベット可能か決める
			/// 生きている場合はベットできる自身固定
			/// </summary>
			public void SetBetReady()
			{
				// アリーナ中以外は除外
				if (!G.g_stageTask.IsArena)
					return;
				// Readiness is set only in the arena, with betting on, and when the local player
				// is not alive. Every other case leaves IsBetReady unchanged.
				if (!IsBet)
					return;

				// 生きているなら
				if (G.g_stageTask.GetMyPlayerController().isAlive())
					return;

				IsBetReady = true;
			}
		}
	}
}
