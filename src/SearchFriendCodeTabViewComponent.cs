/*
 * Drives the friend-code search tab. It shows the player's own friend code and binds the copy and
 * search buttons, an input field, and a hint message. The hint is visible only while the input is
 * empty and not focused. Awake fills the code label after base.Awake, so text0 must be bound by
 * then.
 */
using System;
using UnityEngine;
using UniRx;

public class SearchFriendCodeTabViewComponent : SearchFriendBannerListComponent
{
	public UIButton SearchButton;
	public UIInput SearchNameInput;
	public UIButton CoppyMyFriendCodeButton;
	private UILabel myFriendCode;
	private UILabel searchInputFieldMessage;

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch (obj.name) {
		case "text0":
			myFriendCode = obj.GetComponent<UILabel> ();
			break;
		// Recognised, but nothing is stored for it.
		case "text1":
			break;
		case "text2":
			searchInputFieldMessage = obj.GetComponent<UILabel> ();
			searchInputFieldMessage.text = G.stringsParamHolder.Param<string>(66249, 1);
			break;
		case "button0":
			CoppyMyFriendCodeButton = obj.GetComponent<UIButton> ();
			break;
		case "button1":
			SearchButton = obj.GetComponent<UIButton> ();
			break;
		case "button2":
			SearchNameInput = obj.GetComponent<UIInput> ();
			SearchNameInput.label.text = "strings_jp待ち"; 
			SearchNameInput.keyboardType = UIInput.KeyboardType.NumbersAndPunctuation;
			EventDelegate.Add(SearchNameInput.onChange, OnChange);
			break;
		}
		return;
	}

	private void OnChange ()
	{
		// Strips line breaks, so "12\r\n34" becomes "1234", and mirrors the result in the label.
		SearchNameInput.value = SearchNameInput.value.Replace ("\n", string.Empty).Replace ("\r", string.Empty);
		SearchNameInput.label.text = SearchNameInput.value;
	}

	protected override void Awake ()
	{
		base.Awake ();
		myFriendCode.text = G.UserInfo.FriendCode;

		var update = gameObject.AddComponent<UniRx.ObservableMonoBehaviour> ();
		// Recomputes the hint visibility every frame; AddTo ends the subscription with this
		// component.
		update.UpdateAsObservable ().Subscribe (_ => {
			searchInputFieldMessage.enabled = !(SearchNameInput.isSelected) && string.IsNullOrEmpty (SearchNameInput.value);
		}).AddTo (this);
	}

}
