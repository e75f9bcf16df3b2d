/*
 * Shows a one-time feature guide as a dialog-depth task and remembers which guides the player has
 * seen. OpenFeatureGuide adds the task, and OnInitialize loads the guide panel, attaches the guide
 * component and opens the requested guide. A Close message marks the guide visited, runs the
 * caller's close callback and releases the task. Visited state is one bit per guide id in a single
 * stored integer.
 */
using System;
using UnityEngine;
using LANRIVEX.Utils;

namespace LANRIVEX.Task
{
	public class FeatureGuideTask : TaskBase
	{
		public enum eGUIDEID : byte
		{
			NONE = 0,

			CHAT = 1,
			MATCHING = 2,
			ITEM_AND_SKILL_ENHANCE = 3,
			ITEM_EVOLVE = 4,
			JEWEL_EQUIPMENT_AND_ENHANCE = 5,
			BET = 6,
			GACHA_AND_SHOP_AND_STORE = 7,
			CHARACTER_EDIT = 8,
			EQUIPMENT_SET = 9,
			SUPPORT_FRAME = 10,
			ARENA = 11,
			GUILDE = 12,
			JOURNAL = 13,
			/// <summary>
			/// Ids from FLAG_MAX up, such as the training guides, have no bit: they always count as
			/// visited and are never saved.
			/// </summary>
			FLAG_MAX = 32,

			KNIGHT_TRAINING_GUIDE = 101,
			HEALER_TRAINING_GUIDE = 102,
			HUNTER_TRAINING_GUIDE = 103,
			ALL_TRAINING_GUIDE = 104,
		}

		public static class GuideFlagControl
		{
			private const string flagName = "feautureguide";

			public static bool IsVisited(eGUIDEID guideId)
			{
				if (guideId >= eGUIDEID.FLAG_MAX)
				{
					return true;
				}
				int flag = TerminalStorageParamator.Load(flagName, 0);
				// Each id owns bit 1 << id, so ITEM_EVOLVE (4) checks mask 16.
				return ((flag & (1 << (byte)guideId)) != 0);
			}

			public static void SetVisited(eGUIDEID guideId)
			{
				if (guideId >= eGUIDEID.FLAG_MAX)
				{
					return;
				}
				int flag = TerminalStorageParamator.Load(flagName, 0);
				// Reads, sets and writes back the whole integer so the bits of other guides are
				// kept.
				flag |= 1 << (byte)guideId;
				TerminalStorageParamator.Save(flagName, flag);
			}
		}

		public const ushort MessageID_Close = 10000;

		private UIManager uiManager;

		private FeatureGuideComponent featureGuideUI;

		private eGUIDEID guideId;
		private System.Action onUIClose;

		public FeatureGuideTask(eGUIDEID guideId, Action onUIClose)
			: base(TaskType.FeatureGuideTask)
		{
			this.guideId = guideId;
			this.onUIClose = onUIClose;
		}

		/// <summary> プレハブのパス </summary>
		private string fieatureGuidePrefabPath { get { return "UI/Common/Component/pre_Pnl_featureGuide"; } }

		public override void OnAddTask()
		{
			base.OnAddTask();
			uiManager = new UIManager();
		}

		public override void OnInitialize()
		{
			base.OnInitialize();
			var id = uiManager.addPanel(this.fieatureGuidePrefabPath);
			Transform guidePrefab = uiManager.getTransform(id);
			//選ばれたスクリプトをアタッチする。
			featureGuideUI = guidePrefab.gameObject.AddComponent<FeatureGuideComponent>();
			this.OpenFeatureGuide();
		}

		public override void OnRelease()
		{
			uiManager.cleanUp();
			base.OnRelease();
		}

		public override object HandleMessage(Message message)
		{
			switch (message.ID)
			{
				case MessageID_Close:
					CloseFeatureGuide();
					break;
				default:
					break;
			}
			return null;
		}

		private void OpenFeatureGuide()
		{
			featureGuideUI.Open(guideId);
		}

		private void CloseFeatureGuide()
		{
			// Marking the guide visited comes before the callback, so code run from it already
			// sees the guide as seen.
			GuideFlagControl.SetVisited(guideId);
			if (onUIClose != null)
			{
				onUIClose();
			}
			G.taskScheduler.ReleaseTask(this);
		}

		public static void OpenFeatureGuide(eGUIDEID id, System.Action onClose)
		{
			G.taskScheduler.AddTask(new FeatureGuideTask(id, onClose), (int)HeaderFooterTask.DepthType.DIALOG);
		}
	}
}
