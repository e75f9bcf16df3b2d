/*
 * Drives a suggestion badge: it registers one open tween and one sprite from named children, plays
 * the tween on request and switches the sprite between a recommended label and a boost label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// GrpSuggestComponent (Controller)
/// </summary>
public class GrpSuggestComponent : GameObjectListComponentBase
{
	public enum eAnimationType : byte
	{
		OPEN,
	}

	public enum eSpriteType : byte
	{
		RECOMMENDED, BOOST,
	}

	private UISprite sprite;

	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)//ネストするオブジェクトの初期化はそれぞれの制御クラスで
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			//アニメーション
			case "tween0":
				Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;

			//タイプ表記
			case "icon0":
				sprite = obj.obj.GetComponent<UISprite>();
				break;
		}
	}

	//アニメーションリスト追加
	public void PlayTween(eAnimationType type, Action action = null)
	{
		// Only "tween0" fills the dictionary, so OPEN is the only type that can play; without that
		// child the call does nothing.
		if (!Tweens.ContainsKey(type)) return;

		Tweens[type].Play(action);
	}

	//タイプ表記変更
	public void UpdateSprite(eSpriteType type)
	{
		// Values other than the two listed leave the current sprite name unchanged.
		switch (type)
		{
			case eSpriteType.RECOMMENDED:
				sprite.spriteName = "txt_suggest_recommended";
				break;
			case eSpriteType.BOOST:
				sprite.spriteName = "txt_suggest_boost";
				break;
		}
	}
}
