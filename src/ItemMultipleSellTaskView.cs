/*
 * Builds the sale-list panel from its prefab, attaches the controller the task drives, and tears
 * the panel down on release.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;


public class ItemMultipleSellTaskView
{

    private const string taskPrefabPath = "UI/Common/Component/pre_Pnl_ItemSaleList";

    private UIManager uiManager;
    public ItemMultipleSellTaskController Controller;

    public void initialize()
    {
        uiManager = new UIManager();
        ushort panelId = uiManager.addPanel(taskPrefabPath);
        Controller = uiManager.getTransform(panelId).gameObject.AddComponent<ItemMultipleSellTaskController>();
    }

    public void Release()
    {
        // Release also tells the background task to disable all of its layers before the UI is
        // cleaned up.
        G.taskScheduler.PostMessage(TaskType.Background, BackgroundTask.MessageID_SetDisableAll, null);

        uiManager.cleanUp();
    }

}
