using UnityEngine;

using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Controller;

public class TeamHistoryUIController : ICompanyUIController
{
    private GameObject nodeObject;
	private TeamHistoryListComponent uiComponent;

	public TeamHistoryUIController()
	{
	}

	public void Initialize(GameObject node)
	{
		this.nodeObject = node;
		// The list component is added on every call, so a second Initialize on the same node
		// stacks another component.
		this.uiComponent = this.nodeObject.AddComponent<TeamHistoryListComponent>(); 
	}

	public void Open()
	{
		// The loader is hidden in the history callback, which a failed request also calls, with an
		// empty list.
		var loader = LoadingUITask.Show();

		// サーバーからこのユーザーと最近交流した友達リストを取得する
		this.nodeObject.SetActive(true);
		var api = new TeamHistoryApi();
		api.ApiTeamHistoryList(
			list =>
			{
				uiComponent.UpdateList(list);

				LoadingUITask.Hide(loader);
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
