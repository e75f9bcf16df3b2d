/*
 * Wraps one skill button in the battle command area. Initialize loads the button group under a
 * given parent, attaches its component and wires the press and detail show/hide handlers; the
 * other members use skillButtonComponent, so it must succeed first. SetState maps a requested
 * state onto component states or tweens and records it in State. Tween callbacks set IsTween and
 * IsDealShowEnd, so callers can poll them to know when an animation is done. SetSuggestPriority
 * ranks the current skill against the battle state, SetSuggest turns that rank into an icon,
 * ClearSuggest removes it, and CleanUp removes the button group.
 */
using UnityEngine;
using System;

namespace LANRIVEX
{
	namespace Controller
	{

		public class CommandButton
		{
			/// <summary>
			/// UI manager handle for the button group; 0 means no group has been created.
			/// </summary>
			private ushort m_GrpSkillButton;

			public enum eBUTTONSTATE : int
			{
				NORMAL,
				DISABLE,
				SELECT, 
				DECIDED,
				TOSS,
				BIRTH,
				HIDE,

				DEAL_HIDE,
				DEAL_SHOW,
				SHOW,
				HIDE_SE,
			}

			UICommandButtonPressComponent pressComponent;
			public SkillButtonComponent skillButtonComponent;
			
			public eBUTTONSTATE State { get; private set; }
			public PlayerSkill SetSkill { get; private set; }
			/// <summary>
			/// True while a BIRTH or TOSS tween started by SetState is running; the tween's
			/// completion callback clears it.
			/// </summary>
			public bool IsTween;

			public bool IsDealShowEnd { get; private set; }

			/// <summary>
			/// NONE means SetSuggest shows no icon.
			/// </summary>
			public eCOMMANDSUGGEST_PRIORITY m_SuggestPriority;
			
			public CommandButton()
			{
				m_GrpSkillButton = 0;
				State = eBUTTONSTATE.NORMAL;
			}

			/// <summary>
			/// Keeps the component's display and the SetSkill property holding the same skill.
			/// </summary>
			private void SetSkillParam(PlayerSkill skill)
			{
				skillButtonComponent.SetSkillParam(skill);
				SetSkill = skill;
			}

			public bool Initialize(byte LocalNpcID, Damage.eSKILL_POSITION pos, Transform parent, PlayerSkill skill, Action<byte, Damage.eSKILL_POSITION> Delegate, OnCommandButtonPress OnSkillDetailDisp, Action OnSkillDetailUnDisp)
			{
				m_GrpSkillButton = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_SkillButton",parent,string.Empty);

				if (m_GrpSkillButton == 0)
				{
					TriLogger.Log("pre_Grp_SkillButton prefab none");
					return false;
				}

				// スキルボタンのアタッチ
				skillButtonComponent = G.g_stageTask.m_uiManager.getGameObject(m_GrpSkillButton).AddComponent<SkillButtonComponent>();

				// 各パラメータのセット
				skillButtonComponent.LocalNpcID = LocalNpcID;
				skillButtonComponent.Position = pos;
				// Button presses are reported through this delegate with the local NPC id and
				// skill position.
				skillButtonComponent.PushAction = Delegate;

				SetSkillParam(skill);

				// スキル詳細ボタンのセットアップ

				// スキル詳細ボタンの取得
				pressComponent = skillButtonComponent.GetNode(SkillButtonComponent.eNode.DETAIL).AddComponent<UICommandButtonPressComponent>();

				// パラメタのセットアップ
				pressComponent.SetSkill(LocalNpcID, pos, skill);

				// イベントのセットアップ(スキル詳細・非表示)
				pressComponent.SetAction(OnSkillDetailDisp, OnSkillDetailUnDisp);

				return true;
			}

			/// <summary>
			/// Needs a successful Initialize, because pressComponent is created there.
			/// </summary>
			public void UpdateButton(PlayerSkill skill)
			{
				SetSkillParam(skill);

				pressComponent.UpdateSkill(skill);
			}

			/// <summary>
			/// SetSuggestPriority only ever assigns PRIORITY_2 through PRIORITY_10 or NONE.
			/// </summary>
			public enum eCOMMANDSUGGEST_PRIORITY : byte
			{
				PRIORITY_1,
				PRIORITY_2,
				PRIORITY_3,
				PRIORITY_4,
				PRIORITY_5,
				PRIORITY_6,
				PRIORITY_7,
				PRIORITY_8,
				PRIORITY_9,
				PRIORITY_10,

				NONE,
			}

			/// <summary>
			/// The checks run in a fixed order and stop at the first match, so earlier checks win.
			/// Each reads only effect_param[0]. The value starts at NONE, so in the arena, when the
			/// skill costs more than the current cost, or when nothing matches, NONE stays.
			/// </summary>
			public void SetSuggestPriority()
			{
				m_SuggestPriority = eCOMMANDSUGGEST_PRIORITY.NONE;
				if (G.g_stageTask.IsArena)
				{
					return;
				}

				if (SetSkill.skillParam.skill_cost > G.g_stageTask.GetMyPlayerController().NowCost)
				{
					return;
				}

				// The skill's species matches the unit the local player targets, which gives
				// PRIORITY_2, shown with the BOOST sprite.
				if (SetSkill.skillParam.species == G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].Param.Species)
				{
					m_SuggestPriority = eCOMMANDSUGGEST_PRIORITY.PRIORITY_2;

					return;
				}

				// These checks apply only on boss stages and come before the general checks.
				if (G.g_stageTask.IsBoss)
				{
					if (SetSkill.skillParam.effect_param[0].effect_type == LANRIVEX.Tables.eEFFECTTYPE.DIRECT_DAMAGE && G.g_stageTask.m_CurrentTurnInfo.m_IsCharging)
					{
						// While charging, a direct-damage skill aimed at any of the three cancel
						// region ids of the current tier ranks 3.
						if (G.g_stageTask.GetMyPlayerController().m_target == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.cancel_region_id1 ||
						    G.g_stageTask.GetMyPlayerController().m_target == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.cancel_region_id2 ||
						    G.g_stageTask.GetMyPlayerController().m_target == G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.cancel_region_id3)
						{
							m_SuggestPriority = eCOMMANDSUGGEST_PRIORITY.PRIORITY_3;
							return;
						}
					}

					if (SetSkill.skillParam.effect_param[0].effect_type==LANRIVEX.Tables.eEFFECTTYPE.DIRECT_DAMAGE && G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsFaint())
					{
						m_SuggestPriority = eCOMMANDSUGGEST_PRIORITY.PRIORITY_4;
						return;
					}

					if (SetSkill.skillParam.effect_param[0].effect_type == LANRIVEX.Tables.eEFFECTTYPE.RAIDGUARD && G.g_stageTask.m_CurrentTurnInfo.m_IsCharging)
					{
						m_SuggestPriority = eCOMMANDSUGGEST_PRIORITY.PRIORITY_5;
						return;
					}
				}

				if (SetSkill.skillParam.effect_param[0].effect_type == LANRIVEX.Tables.eEFFECTTYPE.REBIRTH)
				{
					// Any dead character among all players makes a rebirth skill rank 6.
					foreach (var pc in G.g_stageTask.GetPlayersController())
					{
						foreach (var unit in pc.characters.Values)
						{
							if (unit.IsDead())
							{
								m_SuggestPriority = eCOMMANDSUGGEST_PRIORITY.PRIORITY_6;
								return;
							}
							
						}
					}
				}

				if (SetSkill.skillParam.effect_param[0].effect_type == LANRIVEX.Tables.eEFFECTTYPE.DIRECT_HEAL)
				{
					foreach (var pc in G.g_stageTask.GetPlayersController())
					{
						foreach (var unit in pc.characters.Values)
						{
							// A ratio at or below 0.3, such as 30 of 100 HP, makes a heal skill
							// rank 7.
							if (unit.Param.LeftHpRatio()<=0.3f)
							{
								m_SuggestPriority = eCOMMANDSUGGEST_PRIORITY.PRIORITY_7;
								return;
							}
							
						}
					}
				}

				if(SetSkill.skillParam.effect_param[0].effect_type == LANRIVEX.Tables.eEFFECTTYPE.DOT_OFF)
				{
					foreach(var pc in G.g_stageTask.GetPlayersController())
					{
						foreach(var unit in pc.characters.Values)
						{
							// Any character with a poison or bleed debuff makes a DOT_OFF skill
							// rank 8.
							if(unit.Param.IsDeBuff(LANRIVEX.Tables.eEFFECTTYPE.POISON)||unit.Param.IsDeBuff(LANRIVEX.Tables.eEFFECTTYPE.BLEED))
							{
								m_SuggestPriority = eCOMMANDSUGGEST_PRIORITY.PRIORITY_8;
								return;
							}
						}
					}
				}

				if (SetSkill.skillParam.effect_param[0].effect_type == LANRIVEX.Tables.eEFFECTTYPE.DIRECT_DAMAGE)
				{
					if (G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].IsWeakElement(SetSkill.skillParam.sub_attribute))
					{
						m_SuggestPriority = eCOMMANDSUGGEST_PRIORITY.PRIORITY_9;
						return;
					}
				}

				if (G.g_stageTask.IsBoss)
				{
					if (SetSkill.skillParam.effect_param[0].effect_type == LANRIVEX.Tables.eEFFECTTYPE.DIRECT_DAMAGE)
					{
						// Targets of 100 and above index caution_region by target minus 100; for
						// example, target 102 reads caution_region[2]. The skill ranks 10 when
						// that entry is not 2.
						if(G.g_stageTask.GetMyPlayerController().m_target >= 100)
						{
							int number = G.g_stageTask.GetMyPlayerController().m_target - 100;
							if(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.caution_region[number] != 2)
							{
								m_SuggestPriority = eCOMMANDSUGGEST_PRIORITY.PRIORITY_10;
								return;
							}
						}
					}
				}

			}

			/// <summary>
			/// Set only by SetSuggest; ClearSuggest removes whichever handle was stored last.
			/// </summary>
			ushort suggestIcon;

			public void SetSuggest()
			{
				
				// A priority of NONE creates no icon.
				if(m_SuggestPriority == eCOMMANDSUGGEST_PRIORITY.NONE)
				{
					return;
				}

				suggestIcon = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_suggest", skillButtonComponent.GetNode(SkillButtonComponent.eNode.SUGGEST).transform, string.Empty);

				var component = G.g_stageTask.m_uiManager.getGameObject(suggestIcon).AddComponent<GrpSuggestComponent>();

				// PRIORITY_2 uses the BOOST sprite, and every other priority uses RECOMMENDED.
				if(m_SuggestPriority == eCOMMANDSUGGEST_PRIORITY.PRIORITY_2)
				{
					component.UpdateSprite(GrpSuggestComponent.eSpriteType.BOOST);
				}
				else
				{
					component.UpdateSprite(GrpSuggestComponent.eSpriteType.RECOMMENDED);
				}

				component.PlayTween(GrpSuggestComponent.eAnimationType.OPEN,null);
			}

			public void ClearSuggest()
			{
				G.g_stageTask.m_uiManager.remove(suggestIcon);
			}

			public void SetState(eBUTTONSTATE state)
			{
				switch (state)
				{
					case eBUTTONSTATE.NORMAL:
					case eBUTTONSTATE.DISABLE:
					case eBUTTONSTATE.SELECT:
					case eBUTTONSTATE.HIDE:
						skillButtonComponent.ChangeButtonState(state);
						break;

					case eBUTTONSTATE.BIRTH:
						IsTween = true;
						skillButtonComponent.PlayTween(SkillButtonComponent.eAnimationType.BIRTH, () =>
						{
							IsTween = false;
						});
						break;

					case eBUTTONSTATE.TOSS:
						IsTween = true;
						skillButtonComponent.PlayTween(SkillButtonComponent.eAnimationType.TOSS, () =>
						{
							IsTween = false;
						});
						break;

					// When State is HIDE, DEAL_HIDE and DEAL_SHOW are rewritten to HIDE, so a
					// hidden button stays hidden and no animation plays.
					case eBUTTONSTATE.DEAL_HIDE:
						if (State != eBUTTONSTATE.HIDE)
						{
							skillButtonComponent.ChangeButtonState(state);
						}
						else
						{
							state = eBUTTONSTATE.HIDE;
						}

						break;

					case eBUTTONSTATE.DEAL_SHOW:
						if (State != eBUTTONSTATE.HIDE)
						{
							skillButtonComponent.ChangeButtonState(state);
							// IsDealShowEnd stays false until the BIRTH tween's callback sets it.
							IsDealShowEnd = false;

							skillButtonComponent.PlayTween(SkillButtonComponent.eAnimationType.BIRTH, () =>
							{
								IsDealShowEnd = true;
							});
						}
						else
						{
							state = eBUTTONSTATE.HIDE;
						}

						break;
				}

				// State is recorded even for values with no case here (DECIDED, SHOW, HIDE_SE),
				// which change nothing visible.
				State = state;
			}

			/// <summary>
			/// 押したときのふわっと
			/// </summary>
			public void SetUpState()
			{
				// The ACTIVE tween plays only from NORMAL; any other state ignores the call.
				if (State != eBUTTONSTATE.NORMAL)
					return;
				skillButtonComponent.PlayTween(SkillButtonComponent.eAnimationType.ACTIVE, null);
			}

			public void SetDownState()
			{
				skillButtonComponent.PlayTween(SkillButtonComponent.eAnimationType.DEACTIVE, null);
			}

			public void SetButtonEnable(bool flag)
			{
				skillButtonComponent.SetButtonEnable(flag);
			}

			public void SetHide()
			{
				SetState(eBUTTONSTATE.HIDE);
			}

			public void SetShow()
			{
				// Both this and SetShowForDeal request DEAL_SHOW, so neither shows a button whose
				// State is HIDE.
				SetState(eBUTTONSTATE.DEAL_SHOW);
			}

			/// <summary>
			/// デス後用
			/// </summary>
			public void SetShowForDeal()
			{
				SetState(eBUTTONSTATE.DEAL_SHOW);
			}

			// 後処理
			public void CleanUp()
			{
				// Removes the button group by the handle stored in Initialize.
				G.g_stageTask.m_uiManager.remove(m_GrpSkillButton);
			}

			/// <summary>
			/// バトルアリーナじゃない場合は詳細を消す
			/// バトルアリーナに展開されたら見れるようになる
			/// </summary>
			public void SetSkillDetailEnable(bool flag)
			{
				skillButtonComponent.SetSkillDetailEnable(flag);
			}

			public Transform GetParentTransform()
			{
				return skillButtonComponent.Parent;
			}

		}


	}
}
