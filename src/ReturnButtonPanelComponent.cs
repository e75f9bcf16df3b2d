/*
 * Return button panel: it binds the button's click to a replaceable callback and exposes in and
 * out tweens found under the playTween child.
 */
using System;

/// <summary>
/// 戻るボタンパネルコンポーネント
/// </summary>
public class ReturnButtonPanelComponent : GameObjectListComponentBase
{
	/// <summary>
	/// アニメーションタイプ
	/// </summary>
	public enum eAnimType : byte
	{
		In,
		Out,
	}

	/// <summary>
	/// ツィーンルート
	/// </summary>
	private Art_GameObjectList tweensRoot;

	/// <summary>
	/// アニメーションリスト
	/// </summary>
	private System.Collections.Generic.Dictionary<byte , Art_UIPlayTweens> animations = new System.Collections.Generic.Dictionary<byte , Art_UIPlayTweens>();

	/// <summary>
	/// 戻るボタン押した際のデリゲート
	/// </summary>
	public System.Action OnReturnButtonDelegate;

	/// <summary>
	/// オブジェクト情報からセットアップ
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch( obj.name )
		{
		case "playTween":
			this.tweensRoot = obj.obj.GetComponent<Art_GameObjectList>();
			// Keys are the byte values of eAnimType; if playTween arrives again, indexer
			// assignment replaces the entry instead of throwing.
			this.animations[(byte)eAnimType.In]		= this.tweensRoot.FindByName("anim_in").GetComponent<Art_UIPlayTweens>();
			this.animations[(byte)eAnimType.Out]	= this.tweensRoot.FindByName("anim_out").GetComponent<Art_UIPlayTweens>();
			break;
		case "btn_return":
			EventDelegate.Add( obj.obj.GetComponent<UIButton>().onClick , this.OnReturnButton );
			break;
		}
	}

	/// <summary>
	/// 戻るボタン押した際
	/// </summary>
	private void OnReturnButton()
	{
		// With no delegate set, a click does nothing; assigning the public field replaces any
		// earlier handler.
		if( this.OnReturnButtonDelegate != null ) this.OnReturnButtonDelegate();
	}

	/// <summary>
	/// ツィーンの開始
	/// </summary>
	public void Play( eAnimType type )
	{
		// A type with no registered tween is ignored, for example when no playTween child was
		// bound.
		if( this.animations.ContainsKey( ((byte)type) ) == true ) this.animations[((byte)type)].Play();
	}
}
