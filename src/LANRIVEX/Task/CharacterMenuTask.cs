/*
 * Runs the character menu screen as a task. When added, it shows the loading indicator and locks
 * the footer. When initialized, it reads the jewel inventory, the item inventory and the equipment
 * character list in sequence, then builds the panel and hides the indicator. Messages from the
 * panel either load another task through LoadTaskManager or act on currentClassCode, the character
 * on display.
 */
using LANRIVEX.Api;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	/// <summary>
	/// キャラクターメニュー画面: 強化, 進化, 売却, 宝石, 装備の各画面へ進み、リーダー変更とおすすめ装備を行う
	/// </summary>
	public class CharacterMenuTask : TaskBase
	{
		public const string PrefabPath = "UI/Common/Component/pre_Pnl_CharacterMenu";

		public const ushort MessageID_OpenRecommendEquip	= 102;	// おすすめ装備の確認ダイアログ
		public const ushort MessageID_GoToItemEnhance	= 10001;	// 強化
		public const ushort MessageID_GoToItemEvolve	= 10002;	// 進化
		public const ushort MessageID_GoToItemSell		= 10003;	// 売却
		public const ushort MessageID_GoToJewel			= 10004;	// 宝石
		public const ushort MessageID_GoToEquip			= 10005;	// 装備
		public const ushort MessageID_ChangeLeader		= 10010;	// リーダー変更
		public const ushort MessageID_RecommendEquip	= 10011;	// おすすめ装備
		public const ushort MessageID_ChangeCharacter	= 10012;	// 表示キャラクター変更

		/// <summary>
		/// Protected so the tutorial subclass shares it. MessageID_ChangeCharacter updates it, and
		/// the equip and recommend messages read it.
		/// </summary>
		protected eCLASS currentClassCode;

		private UIManager uiManager;
		private CharacterMenuTaskComponent menuComponent;
		private byte loadingFlag;

		public CharacterMenuTask(eCLASS classcode) : base(TaskType.CharacterMenuTask)
		{
			currentClassCode = classcode;
		}

		public override void LoadBackground()
		{
			G.taskScheduler.SendMessage(TaskType.Background, 10000, 2);
		}

		public override void OnAddTask()
		{
			base.OnAddTask();
			// The flag returned by Show is handed back to Hide in CreateUI, which pairs the two
			// calls.
			loadingFlag = LoadingUITask.Show();
			G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_LockFooterButton, HeaderFooterTask.FooterButtonType.CharacterTop);
		}

		public override void OnInitialize()
		{
			base.OnInitialize();
			// The header's back returns to the home.
			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, () => G.taskScheduler.GotoQuestTask(this, null)));

			// The menu shows the characters' equipment, so the inventories and the character list
			// are read before the screen is built.
			G.JewelInventory.UpdateInventory((jewels, jewelResponse) =>
			{
				// The nested callbacks fix the order of the requests: each read starts only after
				// the previous one has answered, and CreateUI runs last.
				G.ItemInventory.UpdateInventory((items, itemResponse) =>
				{
					new ApiGetCharacterInfoForEquipmentList().Request(characters => CreateUI());
				});
			});
		}

		private void CreateUI()
		{
			uiManager = new UIManager();
			ushort panel = uiManager.addPanel(PrefabPath);
			menuComponent = uiManager.getGameObject(panel).GetComponent<CharacterMenuTaskComponent>();
			menuComponent.Initialize(currentClassCode);
			loadingFlag = LoadingUITask.Hide(loadingFlag);
		}

		public override void OnRelease()
		{
			// OnRelease can run before CreateUI, while uiManager is still null.
			if (uiManager != null)
			{
				uiManager.cleanUp();
			}
			base.OnRelease();
		}

		public override object HandleMessage(Message message)
		{
			base.HandleMessage(message);
			switch (message.ID)
			{
				case MessageID_OpenRecommendEquip:
					// Replays the recommend button's own click handlers, so the dialog opens as a
					// tap would. menuComponent exists only after CreateUI.
					EventDelegate.Execute(menuComponent.reccomendEquipButton.onClick);
					break;
				case MessageID_GoToItemEnhance:
					LoadTaskManager.Load(new LoadTask.LoadSetting(this, new ItemEnhanceTask()));
					break;
				case MessageID_GoToItemEvolve:
					LoadTaskManager.Load(new LoadTask.LoadSetting(this, new ItemEvolveTask()));
					break;
				case MessageID_GoToItemSell:
					LoadTaskManager.Load(new LoadTask.LoadSetting(this, new ItemMultipleSellTask()));
					break;
				case MessageID_GoToJewel:
					LoadTaskManager.Load(new LoadTask.LoadSetting(this, new JewelEnhancementTask()));
					break;
				case MessageID_GoToEquip:
					LoadTaskManager.Load(new LoadTask.LoadSetting(this, new CharacterEquipTask(new CharacterEquipTask.EntryArgs(CharacterEquipTopComponent.eTAB.MAIN, currentClassCode))));
					break;
				case MessageID_ChangeLeader:
					ChangeLeader((eCLASS)message.param);
					break;
				case MessageID_RecommendEquip:
					{
						CharacterInfoForEquipment recommend = CharacterUtil.GetRecommendEquipment(currentClassCode);
						// message.param as Action gives null when param is not an Action, and that
						// null is passed on as the callback.
						CharacterUtil.ApiChangeEquipment((int)recommend.Id, recommend.Equipment, message.param as System.Action);
					}
					break;
				case MessageID_ChangeCharacter:
					// Only the task's field changes here; nothing is redrawn.
					currentClassCode = (eCLASS)message.param;
					break;
			}
			return null;
		}

		/// <summary>
		/// リーダーを変更する。サーバーが受け付けた後に手元のリーダーを切り替える。
		/// </summary>
		private void ChangeLeader(eCLASS classcode)
		{
			var request = new CharacterChangeLeaderRequest();
			request.JobCode = (int)classcode;
			var api = new ApiCharacterChangeLeader(request);
			api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, data =>
			{
				// The leader switches locally only in the success callback, so a failed request
				// leaves G.UserInfo unchanged. The panel check covers a reply that arrives before
				// CreateUI has run.
				G.UserInfo.leaderJobCode = classcode;
				if (menuComponent != null)
				{
					menuComponent.OnChangeCharacter(classcode);
				}
			}, null);
			WebRequestManager.WebRequest(api);
		}
	}
}
