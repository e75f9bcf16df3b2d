/*
 * Tutorial highlight element that plays open/close tweens and runs an action set by the caller
 * when its button is tapped. Its 'node0' Art_FieldToScreen is given the stage's main camera and
 * the UI camera, and SetTargetObject sets its target node.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialClipComponent : GameObjectListComponentBase
{
	System.Action       action;             //ボタンが押された時に行う処理

	//アニメーションタイプ
	public enum eAnimationType : byte {
		OPEN = 0,					//開くアニメーション
		CLOSE,						//閉じるアニメーション
	}
	
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();	// アニメーション用リスト
	private Art_FieldToScreen fts;

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch( obj.name )
		{
		case "tween0":			//OPENアニメーション
			this.Tweens.Add(eAnimationType.OPEN , obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":			//CLOSEアニメーション
			this.Tweens.Add(eAnimationType.CLOSE , obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "node0":
			this.fts = obj.obj.GetComponent<Art_FieldToScreen>();
			// The main camera is found under the stage's camera-group root at a fixed path; both
			// camera lookups expect these objects to exist when setup runs.
			this.fts.gameCamera = G.g_stageTask.m_objs[ LANRIVEX.Task.eGOBJID.CAMERA_GROUP_ROOT ].transform.Find( C.CAMERAGROUP_MAINCAMERA_PATH ).GetComponent<Camera>();
			this.fts.uiCamera = GameObject.Find( "UICamera" ).GetComponent<Camera>();
			break;
		case "button0":
			EventDelegate.Add( obj.obj.GetComponent<UIButton>().onClick , this.OnTapButton );
			break;
		}
	}

	public void PlayTween(eAnimationType type,System.Action action = null)
	{
		if (!this.Tweens.ContainsKey(type))
			return;
		
		Art_UIPlayTweensExtensions.Play(this.Tweens[type],action);
	}

	void OnTapButton()
	{
		if(this.action != null)
			action();
	}
	
	//ボタンが押された時に行う処理を設定
	public void SetAction(System.Action action)
	{
		// Replaces any earlier action; passing null makes taps do nothing.
		this.action = action;
	}

	public void SetTargetObject( GameObject target )
	{
		// Needs the 'node0' entry, because fts is only assigned there.
		fts.targetNode = target;
	}
}
