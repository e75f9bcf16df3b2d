/*
 * Data handed to modal dialogs. The base class holds a title, text and an ordered list of button
 * settings. Subclasses preset that list and expose write-only properties that fill in each
 * button's action or caption by index. Two unrelated classes carry web view and store-navigation
 * parameters. The index-based setters rely on the constructor having created enough entries.
 */
using System.Collections.Generic;

namespace LANRIVEX.Task {
	///// <summary>
	///// モーダルウィンドウ 入力用データ
	///// </summary>
	public class CommonModalWindowData {
	  public string title = string.Empty;
	  public string text = string.Empty;

	  /// <summary>
	  /// Byte-backed, with NONE as 0, the default caption.
	  /// </summary>
	  public enum eBUTTONCAPTION : byte {
	    NONE = 0
	    , ok
	    , back
	    , close
	    ,	normal_dataTransfer
	    , newPlay
	    , title
	    , retry
	    , open_infopage
	    , shop
	    , enhance
	    , sale
	    , jewel
	    , equip
	    , serviceMessage
	    , inventoryReleased
	  }

	  /// <summary>
	  /// ボタンの表示とタップ時のアクションの組み合わせ情報
	  /// </summary>
	  public class ButtonSetting {
	    public eBUTTONCAPTION caption;
	    public System.Action	action;

	    public ButtonSetting(eBUTTONCAPTION defaultCaption, System.Action onTap)
	    {
	      this.caption = defaultCaption;
	      this.action = onTap;
	    }
	  }

	  public List<ButtonSetting> ButtonSettings { get; private set; }

	  public CommonModalWindowData()
	  {
	    // The default is a single back button with no action, so ButtonSettings is never null
	    // after construction.
	    this.SetButton(new ButtonSetting(eBUTTONCAPTION.back,	null));
	  }

	  public void SetButton(ButtonSetting button)
	  {
	    // Every SetButton overload replaces the list instead of appending, so earlier buttons are
	    // discarded.
	    this.ButtonSettings = new List<ButtonSetting>();
	    this.ButtonSettings.Add(button);
	  }

	  public void SetButton(ButtonSetting left, ButtonSetting right)
	  {
	    this.ButtonSettings = new List<ButtonSetting>();
	    this.ButtonSettings.Add(left);
	    this.ButtonSettings.Add(right);
	  }

	  public void SetButton(ButtonSetting left, ButtonSetting center, ButtonSetting right)
	  {
	    this.ButtonSettings = new List<ButtonSetting>();
	    // The order is center, left, right, so index 0 holds the center button, not the left one.
	    this.ButtonSettings.Add(center);
	    this.ButtonSettings.Add(left);
	    this.ButtonSettings.Add(right);
	  }
	}
	/// <summary>
	/// モーダルウィンドウ 入力用データ(OKのみ)
	/// </summary>

	public class CommonOkWindowData : CommonModalWindowData {
		public CommonOkWindowData() : base(){
			// The base constructor first creates a back button, which this call replaces with a
			// single ok button at index 0.
			base.SetButton(new ButtonSetting(eBUTTONCAPTION.ok, null));
		}
		public System.Action onOk {
			set { base.ButtonSettings[0].action = value; }
		}
	}
	/// <summary>
	/// モーダルウィンドウ 入力用データ(もどるのみ)
	/// </summary>
	public class CommonBackWindowData : CommonModalWindowData {
		public CommonBackWindowData() : base(){
			base.SetButton(new ButtonSetting(eBUTTONCAPTION.back, null));
		}
		public System.Action onBack {
			set { base.ButtonSettings[0].action = value; }
		}
	}

	/// <summary>
	/// モーダルウィンドウ 入力用データ(もどる or OK)
	/// </summary>
	public class CommonBackOkWindowData : CommonModalWindowData {
		public CommonBackOkWindowData() : base(){
			// Index 0 is back and index 1 is ok, as the setters below assume; after a later
			// single-button SetButton, onOk would throw ArgumentOutOfRangeException.
			this.SetButton(new ButtonSetting(eBUTTONCAPTION.back, null), new ButtonSetting(eBUTTONCAPTION.ok, null));
		}
		public System.Action onBack {
			set { base.ButtonSettings[0].action = value; }
		}
		public System.Action onOk {
			set { base.ButtonSettings[1].action = value; }
		}
	}

	/// <summary>
	/// モーダルウィンドウ 入力用データ(左 or 右 を任意入力)
	/// </summary>
	public class CommonTwoButtonWindowData : CommonModalWindowData {
		public CommonTwoButtonWindowData() : base(){
			// Both captions start as NONE; the caller sets each side's caption and action through
			// the properties below.
			this.SetButton(new ButtonSetting(eBUTTONCAPTION.NONE, null), new ButtonSetting(eBUTTONCAPTION.NONE, null));
		}
		public System.Action onLeftButton {
			set { base.ButtonSettings[0].action = value; }
		}
		public System.Action onRightButton {
			set { base.ButtonSettings[1].action = value; }
		}
		public eBUTTONCAPTION captionLeftButton {
			set { base.ButtonSettings[0].caption = value; }
		}
		public eBUTTONCAPTION captionRightButton {
			set { base.ButtonSettings[1].caption = value; }
		}
	}

	/// <summary>
	/// ストーンショップからの強さのチカラ誘導ウィンドウ
	/// </summary>
	public class CommonStoneModalWindowData : CommonModalWindowData {
		public CommonStoneModalWindowData() :base(){
			// Same layout as back/ok; onNext writes index 1.
			this.SetButton(new ButtonSetting(eBUTTONCAPTION.back, null), new ButtonSetting(eBUTTONCAPTION.ok, null));
		}
		/// <summary>
		/// （もどる）ボタンを押した場合の処理
		/// </summary>
		public System.Action onBack
		{
			set { base.ButtonSettings[0].action = value; }
		}

		/// <summary>
		/// （すすむ）ボタンを押した場合の処理
		/// </summary>
		public System.Action onNext
		{
			set { base.ButtonSettings[1].action = value; }
		}
	}

	/// <summary>
	/// Web View 入力用データ
	/// </summary>
	public class CommonWebViewDialogData  {
		/// <summary>
		/// Values are fixed at construction and exposed through private setters; a null onClosed or
		/// url is stored as given.
		/// </summary>
		public CommonWebViewDialogData(eWEBVIEW_MODE mode, System.Action onClosed, string url) {
			this.Mode = mode;
			this.OnClosed = onClosed;
			this.URL = url;
		}

		public eWEBVIEW_MODE Mode { get; private set; }

		public System.Action OnClosed { get; private set; }

		public string URL { get; private set; }
	}
  
  /// <summary>
	/// レアガチャ、ガチャ、ショップへの遷移ボタン
	/// </summary>
	public class CommonSpecialStoreData  {
		/// <summary>
		/// 遷移先
		/// </summary>
		public CommonSpecialStoreData(eSTORE_TYPE type, System.Action onClose) {
			// Type and the OnClose action are stored unchanged and cannot be replaced later.
			this.Type = type;
			this.OnClose = onClose;
		}
		/// <summary>
		/// 遷移先
		/// </summary>
		public eSTORE_TYPE Type { get; private set; }


		/// <summary>
		/// 遷移ボタンを押した場合の処理
		/// </summary>
		public System.Action OnClose { get; private set; }
	}
}
