/// <summary>
/// Loads the open-range panel, attaches a component to it, and turns that component's public and
/// invite clicks into a tap sound plus an OnSelectOrder call carrying PUBLIC or INVITE_ONLY.
/// OnInitialize must load the panel before Open or Close, since both act on the component it
/// creates, and OnRelease cleans up the panel manager.
/// </summary>
public class QuestMultiOpenRangeController : QuestListController.IStageSelectController
{
	private UIManager m_UIManager;
	private QuestMultiOpenRangeComponent openRangeComponent;

	public System.Action OnCancel;
	public System.Action<QuestListController.eMATCHINGTYPE> OnSelectOrder;

	/// <summary>
	/// Forwards the chosen matching type to the listener; with no subscriber, a click only plays
	/// its sound.
	/// </summary>
	private void selectOrder(QuestListController.eMATCHINGTYPE matchingType) {
		if (OnSelectOrder != null) {
			OnSelectOrder(matchingType);
		}
	}

	public void OnInitialize()
	{
		m_UIManager = new UIManager();
		ushort stageSelectRangeId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_Quest_OpenRange");
		// addPanel returns 0 when the load fails; the method then stops before any component is
		// attached or any click handler is set.
		if (stageSelectRangeId == 0)
		{
			TriLogger.Log("pre_Pnl_Quest_AreaSelect load error");
			return;
		}

		openRangeComponent = m_UIManager.getTransform (stageSelectRangeId).gameObject.AddComponent<QuestMultiOpenRangeComponent> ();
		openRangeComponent.OnClickPublic = ClickPublic;
		openRangeComponent.OnClickInvite = ClickInvite;
	}

	//先取得したパネルを表示しに行く
	public void Open()
	{
		openRangeComponent.Open(null);
	}

	//パネルを閉じる
	public void Close(System.Action onTweenEnd)
	{
		openRangeComponent.Close (onTweenEnd);
	}

	public void OnRelease()
	{
		m_UIManager.cleanUp();
	}

	private void ClickBack()
	{
		G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);

		if (OnCancel != null)
			OnCancel();
	}

	private void ClickPublic()
	{
		G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO, eSOUNDPRIORITY.SYSTEM_SE);
		selectOrder (QuestListController.eMATCHINGTYPE.PUBLIC);
	}

	private void ClickInvite()
	{
		G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_NO, eSOUNDPRIORITY.SYSTEM_SE);
		selectOrder (QuestListController.eMATCHINGTYPE.INVITE_ONLY);
	}
}
