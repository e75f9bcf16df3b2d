/*
 * Copies this transform's local x scale into the sprite's fill amount every frame, in edit mode as
 * well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Art_localScaleXToFillAmount : MonoBehaviour {
	public	UISprite	nguiSprite;

	void Update () {
		if(nguiSprite != null){
			nguiSprite.fillAmount = this.transform.localScale.x;
		}
	}
}
