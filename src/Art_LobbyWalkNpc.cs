/*
 * Holds a model, a route object and walk motion entries, each pairing a key X scale with an
 * animation name and cross-fade time.
 */
using UnityEngine;

public class Art_LobbyWalkNpc : MonoBehaviour {
	public GameObject ModelObject;
	public GameObject RouteObject;

	[System.Serializable]
	public class WalkMotionSetting {
		public float KeyXScale;
		public string AnimationName;
		public float CrossFadeTime;
	}
	public WalkMotionSetting[] walkSettings;
}
