/*
 * Drives a gacha banner. SetupByGameObjectData caches textures, labels and the detail button,
 * hides both recommend balloons and turns off the banner button's collider.
 * InitializeAfterSetupGameObjectList then builds the single and multi draw button sets from the
 * same list. Setup(IGachaViewData) must come after both, because it writes through those cached
 * references. It fills the three banner textures, enables or locks each draw button, and shows the
 * end time with an ending-soon marker, while presses forward to the view data's draw methods or to
 * OnOpenDetail.
 */
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using System;
using UnityEngine;

public class GachaBannerComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Pairs a root object with a label so the text and the visibility of one balloon can be set
	/// together; the label object must carry a UILabel.
	/// </summary>
	private class UIMessageBalloon
	{
		private GameObject root;

		private UILabel countLabel;

		public UIMessageBalloon(GameObject root, GameObject countLabel)
		{
			this.root = root;
			this.countLabel = countLabel.GetComponent<UILabel>();
		}

		public void Setup(string text)
		{
			this.countLabel.text = text;
		}

		public void SetActive(bool isActive)
		{
			this.root.SetActive(isActive);
		}
	}

	/// <summary>
	/// Groups one draw button with its count balloon, recommend balloon, price label and currency
	/// icon, all found by name in the given list. The click handler is registered once, in the
	/// constructor, and forwards to onPushButton.
	/// </summary>
	private class UIButtonSet
	{
		private UIButton button;

		private GachaBannerComponent.UIMessageBalloon countInfo;

		private GachaBannerComponent.UIMessageBalloon recommend;

		private UILabel consumeCountLabel;

		private UISprite iconSprte;

		private Action onPushButton;

		public UIButtonSet(Art_GameObjectList objList, string button, string countRoot, string countLable, string balloonRoot, string balloonLabel, string consumeLabel, string iconSprite, Action onPushButton)
		{
			this.button = objList.FindByName(button).GetComponent<UIButton>();
			this.countInfo = new GachaBannerComponent.UIMessageBalloon(objList.FindByName(countRoot), objList.FindByName(countLable));
			this.recommend = new GachaBannerComponent.UIMessageBalloon(objList.FindByName(balloonRoot), objList.FindByName(balloonLabel));
			this.consumeCountLabel = objList.FindByName(consumeLabel).GetComponent<UILabel>();
			this.iconSprte = objList.FindByName(iconSprite).GetComponent<UISprite>();
			this.onPushButton = onPushButton;
			EventDelegate.Add(this.button.onClick, new EventDelegate.Callback(this.PushButton));
		}

		public void Setup(uint drawPossibleCount, string recommendText, uint counsumeCount, string iconName)
		{
			this.SetActive(true);
			this.countInfo.Setup(drawPossibleCount.ToString());
			// The recommend balloon shows only when there is text, so null or "" hides it.
			this.recommend.SetActive(!string.IsNullOrEmpty(recommendText));
			this.recommend.Setup(recommendText);
			this.consumeCountLabel.text = counsumeCount.ToString();
			this.iconSprte.spriteName = iconName;
			this.button.isEnabled = true;
		}

		/// <summary>
		/// Writes the same values as Setup, then forces the count balloon visible, hides the
		/// recommend balloon and disables the button, so a locked set still shows its price and
		/// icon.
		/// </summary>
		public void Lock(uint drawPossibleCount, string recommendText, uint counsumeCount, string iconName)
		{
			this.Setup(drawPossibleCount, recommendText, counsumeCount, iconName);
			this.countInfo.SetActive(true);
			this.recommend.SetActive(false);
			this.button.isEnabled = false;
		}

		public void SetActive(bool isActive)
		{
			this.button.gameObject.SetActive(isActive);
			this.countInfo.SetActive(isActive);
			this.recommend.SetActive(isActive);
			this.consumeCountLabel.gameObject.SetActive(isActive);
			this.iconSprte.gameObject.SetActive(isActive);
		}

		private void PushButton()
		{
			// Both sets built in this class pass a non-null action here.
			this.onPushButton();
		}
	}

	private UITexture bannerCenterTexture;

	private UITexture bannerLeftTexture;

	private UITexture bannerRightTexture;

	private GachaBannerComponent.UIButtonSet singleDrawButton;

	private GachaBannerComponent.UIButtonSet multiDrawButton;

	private UIButton detailButton;

	private UILabel timeLimitLabel;

	private GameObject timeLimitRoot;

	private UILabel multiCountLabel;

	private GameObject endSoonBalloon;

	private GameObject featureLockObject;

	private IGachaViewData info;

	public Action OnOpenDetail;

	public GachaBannerComponent()
	{
	}

	/// <summary>
	/// Does nothing until Setup has stored view data.
	/// </summary>
	private void pushSingle()
	{
		if (this.info != null)
		{
			this.info.DrawingSingle();
		}
	}

	private void pushMultiple()
	{
		if (this.info != null)
		{
			this.info.DrawingMultiple();
		}
	}

	private void pushDetail()
	{
		if (this.OnOpenDetail != null)
		{
			this.OnOpenDetail();
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
		// Turns off the banner button's own collider so it no longer takes taps; only the draw and
		// detail buttons respond.
		case "button0":
		{
			Collider collider = obj.obj.GetComponent<Collider>();
			if (collider != null)
			{
				collider.enabled = false;
			}
			break;
		}
		case "icon0":
			this.bannerCenterTexture = obj.obj.GetComponent<UITexture>();
			break;
		case "icon3":
			this.bannerLeftTexture = obj.obj.GetComponent<UITexture>();
			break;
		case "icon4":
			this.bannerRightTexture = obj.obj.GetComponent<UITexture>();
			break;
		case "button3":
			this.detailButton = obj.obj.GetComponent<UIButton>();
			// Starts disabled; a click forwards to OnOpenDetail when a handler is set.
			this.detailButton.isEnabled = false;
			EventDelegate.Add(this.detailButton.onClick, new EventDelegate.Callback(this.pushDetail));
			break;
		case "text4":
			this.timeLimitLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "node4":
			this.timeLimitRoot = obj.obj;
			break;
		case "endSoonSpr":
			this.endSoonBalloon = obj.obj;
			break;
		case "unlock0":
			this.featureLockObject = obj.obj;
			break;
		case "text7":
			this.multiCountLabel = obj.obj.GetComponent<UILabel>();
			break;
		// The recommend balloon roots start hidden, and UIButtonSet.Setup shows them again only
		// when there is text.
		case "node2":
		case "node3":
			obj.obj.SetActive(false);
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		Art_GameObjectList currentGameObjectList = this.CurrentGameObjectList;
		this.singleDrawButton = new GachaBannerComponent.UIButtonSet(currentGameObjectList, "button1", "node0", "text0", "node2", "text2", "text5", "icon1", new Action(this.pushSingle));
		this.multiDrawButton = new GachaBannerComponent.UIButtonSet(currentGameObjectList, "button2", "node1", "text1", "node3", "text3", "text6", "icon2", new Action(this.pushMultiple));
	}

	public void Setup(IGachaViewData viewData)
	{
		this.info = viewData;
		// A normal gacha is always usable; any other type needs the gacha feature unlocked. When
		// this is false, both buttons are locked and featureLockObject is shown.
		bool flag = this.info.GachaType == Constants.GACHA_TYPE_NORMAL || G.RestrictionFeature.IsUnlockGachaFeature;
		this.bannerCenterTexture.mainTexture = this.info.DetailTexture;
		this.bannerLeftTexture.mainTexture = this.info.DetailTexture;
		this.bannerRightTexture.mainTexture = this.info.DetailTexture;
		if (!this.info.IsLockSingleButton && flag)
		{
			this.singleDrawButton.Setup(this.info.SingleDrawingPossibilityDisplayCount, this.info.RecommendText, this.info.SingleDrawingPrice, this.info.SingleConsumeItemIconName);
		}
		else
		{
			this.singleDrawButton.Lock(this.info.SingleDrawingPossibilityDisplayCount, this.info.RecommendText, this.info.SingleDrawingPrice, this.info.SingleConsumeItemIconName);
		}
		if (!this.info.IsLockMultipleButton && flag)
		{
			this.multiDrawButton.Setup(this.info.MultipleDrawingPossibilityDisplayCount, this.info.RecommendText, this.info.MultipleDrawingPrice, this.info.MultipleConsumeItemIconName);
			// The multi-draw count label is written in both branches, so a locked button still
			// shows how many items it draws.
			this.multiCountLabel.text = this.info.MultipleDrawingCount.ToString();
		}
		else
		{
			this.multiDrawButton.Lock(this.info.MultipleDrawingPossibilityDisplayCount, this.info.RecommendText, this.info.MultipleDrawingPrice, this.info.MultipleConsumeItemIconName);
			this.multiCountLabel.text = this.info.MultipleDrawingCount.ToString();
		}
		this.timeLimitLabel.gameObject.SetActive(this.info.ScheduleHasValue);
		this.timeLimitRoot.SetActive(this.info.ScheduleHasValue);
		if (this.info.ScheduleHasValue)
		{
			// ScheduleEndAt is Unix time; the display format string comes from the string table.
			DateTime dateTime = DateTimeExtensions.UnixTimeToDateTime(this.info.ScheduleEndAt);
			this.timeLimitLabel.text = dateTime.ToString(LANRIVEX.Tables.String.ConvertString(393845u));
			TimeSpan timeSpan = dateTime - G.gameDateTime.Now;
			// Shows the ending-soon marker when less than 24 hours remain: 23.5 hours left shows
			// it and 24.0 hides it. An end time already past gives a negative span, which also
			// shows it.
			this.endSoonBalloon.SetActive(timeSpan.TotalHours < 24.0);
		}
		else
		{
			this.endSoonBalloon.SetActive(false);
		}
		// featureLockObject is set only when an unlock0 child exists, hence the null check.
		if (this.featureLockObject != null)
		{
			this.featureLockObject.SetActive(!flag);
		}
	}
}
