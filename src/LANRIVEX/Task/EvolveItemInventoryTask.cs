/*
 * Screen task for the evolve-item inventory: it owns the view, sets the header and footer, and
 * tells the equipment-setting task which sort page and mode to use. The view is created in
 * OnAddTask, initialized in OnInitialize and released in OnRelease before the base release.
 */
namespace LANRIVEX.Task
{
	public class EvolveItemInventoryTask : TaskBase
	{
		EvolveItemInventoryTaskView taskView;

		public EvolveItemInventoryTask()
			: base(TaskType.EvolveItemInventory)
		{ }


		public override void LoadBackground()
		{
			// Switches the shared background to the equipment background.
			G.taskScheduler.SendMessage(TaskType.Background, BackgroundTask.MessageID_SetEnable, 2);
		}

		public override void OnAddTask()
		{
			base.OnAddTask();
			taskView = new EvolveItemInventoryTaskView();

			// The callback given to the header/footer setting loads the item evolve task with
			// fade-out turned off.
			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, true, true, () =>
			{
				//強化Taskをロードする
				var loadSetting = new LoadTask.LoadSetting(this, new ItemEvolveTask());
				loadSetting.isFadeOut = false;
				LoadTaskManager.Load(loadSetting);

			}));
		}

		public override void OnInitialize()
		{
			base.OnInitialize();
			taskView.Initialize();

			//アイテムソートをアイテム強化専に
			G.taskScheduler.PostMessage(TaskType.EquipmentSetting, (ushort)PageChangerTask.ePAGE.EQUIPMENT_EVOLVE_ITEM_SORT, (System.Action)null);

			G.taskScheduler.PostMessage(TaskType.EquipmentSetting, (ushort)EquipmentSetting.MessageId.EVOLVEITEM_INVENTORY_TASK_INITIALIZE, true);
		}

		public override void OnRelease()
		{
			taskView.Release();
			base.OnRelease();
		}
	}
}
