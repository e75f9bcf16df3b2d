/*
 * Binds the title panel's named child objects to fields and exposes clicks on five buttons as
 * public actions that an outside controller assigns. Each 'buttonN' entry stores its UIButton and
 * BoxCollider and registers a private handler on onClick. That handler calls the matching Push*
 * action only when one is assigned, so a click with no subscriber is ignored. The panel also
 * writes ID and version strings into two labels and plays a tween; each of these needs its
 * matching entry to have been set up first.
 */
using UnityEngine;

public class PnlTitleComponent : GameObjectListComponentBase
{
	private UIButton titleButton;						//タイトルボタン
	private BoxCollider titleCollider;
	public System.Action PushTitle;
	
	private UIButton cacheClearButton;					//キャッシュクリアボタン
	private BoxCollider cacheClearCollider;
	public System.Action PushCacheClear;
	
	private UIButton contactButton;						//お問い合わせボタン
	private BoxCollider contactCollider;
	public System.Action PushContact;
	
	private UIButton dataTransferButton;				//データ引継ぎボタン
	private BoxCollider dataTransferCollider;
	public System.Action PushDataTransfer;
	
	private UIButton oldButton;							//旧ビルドボタン
	private BoxCollider oldCollider;
	public System.Action PushOld;

	private Art_UIPlayTweens tween;						//表示切り替え用トゥイーン

	private UILabel idLabel;							//ID表示用ラベル
	private UILabel verLabel;							//バージョン表示用ラベル

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		// Entries are matched by object name; names not listed here get no extra handling in this
		// class.
		switch(obj.name)
		{
		case "button0":
			titleButton = obj.obj.GetComponent<UIButton>();
			titleCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(titleButton.onClick , OnPushTitle);
			break;
		case "text0":		//ID表示用ラベル
			idLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text1":		//バージョン表示用ラベル
			verLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "button1":
			cacheClearButton = obj.obj.GetComponent<UIButton>();
			cacheClearCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(cacheClearButton.onClick , OnPushCacheClear);
			break;
		case "button2":
			contactButton = obj.obj.GetComponent<UIButton>();
			contactCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(contactButton.onClick , OnPushContact);
			break;
		case "button3":
			dataTransferButton = obj.obj.GetComponent<UIButton>();
			dataTransferCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(dataTransferButton.onClick , OnPushDataTransfer);
			break;
		case "button4":
			oldButton = obj.obj.GetComponent<UIButton>();
			oldCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(oldButton.onClick , OnPushOld);
			// The old-build button starts hidden, and nothing in this class shows it again.
			obj.obj.SetActive(false);
			break;
		case "tween0":
			tween = obj.obj.GetComponent<Art_UIPlayTweens>();
			break;
		}
	}

	//タイトルボタン
	private void OnPushTitle()
	{
		if( this.PushTitle != null )
			PushTitle();
	}

	//キャッシュクリアボタン
	private void OnPushCacheClear()
	{
		if( this.PushCacheClear != null )
			PushCacheClear();
	}

	//お問い合わせボタン
	private void OnPushContact()
	{
		if( this.PushContact != null )
			PushContact();
	}

	//データ引継ぎボタン
	private void OnPushDataTransfer()
	{
		if( this.PushDataTransfer != null )
			PushDataTransfer();
	}

	//旧ビルドボタン
	private void OnPushOld()
	{
		if( this.PushOld != null )
			PushOld();
	}

	//トゥイーン再生
	public void PlayTween()
	{
		// Precondition: a 'tween0' entry must have been set up, because tween is only assigned
		// there.
		tween.Play();
	}

	//ID変更
	public void SetID(string id)
	{
		// Needs the 'text0' label; the string is shown exactly as given, with no formatting.
		idLabel.text = id;
	}

	//バージョン変更
	public void SetVersion(string version)
	{
		verLabel.text = version;
	}
}
