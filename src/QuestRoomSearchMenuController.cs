/// <summary>
/// Loads the room search menu panel and turns its two choices, all rooms or by stage id, into a tap
/// sound plus a call to OnSearchFromAllRoom or OnSearchFromStageId. OnInitialize must load the
/// panel before Open or Close, which hand their tween-end action to the component.
/// </summary>
public class QuestRoomSearchMenuController : QuestListController.IStageSelectController
{
	private UIManager m_UIManager;
	private QuestRoomSearchMenuComponent menuComponent;

	public System.Action OnSearchFromAllRoom;
	public System.Action OnSearchFromStageId;

	/// <summary>
	/// Both handlers play the sound first and skip the callback when none is set.
	/// </summary>
	private void selectedAllRoom()
	{
		PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO);
		if (OnSearchFromAllRoom != null)
			OnSearchFromAllRoom ();
	}

	private void selectedStageId()
	{
		PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO);
		if (OnSearchFromStageId != null)
			OnSearchFromStageId ();
	}

	public void OnInitialize()
	{
		m_UIManager = new UIManager();
		ushort generationId = m_UIManager.addPanel ("UI/Common/Component/pre_Pnl_RoomSearch");
		if (generationId == 0)
		{
			TriLogger.Log("pre_Pnl_RoomList load error");
			return;
		}

		menuComponent = m_UIManager.getTransform(generationId).gameObject.AddComponent<QuestRoomSearchMenuComponent> ();
		menuComponent.OnSelectedAllRoom = selectedAllRoom;
		menuComponent.OnSelectedStageId = selectedStageId;
	}

	public void OnRelease()
	{
		m_UIManager.cleanUp();
	}

	public void Open(System.Action onTweenEnd)
	{
		menuComponent.Open (onTweenEnd);
	}

	public void Close(System.Action onTweenEnd)
	{
		menuComponent.Close (onTweenEnd);
	}

	private void PlaySE(ushort id)
	{
		G.audioManager.PlaySE (id, eSOUNDPRIORITY.SYSTEM_SE);
	}
}
