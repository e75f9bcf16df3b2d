/*
 * Runs a panel that shows the jewel sockets of one item and details of the socket the player taps.
 * Named child objects are bound in SetupByGameObjectData, Awake links socket taps to the
 * current-gem view, and SetItemInfo fills the sockets and selects the first one. Open and Close
 * play the matching tween and toggle the collision collider. The close button runs the caller's
 * callback before closing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using Random = UnityEngine.Random;

public class CommonItemSocketDetailPanelComponent : GameObjectListComponentBase
{
	public enum eAnimation
	{
		Open,
		Close
	}
	[Tooltip("button0")]
	[SerializeField] UIButton closeButton;
	
	[Tooltip("node0")]
	[SerializeField] ItemJewelDetailComponent itemJewelDetail;
	
	[Tooltip("node1")]
	[SerializeField] GrpGemCurrentComponent jewelCurrentInfo;

	[SerializeField] [Tooltip("collision")] Collider collisionAll;

	[SerializeField] [Tooltip("text0")] UILabel jewelText;

	private Action onCloseButtonDelegate;

	[Tooltip("playtweens")][SerializeField] Dictionary<eAnimation, Art_UIPlayTweens> animations = new Dictionary<eAnimation, Art_UIPlayTweens>();
	public void Initialize(Action onCloseButton)
	{
		onCloseButtonDelegate = onCloseButton;
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "collision":
				{
					collisionAll = obj.obj.GetComponent<Collider>();
					// Depth -1 puts the collision widget beneath widgets of higher depth.
					collisionAll.GetComponent<UIWidget>().depth = -1;
					break;
				}

			case "button0":
				{
					closeButton = obj.obj.GetComponent<UIButton>();
					EventDelegate.Add(closeButton.onClick, OnCloseButton);
					break;
				}
				case "tween0":
				{
					animations[eAnimation.Open] = obj.GetComponent<Art_UIPlayTweens>();
					break;
				}
				case "tween1":
				{
					animations[eAnimation.Close] = obj.GetComponent<Art_UIPlayTweens>();
					break;
				}
			case "node0":
				{
					itemJewelDetail = ItemJewelDetailComponent.Instantiate(obj.obj);
					// The jewel detail is used in SocketInfo mode here.
					itemJewelDetail.Initialize(ItemJewelDetailComponent.eUIType.SocketInfo);
					break;
				}
		
			case "node1":
				{
					jewelCurrentInfo = GrpGemCurrentComponent.InstantiateComponent(obj.obj);
					break;
				}
		    case "text0":
				{
                    obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(720910);
					break;
				}
		    default:
				{
					
					break;
				}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Both itemJewelDetail and jewelCurrentInfo must be set once base.Awake returns; each
		// tapped socket's jewel is passed to the current-gem view.
		itemJewelDetail.jewelSocket.SetupTapSocketEvent(jewel =>
		{
			jewelCurrentInfo.UpdateUI(jewel);
		});
	}
	
	public void Open()
	{
		PlayAnimation(eAnimation.Open);
	}

	public void Close()
	{
		PlayAnimation(eAnimation.Close);
	}

	private void PlayAnimation(CommonItemSocketDetailPanelComponent.eAnimation type)
	{
		// A missing tween is logged with the keys that do exist, for example "Open, "; the
		// collider is still toggled below.
		if(!animations.ContainsKey(type))
		{
			string message = "not found animation. this animation have ";
			foreach (var key in animations.Keys)
			{
				message += key + ", ";
			}
			Debug.LogError(message);
		}
		else
		{
			animations[type].Play();
		}
		collisionAll.gameObject.SetActive(type == eAnimation.Open);
	}

	public void SetItemInfo(ItemInfo itemInfo)
	{
		itemJewelDetail.UpdateUI(itemInfo);
		// Selecting socket 0 after the update makes the first socket the initial choice.
		itemJewelDetail.jewelSocket.SelectSocketToggle(0);
	}

	private void OnCloseButton()
	{
		// The caller's callback runs before the close animation starts.
		if(onCloseButtonDelegate != null)onCloseButtonDelegate();
		PlayAnimation(eAnimation.Close);
	}
}
