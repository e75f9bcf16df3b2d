/*
 * Binds the name search tab's search button and input field, and sets the input label from a
 * string parameter lookup.
 */
using System;
using UnityEngine;
using UniRx;

public class SearchNameTabViewComponent : SearchFriendBannerListComponent
{
	public UIButton SearchButton;
	public UIInput SearchNameInput;

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);

		switch (obj.name) {
		case "text0":
			break;
		case "button0":
			SearchButton = obj.GetComponent<UIButton> ();
			break;
		case "button1":
			SearchNameInput = obj.GetComponent<UIInput> ();
			SearchNameInput.label.text = G.stringsParamHolder.Param<string>(66248, 1);
			EventDelegate.Add(SearchNameInput.onChange, OnChange);
			break;
		}
	}

	private void OnChange ()
	{
		// Removes CR and LF on every change and copies the result into the label.
		SearchNameInput.value = SearchNameInput.value.Replace ("\n", string.Empty).Replace ("\r", string.Empty);
		SearchNameInput.label.text = SearchNameInput.value;
	}

}
