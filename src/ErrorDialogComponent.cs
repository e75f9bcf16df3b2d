/// <summary>
/// Shows an error message as a dialog under the UI camera. Start plays the opening tween.
/// ShowDialog resets the local transform, sets the message, hides the left and right footer buttons
/// and labels the center button. Pressing the center button plays the closing tween, and when a
/// label tween finishes, RemoveDialog destroys the object and then calls OnRemoveAction and
/// OnDelete, in that order.
/// </summary>
public class ErrorDialogComponent : UnityEngine.MonoBehaviour
{
	public System.Action OnRemoveAction;
	public System.Action OnDelete;

	private void Awake()
	{
	}

	private void Start()
	{
		Art_UIPlayTweens openPlayTween = base.transform.Find("PlayTweens/PlayTween_open")
			.GetComponent<Art_UIPlayTweens>();
		openPlayTween.Play();
	}

	public void ShowDialog(string message)
	{
		// Parenting comes before the local position, rotation and scale reset, so those identity
		// values are relative to the UI camera.
		base.transform.parent = G.g_uiCamera.transform;
		base.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
		base.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 0);
		base.transform.localScale = new UnityEngine.Vector3(1, 1, 1);

		Art_UIPlayTweens tweenClose = base.transform.Find("PlayTweens/PlayTween_close")
					.GetComponent<Art_UIPlayTweens>();

		UILabel label = base.transform.Find("Label")
			.GetComponent<UILabel>();
		label.text = message;


		NGUITools.SetActive(base.transform.Find("Grp_window/Grp_footerButtons/Btn_left").gameObject, false);
		NGUITools.SetActive(base.transform.Find("Grp_window/Grp_footerButtons/Btn_right").gameObject, false);

		UIButton redoCourseBtn = base.transform.Find("Grp_window/Grp_footerButtons/Btn_center")
			.GetComponent<UIButton>();
		UILabel redoCourseBtnText = base.transform.Find("Grp_window/Grp_footerButtons/Btn_center/Label")
			.GetComponent<UILabel>();
		redoCourseBtnText.text = LANRIVEX.Tables.String.ConvertString(85561);

		EventDelegate.Add(redoCourseBtn.onClick, () => { this.OnReturnButton(tweenClose); });

		// Without the includeInactive argument, tweens on inactive children are skipped, and of
		// the rest only tweenGroup 1 plays forward.
		UITweener[] tweens = base.transform.GetComponentsInChildren<UITweener>();

		foreach (UITweener t in tweens)
		{
			if (t.tweenGroup == 1)
			{
				t.PlayForward();
			}
		}
	}

	private void OnReturnButton(Art_UIPlayTweens tweenClose)
	{
		tweenClose.Play();
		// Index 1 needs at least two TweenPosition components on Label. The removal is hooked to
		// the second one's onFinished, so the dialog disappears only once that close movement
		// ends.
		EventDelegate.Add(
			base.transform.Find("Label")
				.GetComponents<TweenPosition>()[1].onFinished,
			RemoveDialog);
	}

	public virtual void RemoveDialog()
	{
		// Both callbacks still run after the destroy request within this same call.
		NGUITools.Destroy(base.gameObject);
		if (null != this.OnRemoveAction)
		{
			this.OnRemoveAction();
		}

		if (null != this.OnDelete)
		{
			this.OnDelete();
		}
	}
}
