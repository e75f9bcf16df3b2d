/*
 * Inspector data listing named demo buttons, each with open and close Art_UIPlayTweens references
 * and matching path strings. It has no behaviour of its own.
 */
using UnityEngine;

[AddComponentMenu("Art/UI Play Tweens")]
[System.Serializable]
public class UIPlayTweensDemoButton {
	public string name;
	public Art_UIPlayTweens openPlayTweens;
	public string openPlayTweensPath;
	public Art_UIPlayTweens closePlayTweens;
	public string closePlayTweensPath;
}

public class Art_UIPlayTweensDemo : MonoBehaviour {

	public UIPlayTweensDemoButton[] uiPlayTweens;
}
