/*
 * Tells short taps from long taps on an NGUI button by timing the press, and ignores the press if
 * the pointer moved more than tapQuitPixel. In hold mode the long tap fires from Update while the
 * button is still held, otherwise it fires on release.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UIButtonLongTapComponent : MonoBehaviour
{
	[SerializeField]
	private float tapQuitPixel = 32f;
	[SerializeField]
	private float shortTapStartInterval = 0.01f;
	[SerializeField]
	private float intervalAction = 1.0f;

	private float firstTapTime;
	private Vector3 tapStartPosition = Vector3.zero;
	private bool isHoldAction = false;

	public System.Action OnLongTap;
	public System.Action OnShortTap;

	private bool isPressing;

	private bool IsTapQuit
	{
		get
		{
			return (Input.mousePosition - tapStartPosition).magnitude > tapQuitPixel;
		}
	}

	void Update()
	{
		if(this.isPressing == true && isHoldAction == true)
		{
			// Fires only once, because isPressing is cleared before LongTap. A later release then
			// finds no short tap either, since the interval has already passed.
			if( this.firstTapTime + intervalAction < Time.realtimeSinceStartup )
			{
				if(IsTapQuit == false)
				{
					this.isPressing = false;
					LongTap();
				}
			}
		}
	}

	private void OnPress(bool pressed)
	{
		isPressing = pressed;

		if(pressed)
		{
			firstTapTime = Time.realtimeSinceStartup;
			tapStartPosition = Input.mousePosition;
		}
		else
		{
			//tapStartPositionから一定pixel離れているかをチェックし離れていたらcancel
			if(IsTapQuit)
			{
				return;
			}

			bool isLongTap = this.firstTapTime + intervalAction < Time.realtimeSinceStartup && isHoldAction == false;
			// Example with the defaults: a release after 0.5 s is a short tap, after 1.2 s it is a
			// long tap outside hold mode, and under 0.01 s it does nothing.
			bool isShortTap = this.firstTapTime + shortTapStartInterval < Time.realtimeSinceStartup && Time.realtimeSinceStartup < this.firstTapTime + intervalAction;

			if(isLongTap)
			{
				LongTap();
			}
			else if(isShortTap)
			{
				ShortTap();
			}
		}
	}

	public void SetButtonAction(System.Action shortTap, System.Action longTap, bool isHoldLongTap)
	{
		isHoldAction = isHoldLongTap;
		OnLongTap = longTap;
		OnShortTap = shortTap;
	}

	public void CleanAction()
	{
		OnLongTap = null;
	}

	public void LongTap()
	{
		if( OnLongTap != null )
		{
			OnLongTap();
		}
	}

	public void ShortTap()
	{
		if(OnShortTap != null)
		{
			OnShortTap();
		}
	}
}
