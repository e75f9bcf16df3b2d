/*
 * Shows the items won from a gacha draw as a grid of icons with open and close tweens. When node0
 * comes up during setup, the grid's existing children are destroyed and
 * Constants.GACHA_MULTIPLE_NUM hidden icons are created, so a result shows at most that many
 * items. Open stores the close callback and starts a coroutine that fills the icons, waits one
 * fixed update, repositions the grid and plays the open tween. The close button plays a sound and
 * the close tween, then invokes the stored callback.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaResultItemListComponent : GameObjectListComponentBase
{
	private enum eANIMATION
	{
		OPEN,
		CLOSE
	}

	private Dictionary<GachaResultItemListComponent.eANIMATION, Art_UIPlayTweens> anim = new Dictionary<GachaResultItemListComponent.eANIMATION, Art_UIPlayTweens>();

	private UIGrid itemIconGrid;

	private List<ItemIconComponent> itemIcons = new List<ItemIconComponent>();

	private System.Action OnClosed
	{
		get;
		set;
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "node0":
			this.itemIconGrid = obj.obj.GetComponent<UIGrid>();
			GameObjectExtensions.DestroyAllChildren(this.itemIconGrid.gameObject);
			// With hideInactive set, Reposition skips the unused icons, so a result of three items
			// is laid out as three cells.
			this.itemIconGrid.hideInactive = true;
			this.MakeItemIcons();
			break;
		case "button0":
		{
			UIButton closeButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(this.OnClose));
			break;
		}
		case "tween0":
			this.anim.Add(GachaResultItemListComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.anim.Add(GachaResultItemListComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "text0":
		{
			UILabel label = obj.obj.GetComponent<UILabel>();
			label.text = LANRIVEX.Tables.String.ConvertString(357709u);
			break;
		}
		}
	}

	private void MakeItemIcons()
	{
		GameObject itemIconPrefab = ItemIconComponent.ItemIconPrefab;
		for (int i = 0; i < Constants.GACHA_MULTIPLE_NUM; i++)
		{
			GameObject iconObject = NGUITools.AddChild(this.itemIconGrid.gameObject, itemIconPrefab);
			this.itemIcons.Add(iconObject.AddComponent<ItemIconComponent>());
			iconObject.SetActive(false);
		}
	}

	public void Open(List<ItemInfo> gottenItems, System.Action onClosed)
	{
		this.OnClosed = onClosed;
		base.StartCoroutine(this.OpenProgress(gottenItems));
	}

	private IEnumerator OpenProgress(List<ItemInfo> gottenItems)
	{
		this.SetupIcons(gottenItems);
		// Waits one fixed update, then repositions once more before the open tween plays.
		yield return new WaitForFixedUpdate();
		this.itemIconGrid.Reposition();
		this.anim[GachaResultItemListComponent.eANIMATION.OPEN].Play();
		yield break;
	}

	private void SetupIcons(List<ItemInfo> gottenItems)
	{
		for (int i = 0; i < this.itemIcons.Count; i++)
		{
			// Items beyond the icon count are ignored; with N icons and 3 items, icons 0 to 2 are
			// filled and the rest hidden.
			this.itemIcons[i].gameObject.SetActive(i < gottenItems.Count);
			if (i < gottenItems.Count)
			{
				this.itemIcons[i].Initialize(gottenItems[i]);
			}
		}
		this.itemIconGrid.Reposition();
	}

	private void OnClose()
	{
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		// OnClosed is handed to the close tween as its end callback and is still null if Open was
		// never called.
		this.anim[GachaResultItemListComponent.eANIMATION.CLOSE].Play(this.OnClosed);
	}
}
