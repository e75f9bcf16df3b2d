/*
 * Drives a panel with one button and a pair of open/close tweens. The 'collision' object is turned
 * on before the open tween starts and is turned off only after the close tween finishes. A button
 * click is passed to PushAction when it is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class PnlTitleEndComponent : GameObjectListComponentBase
{
	//アニメーションタイプ
	public enum eAnimationType:byte
	{
		OPEN = 0,	//開くアニメーション
		CLOSE,		//閉じるアニメーション
	}

	private UIButton openSiteButton;										//OPENボタン

	public System.Action PushAction;										//ボタンが押された時に実行する処理

	private Dictionary<eAnimationType, Art_UIPlayTweens> tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();	// アニメーション用リスト
 	private GameObject collision;
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch(obj.name)
		{
		case "button0":			//OPENボタン
			openSiteButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(openSiteButton.onClick , OnPushButton);
			break;
		case "collision":
			collision = obj.obj;
			break;
		case "tween0":			//OPENアニメーション
			tweens.Add(eAnimationType.OPEN , obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":			//CLOSEアニメーション
			tweens.Add(eAnimationType.CLOSE , obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	private void OnPushButton()
	{
		if( this.PushAction != null )
			this.PushAction();
	}

	//引数に応じたトゥイーンを再生する
	public void PlayTween(eAnimationType type,System.Action action = null)
	{
		// A type whose tween entry was never set up is skipped silently, so the callback does not
		// run either.
		if (!this.tweens.ContainsKey(type))
			return;
		
		if(type == eAnimationType.OPEN)
			collision.SetActive( true );

		this.tweens[type].Play(()=>
		{
			// Because the collision is turned off in the completion callback, it stays active for
			// the whole close animation.
			if(type == eAnimationType.CLOSE)
				collision.SetActive( false );
			
			//再生が終了したら実行する処理が渡されていたら実行する
			if( action != null )
				action();
		});
	}
}
