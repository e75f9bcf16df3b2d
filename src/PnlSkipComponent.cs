/*
 * Wires a skip panel: a full-screen button and a skip button both raise OnPushAction, and two
 * tween players are stored for opening and closing. SetupByGameObjectData binds them by child
 * name, SetActiveSkipButton shows or hides the skip button, and PlayTween runs the stored tween
 * for the given type with an optional completion callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

/// <summary>
/// スキップボタンコンポーネント
/// </summary>
public class PnlSkipComponent : GameObjectListComponentBase
{
	#region Delegate

	/// <summary>
	/// スキップボタンを押した時のアクション
	/// </summary>
	public System.Action OnPushAction;

	#endregion
	#region SerializeField

	/// <summary>
	/// 画面全体ボタン
	/// </summary>
	UIButton ScreenButton;

	/// <summary>
	/// スキップボタン
	/// </summary>
	UIButton SkipButton;

	/// <summary>
	/// オーバーライド前提のトゥイーンコレクション
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	#endregion

	#region Property

	public enum eAnimationType : byte
	{
		OPEN,
		CLOSE,
	}

	#endregion

	#region MonoBehaviourMethod

	protected override void Awake()
	{
		base.Awake();
	}

	#endregion

	#region implemented abstract members of UIComponentWithArtData
	/// <summary>
	/// GameObjectListComponentから設定通知を受け取る場所
	/// </summary>
	/// <param name="obj">Object.</param>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			// Both buttons share OnPushButton, so a tap anywhere on the screen does the same as
			// the skip button.
			case "button0":
				ScreenButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(ScreenButton.onClick, OnPushButton);
				break;
			case "button1":
				SkipButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(SkipButton.onClick, OnPushButton);
				break;
			// One tween per type; a second child with the same name makes Dictionary.Add throw.
			case "tween0":
				Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
		}
	}

	#endregion

	// ボタンを押した時のアクションボタン
	private void OnPushButton()
	{
		if (OnPushAction != null)
		{
			OnPushAction();
		}
	}

	public void SetActiveSkipButton(bool flag)
	{
		// Does nothing when no "button1" child was bound.
		if (SkipButton == null) { return; }

		SkipButton.gameObject.SetActive(flag);
	}

	/// <summary>
	/// 指定したトゥイーンを再生
	/// </summary>
	public void PlayTween(eAnimationType type, Action action = null)
	{
		// An unbound animation type is ignored, and the callback is then not invoked.
		if (!Tweens.ContainsKey(type)) { return; }

		Tweens[type].Play(action);
	}
}
