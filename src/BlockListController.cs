/*
 * Drives the block-list tab. Initialize attaches a BlockListUIComponent to the given node and must
 * run before Open or Close. Open shows the node, refetches the blocked users through the shared
 * BlockListModel and refreshes the component while a loading indicator is shown.
 */
using UnityEngine;
using UniRx;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Api;

public class BlockListController : ICompanyUIController
{
    private GameObject          nodeObject;
    private BlockListUIComponent    blockList;

    public void Initialize(GameObject node)
    {
        nodeObject = node;
        blockList = nodeObject.AddComponent<BlockListUIComponent>();
    }

    public void Open()
    {
        // The returned id is kept so the completion callback hides this particular indicator.
        var loadingID = LoadingUITask.Show();
        nodeObject.SetActive(true);
        G.BlockListModel.UpdateBlockingUsers((users)=>
        {
            // The users argument goes unused; by this point the model has already stored the
            // fetched list in BlockingUsers.
            blockList.UpdateBlockingUser();
            LoadingUITask.Hide(loadingID);
        });
    }

    public void Close()
    {
        nodeObject.SetActive(false);
    }

    public void UpdateUI()
    {
    }

    public void OnClean()
    {
    }
}
