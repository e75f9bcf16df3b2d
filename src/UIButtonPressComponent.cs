/*
 * Forwards NGUI press and release events to two optional actions set through SetButtonAction, and
 * skips either one when it is null.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UIButtonPressComponent : MonoBehaviour
{
	public System.Action OnTap;
	public System.Action OnRelease;

	private void OnPress(bool pressed)
	{
		if (pressed)
		{
			if (OnTap != null)
			{
				OnTap();
			}
		}
		else
		{
			if (OnRelease != null)
			{
				OnRelease();
			}
		}
	}

	public void SetButtonAction(System.Action tap, System.Action release)
	{
		OnTap = tap;
		OnRelease = release;
	}
}
