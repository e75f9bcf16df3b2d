/// <summary>
/// Loads the quest top panel and maps its four buttons (free-play creation, room search, multi-room
/// creation and room-code entry) to the matching public callbacks, each preceded by the same tap
/// sound from PlayOKSE. OnInitialize must load the panel before Open or Close, which pass the
/// caller's tween-end action straight to the component.
/// </summary>
public class QuestPlayStyleController : QuestListController.IStageSelectController
{
	private UIManager m_UIManager;
	private QuestPlayStyleSelectConponent playStyleComponent;

	public System.Action OnCreateForFreePlay;
	public System.Action OnFindRoom;
	public System.Action OnCreateForMultiRoom;
	public System.Action OnInputRoomCode;

	/// <summary>
	/// Each of the four handlers plays the sound even when no listener is set, then invokes its
	/// callback if one is present.
	/// </summary>
	private void createForFreePlay()
	{
		PlayOKSE();
		if (OnCreateForFreePlay != null)
			OnCreateForFreePlay ();
	}

	private void findRoom()
	{
		PlayOKSE();
		if (OnFindRoom != null)
			OnFindRoom ();
	}

	private void createForMultiRoom()
	{
		PlayOKSE();
		if (OnCreateForMultiRoom != null)
			OnCreateForMultiRoom ();
	}

	private void inputRoomCode()
	{
		PlayOKSE();
		if (OnInputRoomCode != null)
			OnInputRoomCode ();
	}

	public void OnInitialize()
	{
		m_UIManager = new UIManager();
		ushort generationId = m_UIManager.addPanel ("UI/Common/Component/pre_Pnl_Quest_Top");
		// A 0 id signals a failed load; no component or button handlers are set up in that case.
		if (generationId == 0)
		{
			TriLogger.Log("pre_Pnl_Quest_Top load error");
			return;
		}

		playStyleComponent = m_UIManager.getTransform(generationId).gameObject.AddComponent<QuestPlayStyleSelectConponent> ();
		playStyleComponent.OnClickCreateFreePlay = createForFreePlay;
		playStyleComponent.OnClickFindRoom = findRoom;
		playStyleComponent.OnClickCreateMultiRoom = createForMultiRoom;
		playStyleComponent.OnClickInputRoomCode = inputRoomCode;
	}

	public void OnRelease()
	{
		m_UIManager.cleanUp();
	}

	public void Open(System.Action onTweenEnd)
	{
		playStyleComponent.Open (onTweenEnd);
	}

	public void Close(System.Action onTweenEnd)
	{
		playStyleComponent.Close (onTweenEnd);
	}

	private void PlayOKSE()
	{
		G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO, eSOUNDPRIORITY.SYSTEM_SE);
	}
}
