/// <summary>
/// Wraps the norm dialog panel: OnInitialize loads it and attaches the component, each Open
/// overload fills the dialog from a stage or an arena stage before showing it, and the component's
/// own close button plays a tap sound and closes it.
/// </summary>
public class QuestNormDialogController : QuestListController.IStageSelectController
{
	private UIManager m_UIManager;

	private QuestNormDialogComponent normDialogComponent;

	public void OnInitialize()
	{
		m_UIManager = new UIManager();
		ushort dialogId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_NormaDialog");
		if (dialogId == 0)
		{
			TriLogger.Log("pre_Pnl_NormaDialog load error");
			return;
		}

		normDialogComponent = m_UIManager.getTransform (dialogId).gameObject.AddComponent<QuestNormDialogComponent> ();
		normDialogComponent.OnClose = close;
	}

	public void OnRelease()
	{
		m_UIManager.cleanUp();
	}

	public void Open(QuestListController.StageInfo stage)
	{
		normDialogComponent.Setup (stage);
		normDialogComponent.Open(null);
	}

	public void Open(QuestListController.ArenaStageInfo stage)
	{
		normDialogComponent.Setup (stage);
		normDialogComponent.Open(null);
	}

	public void Close(System.Action onTweenEnd)
	{
		normDialogComponent.Close (onTweenEnd);
	}

	/// <summary>
	/// Passing null to Close means no action runs after the closing tween ends.
	/// </summary>
	private void close()
	{
		G.audioManager.PlaySE(AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, eSOUNDPRIORITY.SYSTEM_SE);
		Close (null);
	}
}
