/*
 * Shows the item list panel where the player chooses the base item for jewel enhancement. Picking
 * an item writes it to the shared model and switches the model's state to JewelEnhance. The item
 * list fills asynchronously and isInitialized turns true when it is done. Open therefore either
 * plays the open animation at once or shows the loading UI and waits for the first true value
 * before playing it.
 */
using LANRIVEX.ItemUI;
using LANRIVEX.Task;
using LANRIVEX.UITemplate.Panel;
using System;
using UniRx;

public class SelectJewelEnhancementBaseItemController : IJewelEnhancementUIController
{
    UIManager uiManager;


    ReactiveProperty<bool> isInitialized = new ReactiveProperty<bool>(false);

	MixBaseItemSelectPanel selectBaseItemPanel;

    JewelEnhanceTaskModel model;

    public SelectJewelEnhancementBaseItemController()
    {
        uiManager = new UIManager();
    }


    public void Initialize(JewelEnhanceTaskModel model)
    {
        // Reset first so that an Open call during a reload waits for the new list instead of
        // opening early.
        isInitialized.Value = false;
        this.model = model;


        var panelId = uiManager.addPanel(MixBaseItemSelectPanel.GetPrefabPath);
        var panelPrefab = uiManager.getTransform(panelId).gameObject;
        
        var panelComponent = panelPrefab.GetComponent<UITemplateItemListPanelComponent>();
        selectBaseItemPanel = panelComponent.gameObject.AddComponent<MixBaseItemSelectPanel>();
        selectBaseItemPanel.Initialize(true, info =>
        {
            // SetValueAndForceNotify makes choosing the same item again still notify subscribers.
            model.currentBaseItemInfo.SetValueAndForceNotify(info);
            model.currentState.Value = JewelEnhanceTaskModel.TaskState.JewelEnhance;
        });

        selectBaseItemPanel.pleaseSelectEnhanceBaseMessage.text = G.stringsParamHolder.Param<string>(394327u, 1);


		//強化ベースは「強化」のみで使用可能
        selectBaseItemPanel.UpdateItemList(G.ItemInventory.Inventory, LANRIVEX.Tables.eCLASS.NONE, () =>
        {
            isInitialized.Value = true;
        });


    }

    public void Open()
    {
        if (isInitialized.Value)
        {
            // パネルオープン
            selectBaseItemPanel.animations[MixBaseItemSelectPanel.AnimationType.Open].Play();
        }
        else
        {

            var loadingFlag = LoadingUITask.Show();
            // First completes after the first true value, so the loading UI is hidden and the
            // animation played exactly once; AddTo disposes the subscription when the panel's
            // GameObject is destroyed.
            isInitialized.First(initialized=>initialized)
                .Subscribe(_=>{
                    LoadingUITask.Hide(loadingFlag);
                    selectBaseItemPanel.animations[MixBaseItemSelectPanel.AnimationType.Open].Play();
                    })
                    .AddTo(selectBaseItemPanel);
        }
    }

    public void Close()
    {
        // パネルクローズ
        selectBaseItemPanel.animations[MixBaseItemSelectPanel.AnimationType.Close].Play();        
    }

    public void Cleanup() 
    {
        uiManager.cleanUp();
    }

    public void Back()
    {
        // Going back posts message 10000 with false to the jewel enhancement task rather than
        // closing the panel here.
        G.taskScheduler.PostMessage(TaskType.JewelEnhancementTask, 10000, false);

    }




}
