/*
 * Plays the combo direction for a turn in which the Privavan was invoked, then any pending
 * region-break directions, before the phase ends. A small step runner plays a fixed list built
 * once in the constructor: one-frame callbacks for the invoke UI, camera, sound, effects and combo
 * execution, separated by timed waits. Awake rewinds the list, LateUpdate advances it and then
 * waits out timers and unit actions before setting m_end, which IsFinished reads. When no Privavan
 * was invoked every method passes straight through.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Task;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// RaidPrivavanCombo.
	/// </summary>
	public class RaidPrivavanCombo : PhaseBase
	{
		#region Progress

		private abstract class ProgressBase
		{
			public virtual void OnInitialize() {}

			public abstract bool OnUpdate();
		}

		/// <summary>
		/// Runs steps one at a time in the order added. Each step is started in the Update after
		/// the previous one ends and first runs on the next Update, so a CallAction takes one
		/// frame: frame 1 starts step 0, frame 2 runs it and starts step 1.
		/// </summary>
		private class ProgressController
		{
			int activeIndex;
			ProgressBase activeTask;

			List<ProgressBase> tasks = new List<ProgressBase>();

			public void Add(ProgressBase task)
			{
				this.tasks.Add(task);
			}

			/// <summary>
			/// Resets only the index; the list plays again from its first step provided no step is
			/// still active.
			/// </summary>
			public void Restart()
			{
				this.activeIndex = 0;
			}

			public void Update()
			{
				if (this.activeTask != null)
				{
					if (!this.activeTask.OnUpdate())
					{
						this.activeTask = null;
					}
				}

				// The !IsDone check guarantees activeIndex is below tasks.Count here, since
				// activeTask is null at this point.
				if (!this.IsDone && this.activeTask == null)
				{
					this.activeTask = this.tasks[this.activeIndex++];
					this.activeTask.OnInitialize();
				}
			}

			public bool IsDone
			{
				get { return this.tasks.Count <= this.activeIndex && this.activeTask == null; }
			}
		}

		private class CallAction : ProgressBase
		{
			Action onUpdate;

			public CallAction(Action onUpdate)
			{
				this.onUpdate = onUpdate;
			}

			public override bool OnUpdate()
			{
				this.onUpdate();
				return false;
			}
		}

		private class Wait : ProgressBase
		{
			float waitTime;

			float limit;

			public Wait(float time)
			{
				this.waitTime = time;
			}

			/// <summary>
			/// Copying waitTime into limit on each start lets the same Wait replay its full length
			/// after Restart.
			/// </summary>
			public override void OnInitialize()
			{
				this.limit = this.waitTime;
			}

			public override bool OnUpdate()
			{
				this.limit -= Time.deltaTime;
				// Returns true while time remains: with 2 seconds at 0.5 s per frame the runner
				// stays on this step for four updates, the fourth one ending it.
				return 0f < this.limit;
			}
		}

		#endregion

		float m_directionWaitTime;
		bool m_end;
		ProgressController privaVanComboDirection;
		public RaidPrivavanCombo()
		{
			InitializePrivaVanComboDirectionProgress();
		}

		static readonly ushort hasira = NyIDParser.EffectIDFromString("01_091_0_2");
		static readonly ushort whiteout = NyIDParser.EffectIDFromString("01_089_0_0");

		void InitializePrivaVanComboDirectionProgress()
		{
			this.privaVanComboDirection = new ProgressController();
			this.privaVanComboDirection.Add(new CallAction(() => PlayPrivavanInvokeAction()));
			this.privaVanComboDirection.Add(new CallAction(() => G.g_stageTask.CameraChange(eCAMERAINDEX.COMBO)));
			this.privaVanComboDirection.Add(new CallAction(() =>
				{
					G.audioManager.PlaySE(2056, eSOUNDPRIORITY.BATTLE_SE);
					G.g_stageTask.PlayPrivavanComboEffectForCenter(hasira);
				}));
			this.privaVanComboDirection.Add(new Wait(2f));

			this.privaVanComboDirection.Add(new CallAction(()=>G.g_stageTask.PlayPrivavanComboEffectForCamera(whiteout)));
			this.privaVanComboDirection.Add(new CallAction(()=>G.g_stageTask.CameraShake(eCAMERASHAKE.MOTION_MEDIUM_LONG)));
			this.privaVanComboDirection.Add(new Wait(1.5f));
			this.privaVanComboDirection.Add(new CallAction(()=>G.g_stageTask.PlayPrivavanComboEffectForCenter(default(ushort))));
			this.privaVanComboDirection.Add(new CallAction(()=>G.g_stageTask.PrivavanComboExec()));
			this.privaVanComboDirection.Add(new Wait(2f));
		}

		/// <summary>
		/// True when no Privavan was invoked, which makes Awake and LateUpdate return at once and
		/// IsFinished report true.
		/// </summary>
		bool IsPass
		{
			get
			{
				return !G.g_stageTask.IsInvokedPrivaVan;
			}
		}

		//================
		// member	
		//================
		public void Awake()
		{
			if(this.IsPass)
			{
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.PRIVAVANCOMBO;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			m_directionWaitTime = 0f;
			m_end = false;
			this.privaVanComboDirection.Restart();
		}

		/// <summary>
		/// Only the first region enemy that is dead and not yet break-effected decides the answer:
		/// it gives false when the main target unit is dead too and that enemy has no drops left,
		/// and true otherwise.
		/// </summary>
		bool IsRegionBreak()
		{
			foreach(var enemy in G.g_stageTask.m_enemyGroupList)
			{
				if(enemy.Param.IsRegion() && enemy.IsDead() && !enemy.isBreakEffect)
				{
					if(G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsDead() && enemy.Param.DropNum <= 0)
					{
						return false;
					}
					return true;
				}
			}
			return false;
		}

		void RegionBreakDirection()
		{
			m_directionWaitTime = 4;

			foreach(var enemy in G.g_stageTask.m_enemyGroupList)
			{
				if(enemy.Param.IsRegion() && enemy.IsDead() && !enemy.isBreakEffect)
				{
					enemy.RegionBreak(true);

					if(enemy.Param.DropNum > 0)
					{
						G.g_stageTask.m_regionBreakDropController.AddDropItem(enemy.LocalNpcID, enemy.Param.DropNum);
						G.g_stageTask.m_dropNum += enemy.Param.DropNum;
						// Zeroing DropNum after moving it into the drop controller and m_dropNum
						// keeps a later pass from counting the same drop twice.
						enemy.Param.DropNum = 0;
					}
				}
			}
			G.g_stageTask.m_spriteEffectManager.AddEffect(new Managers.SpriteEffectArgs("UI/Battle/Component/pre_Pnl_partsBreak", G.g_uiCamera.transform));
		}

		public void LateUpdate()
		{
			if(this.IsPass)
			{
				return;
			}

			if(false == this.privaVanComboDirection.IsDone)
			{
				this.privaVanComboDirection.Update();
			}

			// Checked again after Update so that, on the frame the last step ends, the rest of
			// this method still runs.
			if(false == this.privaVanComboDirection.IsDone)
			{
				return;
			}

			if(m_directionWaitTime > 0)
			{
				m_directionWaitTime -= Time.deltaTime;
				return;
			}

			if(G.g_stageTask.IsAction())
			{
				return;
			}

			//when there is defeated region, play region break.
			if(IsRegionBreak())
			{
				// Returns without setting m_end, so after the 4-second wait another check runs and
				// further region breaks are played before the phase can end.
				RegionBreakDirection();
				return;
			}
			//If game set has been receive, check all dead every time
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN && G.g_stageTask.m_units[G.g_stageTask.m_mainTarget].IsDead())
			{
				m_end = true;
				return;
			}

			m_end = true;
		}

		//終了監視
		public bool IsFinished()
		{
			if(this.IsPass)
			{
				return true;
			}

			if(!m_end)
			{
				return false;
			}

			if(m_directionWaitTime > 0)
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");

			return true;
		}

		/// <summary> トリリンクコンボ発動演出 </summary>
		void PlayPrivavanInvokeAction()
		{
			var id = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_PrivavanSkill3D", G.g_stageTask.m_uiids[eUIID.GRP_DAMAGES], string.Empty);
			G.g_stageTask.m_uiManager.setWorldPosition(id, G.g_stageTask.GetGUIPos(G.g_stageTask.m_objs[eGOBJID.WORLD_ROOT]));
			var uiGetter = G.g_stageTask.m_uiManager.getTransform(id).GetComponent<Art_GameObjectList>();

			foreach (var playerController in G.g_stageTask.m_players.Values)
			{
				foreach (var player in playerController.characters.Values)
				{
					if (player.IsPrivavanMode == true)
					{
						Art_GameObjectList container;
						// Each lane maps to its own list in the spawned UI: CENTER to list0, LEFT
						// to list1, RIGHT to list2; a character whose player has any other lane is
						// skipped.
						switch (playerController.userinfo.uilane)
						{
							case eUILANE.CENTER:
								container = uiGetter.FindByName("list0").GetComponent<Art_GameObjectList>();
								break;

							case eUILANE.LEFT:
								container = uiGetter.FindByName("list1").GetComponent<Art_GameObjectList>();
								break;

							case eUILANE.RIGHT:
								container = uiGetter.FindByName("list2").GetComponent<Art_GameObjectList>();
								break;

							default:
								continue;
						}

						player.PlayPrivavanAction();
						player.ShowPrivavanCommand(container);
					}
				}
			}

			// The spawned UI group is removed only when this tween finishes, so it stays on screen
			// for the tween's length.
			uiGetter.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(() =>
				{
					G.g_stageTask.m_uiManager.remove(id);
				});
		}
	}
}
