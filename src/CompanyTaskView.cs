/*
 * Builds and switches the company screen panels. The constructor registers one controller per tab
 * state. InitializeUI loads the top panel and the profile dialog, binds each controller to its
 * node on the top panel, and subscribes to the panel's tab state. OnRelease cleans up the panels
 * and then every controller.
 */
using UniRx;
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;

public class CompanyTaskView
{
	private CompanyTopPanelComponent topPanel;
    public OtherCharacterProfileComponent OtherProfileUI;

    /// <summary>
    /// Each controller is created once and reused across tab switches, so its state persists
    /// between opens.
    /// </summary>
    private Dictionary<CompanyTaskModel.UIStateType, ICompanyUIController> uiControllers = new Dictionary<CompanyTaskModel.UIStateType, ICompanyUIController>();

    private UIManager uimanager = new UIManager();

	public CompanyTaskView()
	{
        uiControllers.Add(CompanyTaskModel.UIStateType.Friend , new FriendListController());
        uiControllers.Add(CompanyTaskModel.UIStateType.Guild  , new GuildUIController());
        uiControllers.Add(CompanyTaskModel.UIStateType.TeamHistory, new TeamHistoryUIController());
        uiControllers.Add(CompanyTaskModel.UIStateType.BlockList, new BlockListController());
	}

	public void InitializeUI()
	{
		ushort topPanelKey = uimanager.addPanel(CompanyTopPanelComponent.TopPrefabPath);
		Transform t = uimanager.getTransform(topPanelKey);
		topPanel = t.gameObject.AddComponent<CompanyTopPanelComponent>();

		//仲間UI起動中はProfileUIを遅延起動とする
		G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ProfileCardTask, LANRIVEX.Task.ProfileCardTask.MessageId_LoadingEnabled, LANRIVEX.Task.ProfileCardTask.DELAYE_LOADING_GIRLS_FELLOW);

        ushort otherProfileKey = uimanager.addPanel("UI/Common/Component/pre_Pnl_OtherProfileDialog");
        OtherProfileUI = uimanager.getTransform(otherProfileKey).gameObject.AddComponent<OtherCharacterProfileComponent>();

		// With the constructor's four entries, each of these checks passes; they guard the
		// indexer, which would throw for a state that is not registered.
		if ( uiControllers.ContainsKey( CompanyTaskModel.UIStateType.Friend ) )
		{
			uiControllers[CompanyTaskModel.UIStateType.Friend].Initialize(topPanel.FriendListGameObjectList.gameObject );
		}

		if ( uiControllers.ContainsKey( CompanyTaskModel.UIStateType.TeamHistory ) )
		{
			uiControllers[CompanyTaskModel.UIStateType.TeamHistory].Initialize(topPanel.TeamHistoryGameObjectList.gameObject );
		}

		if ( uiControllers.ContainsKey( CompanyTaskModel.UIStateType.BlockList ) )
		{
			uiControllers[CompanyTaskModel.UIStateType.BlockList].Initialize(topPanel.BlockListGameObjectList.gameObject );
		}

		if ( uiControllers.ContainsKey( CompanyTaskModel.UIStateType.Guild ) )
		{
			uiControllers[CompanyTaskModel.UIStateType.Guild].Initialize(topPanel.GuildGameObjectList.gameObject);
		}

		// On each tab change, the controller keyed by the new state is opened and every other
		// controller is closed. AddTo disposes the subscription together with topPanel.
		topPanel.TabState.Subscribe((state) =>
		{
			foreach ( var controller in uiControllers )
			{
				if ( controller.Key == state )
				{
					controller.Value.Open();
				}
				else
				{
					controller.Value.Close();
				}
			}
		})
		.AddTo( topPanel );
	}

	public void OpenUI()
	{
		topPanel.Open();

	}

	public void OnRelease()
	{
		// The panels are cleaned up first, and then each controller's OnClean runs.
		uimanager.cleanUp();

        foreach (var controller in uiControllers)
        {
            controller.Value.OnClean();
        }
    }
}
