/*
 * Builds the gacha top panel and passes tab changes on to a pickup controller on the same game
 * object. MakeUI must run before Open, Close or SwitchTab, which use the component and controller
 * it creates.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Controller
{
	public class GachaTopUIController
	{
		UIManager uiManager;
		UInt16 pnl_gacha;
		GachaPickupContoller pickupControl;
		GachaTopComponent topComponent;
		int activeType;

		public GachaTopUIController()
		{
		}

		public void MakeUI(UIManager manager)
		{
			uiManager = new UIManager();

			pnl_gacha = uiManager.addPanel("UI/Common/Component/pre_Pnl_GachaTop");
			topComponent = uiManager.getTransform(pnl_gacha).gameObject.AddComponent<GachaTopComponent>();
			// The component's shop and detail buttons call back into OpenShop and OpenDetail.
			topComponent.OnOpenShop = OpenShop;
			topComponent.OnOpenDetail = OpenDetail;
			pickupControl = new GachaPickupContoller(topComponent.gameObject.AddComponent<GachaPickupComponent>());
		}

		public void OnRelease()
		{
			if (uiManager != null)
			{
				uiManager.remove(pnl_gacha);
			}

			topComponent = null;
		}

		public void Open(List<IGachaViewData> contentInfoList, IGachaViewData firstOpenGacha, List<GachaPlayerModelHolder.ModelAndItem> firstPickupDatas)
		{
			activeType = firstOpenGacha.GachaType;
			topComponent.Setup(contentInfoList, firstOpenGacha);
			topComponent.Open();
			// The pickup controller starts cycling the first gacha's pickups right away.
			pickupControl.Open(firstPickupDatas);
		}

		public void Close()
		{
			topComponent.Close();
			pickupControl.Close();
		}

		public void SwitchTab(IGachaViewData info, List<GachaPlayerModelHolder.ModelAndItem> categoryPickupDatas)
		{
			// Selecting the already active tab is ignored, so the pickup cycle does not restart.
			if (activeType == info.GachaType)
			{
				return;
			}

			activeType = info.GachaType;
			topComponent.SwitchCategory(info);
			pickupControl.Open(categoryPickupDatas);
		}

		void OpenShop()
		{
			G.audioManager.PlaySE((ushort)CommonSE.ID.SYS_TAP_OTHER, eSOUNDPRIORITY.SYSTEM_SE);
			// Asks the store task to pop up the special store with the stone store type.
			G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.StoreTask, LANRIVEX.Task.StoreTask.MessageID_PopupSpecialStore, (object)new LANRIVEX.Task.CommonSpecialStoreData(LANRIVEX.Task.eSTORE_TYPE.STONE, null));
		}

		void OpenDetail()
		{
			G.audioManager.PlaySE((ushort)CommonSE.ID.SYS_TAP_OTHER, eSOUNDPRIORITY.SYSTEM_SE);
		}
	}
}
