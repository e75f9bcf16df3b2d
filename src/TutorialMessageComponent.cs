/*
 * Positions a tutorial message and passes text and tween requests to a
 * TutorialMessageLabelComponent added to the 'list0' object. SetMessagePos moves that object under
 * the TOP or BOTTOM anchor node.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialMessageComponent : GameObjectListComponentBase
{
	//メッセージを表示する位置
	public enum eMessagePos : byte {
		TOP = 0,
		BOTTOM,
	}

	private Dictionary<eMessagePos, Transform> MessagePos = new Dictionary<eMessagePos, Transform>();	// メッセージ表示位置リスト
	private Transform PosTransform;
	private TutorialMessageLabelComponent LabelComponent;

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch( obj.name )
		{
		case "node1":
			this.MessagePos.Add(eMessagePos.TOP,  obj.obj.transform);
			break;
		case "node2":
			this.MessagePos.Add(eMessagePos.BOTTOM,  obj.obj.transform);
			break;
		case "list0":
			// The label component is added during setup, so every message method needs 'list0' to
			// be present.
			this.LabelComponent = obj.obj.AddComponent<TutorialMessageLabelComponent>();
			this.PosTransform = obj.obj.transform;
			break;
		}
	}

	public void SetMessagePos(eMessagePos pos)
	{
		if (!this.MessagePos.ContainsKey(pos))
			return;
	
		this.PosTransform.parent = this.MessagePos[pos];
		// Zeroing the local position after reparenting snaps the message onto the anchor instead
		// of keeping its old world-space offset.
		this.PosTransform.localPosition = Vector3.zero;
	}

	//メッセージを変更
	public void SetMessage(string text, bool triangle = true)
	{
		this.LabelComponent.SetMessage(text, triangle);
	}
	
	//メッセージを変更
	public void SetMessage(uint id, bool triangle = true)
	{
		this.LabelComponent.SetMessage(id, triangle);
	}

	//引数に応じたトゥイーンを再生する
	public void PlayTween(TutorialMessageLabelComponent.eAnimationType type,System.Action action = null)
	{
		this.LabelComponent.PlayTween(type, action);
	}

}
