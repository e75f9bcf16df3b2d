using System;
using UnityEngine;
using UniRx;

/// <summary>
/// Friend request button on a player profile. It is off for the player's friends and for players
/// already asked; a request turns it off.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class FriendOperationButtonComponent : MonoBehaviour
{
	private UserProfile currentProfile;
	private UIButton button;
	private UISprite textSprite;

	private void Awake()
	{
		button = GetComponent<UIButton>();
		button.isEnabled = false;

		button.ClickAsObservable()
		.Subscribe(_ =>
		{
			if (currentProfile != null)
			{
				OnOperationButton();
			}
		})
		.AddTo(this);
	}

	public void Initialize(UISprite text)
	{
		textSprite = text;
	}

	public void SetProfile(UserProfile profile)
	{
		currentProfile = profile;
		SetEnabled(!G.FriendModel.IsFriend(profile.FriendCode) && !G.FriendModel.IsApplying(profile.FriendCode));
	}

	private void SetEnabled(bool isEnabled)
	{
		button.isEnabled = isEnabled;
		textSprite.alpha = isEnabled ? 1f : 0.5f;
	}

	private void OnOperationButton()
	{
		SetEnabled(false);
		G.FriendModel.SendFriendRequest(currentProfile, null);
	}
}
