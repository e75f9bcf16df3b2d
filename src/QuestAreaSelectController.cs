/*
 * Runs the quest area picker panel and hands the picked area to whoever set OnSelectArea.
 * OnInitialize loads the panel, attaches the list component and wires its two tab callbacks and
 * its selection callback back into this controller, so it must run before any Open call. Each Open
 * variant stores the caller's category-keyed area lists, resets to the NORMAL category and opens
 * the component in its own mode. After that, tab taps swap the shown list through SwitchEventTab.
 * OnRelease cleans up the panel.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;

public class QuestAreaSelectController : QuestListController.IStageSelectController
{
	UIManager m_UIManager;

	UInt16 m_PnlQuestAreaSelect;

	QuestAreaSelectComponent areaListComponent;

	/// <summary>
	/// Category whose list is currently shown; Setup resets it and SwitchEventTab compares against
	/// it to ignore taps on the tab already shown.
	/// </summary>
	AreaData.eCATEGORY activeCategory = AreaData.eCATEGORY.NORMAL;
	
	public Action<QuestListController.AreaInfo> OnSelectArea;

	/// <summary>
	/// Lists are read with the indexer, so a category key missing from the caller's dictionary
	/// throws when that tab is shown.
	/// </summary>
	Dictionary<AreaData.eCATEGORY, List<QuestListController.AreaInfo>> areaInfoList;

	void selectArea(QuestListController.AreaInfo info)
	{
		// The sound plays even when nothing is listening or the info is null.
		PlaySE(1000);

		if(OnSelectArea != null && info != null)
		{
			OnSelectArea(info);
		}
	}

	public void OnInitialize()
	{
		m_UIManager = new UIManager();

		m_PnlQuestAreaSelect = m_UIManager.addPanel(@"UI/Common/Component/pre_Pnl_Quest_AreaSelect");

		// A zero panel id is treated as a failed load, and initialization stops before the
		// component and callbacks are attached.
		if(m_PnlQuestAreaSelect == 0)
		{
			TriLogger.Log("pre_Pnl_Quest_AreaSelect load error");
			return;
		}

		areaListComponent = m_UIManager.getTransform(m_PnlQuestAreaSelect).gameObject.AddComponent<QuestAreaSelectComponent>();


		areaListComponent.OnEventTab = ()=>{
			SwitchEventTab(AreaData.eCATEGORY.EVENT);
		};

		areaListComponent.OnNormalTab = ()=>{
			SwitchEventTab(AreaData.eCATEGORY.NORMAL);
		};

		areaListComponent.OnSelectedArea = selectArea;

	}

	public void OnRelease()
	{
		m_UIManager.cleanUp();
	}

	public void OpenForFreePlay(Dictionary<AreaData.eCATEGORY, List<QuestListController.AreaInfo>> list, Action onTweenEnd)
	{
		this.Setup(QuestAreaSelectComponent.eMODE.FREEPLAY, list);
		this.areaListComponent.Open(onTweenEnd);
	}

	public void OpenForRoomSearch(Dictionary<AreaData.eCATEGORY, List<QuestListController.AreaInfo>> list, Action onTweenEnd)
	{
		this.Setup(QuestAreaSelectComponent.eMODE.ROOMSEARCH, list);
		this.areaListComponent.Open(onTweenEnd);
	}

	public void OpenForRoomCreate(Dictionary<AreaData.eCATEGORY, List<QuestListController.AreaInfo>> list, Action onTweenEnd)
	{
		this.Setup(QuestAreaSelectComponent.eMODE.ROOMCREATE, list);
		this.areaListComponent.Open(onTweenEnd);
	}

	void Setup(QuestAreaSelectComponent.eMODE mode, Dictionary<AreaData.eCATEGORY, List<QuestListController.AreaInfo>> list)
	{
		this.areaInfoList = list;

		// Every open starts on NORMAL, whatever tab was active when the panel last closed.
		this.activeCategory = AreaData.eCATEGORY.NORMAL;

		// Only the NORMAL list is passed here; the TEST entries appear once the NORMAL tab is
		// reached through SwitchEventTab.
		areaListComponent.Setup(mode, areaInfoList[activeCategory]);
	}

	public void Close(Action onTweenEnd)
	{
		areaListComponent.Close(onTweenEnd);
	}

	void SwitchEventTab(AreaData.eCATEGORY category)
	{
		if(activeCategory == category)
		{
			return;
		}

		PlaySE(1002);

		this.activeCategory = category;

		if(category == AreaData.eCATEGORY.NORMAL)
		{
			// A new list is built on each switch, so merging never changes the lists stored in the
			// caller's dictionary.
			List<QuestListController.AreaInfo> list = new List<QuestListController.AreaInfo>();
			// TEST areas are placed ahead of NORMAL ones; both keys must exist in the
			// dictionary.
			list.AddRange(areaInfoList[AreaData.eCATEGORY.TEST]);
			list.AddRange(areaInfoList[AreaData.eCATEGORY.NORMAL]);
			this.areaListComponent.SwitchTab(list);
		}
		else
		{
			this.areaListComponent.SwitchTab(this.areaInfoList[category]);
		}
	}

	void PlaySE(UInt16 id)
	{
		G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
	}
}
