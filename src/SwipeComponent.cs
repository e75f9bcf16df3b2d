using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns a horizontal drag on this object into a swipe: once released, a drag past the threshold
/// runs onSwipeRight or onSwipeLeft.
/// </summary>
public class SwipeComponent : MonoBehaviour
{
	public List<EventDelegate> onSwipeRight = new List<EventDelegate>();
	public List<EventDelegate> onSwipeLeft = new List<EventDelegate>();

	public float threshold = 50f;

	private float dragX;

	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			dragX = 0f;
			return;
		}
		if (dragX >= threshold)
		{
			EventDelegate.Execute(onSwipeRight);
		}
		else if (dragX <= -threshold)
		{
			EventDelegate.Execute(onSwipeLeft);
		}
	}

	void OnDrag(Vector2 delta)
	{
		dragX += delta.x;
	}
}
