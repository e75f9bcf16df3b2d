/*
 * Shows or hides an alert badge whose label is set to an exclamation mark.
 */
using UnityEngine;

public class CommonAlertIconComponent : MonoBehaviour
{
	UISprite alertIcon;
	UILabel alertCount;

	public static CommonAlertIconComponent AddComponent(GameObject root, UISprite sprite, UILabel label)
	{
		var component = root.AddComponent<CommonAlertIconComponent>();
		component.Initialize(sprite, label);
		return component;
	}
	
	public void Initialize(UISprite icon,UILabel label)
	{
		alertIcon = icon;
		alertCount = label;

		alertCount.text = "!";
	}

	public void SetCount(int count)
	{
		// Any count above zero shows the whole object; zero or negative hides it, and the number
		// itself is not displayed.
		bool active = count > 0;
		gameObject.SetActive(active);
	}
}
