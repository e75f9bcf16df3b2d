using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniLinq;

/// <summary>
/// Block button on a player profile. For a user already blocked it is off and the caution node
/// shows; a tap hands over to the profile's block confirmation.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class UserBlockButtonComponent : MonoBehaviour
{
	private UIButton button;
	private UISprite textSprite;
	private GameObject cautionNode;
	private Action onBlock;

	private void Awake()
	{
		button = GetComponent<UIButton>();

		button.ClickAsObservable()
		.Subscribe(_ =>
		{
			if (onBlock != null)
			{
				onBlock();
			}
		})
		.AddTo(this);
	}

	public void Initialize(UISprite text, GameObject caution, Action onBlockButton)
	{
		textSprite = text;
		cautionNode = caution;
		onBlock = onBlockButton;
	}

	public void SetProfile(UserProfile profile, List<LANRIVEX.Api.Friend> blockingUsers)
	{
		bool isBlocked = blockingUsers.Any(user => user.FriendCode == profile.FriendCode);
		cautionNode.SetActive(isBlocked);
		button.isEnabled = !isBlocked;
		textSprite.alpha = isBlocked ? 0.5f : 1f;
	}
}
