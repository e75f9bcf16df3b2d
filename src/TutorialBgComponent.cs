/*
 * Holds open and close tweens for the tutorial background and plays one on request, passing the
 * optional callback through to Art_UIPlayTweensExtensions.Play.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialBgComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte {
		OPEN = 0,				//開くアニメーション
		CLOSE,					//閉じるアニメーション
	}
	
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();	// アニメーション用リスト
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch(obj.name)
		{
		case "tween0":			//OPENアニメーション
			this.Tweens.Add(eAnimationType.OPEN , obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":			//CLOSEアニメーション
			this.Tweens.Add(eAnimationType.CLOSE , obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	//引数に応じたトゥイーンを再生する
	public void PlayTween(eAnimationType type,System.Action action = null)
	{
		// A type whose 'tween0' or 'tween1' entry was never set up is skipped, and action is then
		// never invoked.
		if (!this.Tweens.ContainsKey(type))
			return;
		
		Art_UIPlayTweensExtensions.Play(this.Tweens[type],action);
	}
}
