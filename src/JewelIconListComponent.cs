/*
 * Keeps a grid of jewel icons inside a scroll view in step with a list of JewelInfo, reusing icon
 * components through a pool sized by Constants.JEWEL_MAXIMUM. Initialize must be called first: it
 * clears the grid's children and creates the pool. UpdateItemList keeps icons whose jewel Id is
 * still present, returns the rest to the pool, and adds icons for new unequipped jewels. The add,
 * update and remove methods patch single icons. Icon taps are passed on through OnSelectJewelIcon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JewelIconListComponent : MonoBehaviour
{
    UIGrid grid;
    UIScrollView scrollview;
    GameObject iconPrefab = null;
    UIComponentPool<JewelIconComponent> jewelIconPool;
    
    public List<JewelIconComponent> ItemList = new List<JewelIconComponent>();
    
    public Action<JewelInfo> OnSelectJewelIcon;

    private bool isDisableIconCursor;

    public void Initialize(UIGrid grid, UIScrollView scrollview, bool isDisableCursor = false)
    {
        this.grid = grid;
        this.scrollview = scrollview;
        this.iconPrefab = JewelIconComponent.JewelIconPrefab;
        this.isDisableIconCursor = isDisableCursor;
        grid.gameObject.DestroyAllChildren();
        jewelIconPool = new UIComponentPool<JewelIconComponent>();
        jewelIconPool.Initialize(Constants.JEWEL_MAXIMUM, gameObject);
    }
    
	public virtual void UpdateItemList(List<JewelInfo> infos)
	{
		if (infos == null) return;

		var resuseItemIcon = new List<JewelIconComponent> ();
		var addItems = new List<JewelInfo> ();

		foreach (var info in infos)
		{
			// Icons are matched by jewel Id. A matched icon is taken out of ItemList before Clean
			// so it is not sent back to the pool.
			var iconComp = ItemList.FirstOrDefault(item => item.currentInfo.Id == info.Id);
			if (iconComp == null)
			{
				addItems.Add(info);
			}
			else
			{
				ItemList.Remove(iconComp);
				resuseItemIcon.Add(iconComp);
			}
		}

		// Clean pushes every icon still in ItemList, the ones no longer listed, back to the pool
		// and empties the list.
		Clean();

		// Kept icons are not initialized again, so they still show the JewelInfo they were last
		// given.
		ItemList.AddRange (resuseItemIcon);

		foreach (var item in addItems)
		{
		    // Only new jewels are checked for IsEquip. Kept icons stay even if their jewel is now
		    // equipped.
		    if (!item.IsEquip)
		    {
		        AddItemIcon(item);
		    }
		}
        
		Reposition ();
	}

	protected virtual void AddItemIcon(JewelInfo info)
	{
		var item = jewelIconPool.Pop(grid.transform);
		// Null means the pool had no icon to give. A new icon is then built with its tap handler
		// and drag-scroll hookup, while a pooled icon already has these and is only given the new
		// jewel.
		if (item == null)
		{
			var icon = NGUITools.AddChild(grid.gameObject, iconPrefab);
		    item = SetItemIconComponent(icon);
			item.OnTapItemButton = OnTapItemButton;
            item.Initialize(info);
            var dragScrollView = item.gameObject.AddComponent<UIDragScrollView>();
            dragScrollView.scrollView = this.scrollview;
		}
		else
		{
			item.Initialize(info);
		}
		ItemList.Add(item);
	}

    protected virtual JewelIconComponent SetItemIconComponent(GameObject icon)
    {
        JewelIconComponent jewelIconComponent = icon.AddComponent<JewelIconComponent>();
        jewelIconComponent.SetEnableCursor(!isDisableIconCursor);
        return jewelIconComponent;
    }

    public void Reposition()
    {
        this.scrollview.DelayResetPosition();
        this.grid.DelayReposition();
	}

	protected virtual void Clean()
	{
		Clean(ItemList);
	}
	
	protected virtual void Clean(List<JewelIconComponent> items)
	{
		foreach (var item in items)
		{
			RemoveIcon(item);
		}
		items.Clear();
	}

	public void RemoveIcon(JewelIconComponent icon)
	{
		grid.RemoveChild (icon.transform);
		jewelIconPool.Push (icon);
	}

	public void RemoveIconAll(List<ulong> ids)
	{
		// Every listed icon whose jewel Id is in ids is taken off the grid, pushed to the pool and
		// removed from ItemList.
		var removeIcons = ItemList.Where(item => ids.Any(id => id == item.currentInfo.Id)).ToList();
		foreach (var icon in removeIcons)
		{
			RemoveIcon(icon);
			ItemList.Remove(icon);
		}
	}

	public void RemoveIcon(JewelInfo jewel)
	{
		var removeIcon = ItemList.FirstOrDefault(item => item.currentInfo.Id == jewel.Id);
		// A jewel with no matching icon changes nothing and does not reposition the grid.
		if (removeIcon != null)
		{
			grid.RemoveChild(removeIcon.transform);
			jewelIconPool.Push(removeIcon);
			ItemList.Remove(removeIcon);
			this.grid.DelayReposition();
		}
	}

	public void AddIcon(JewelInfo jewel)
	{
		AddItemIcon(jewel);
	}

	public void UpdateIcon(JewelInfo jewel)
	{
		var updateIcon = ItemList.FirstOrDefault(item => item.currentInfo.Id == jewel.Id);
		if (updateIcon != null)
		{
			updateIcon.Initialize(jewel);
		}
	}
	
	void OnTapItemButton(JewelInfo jewel)
	{
		if (OnSelectJewelIcon != null)
		{
			OnSelectJewelIcon(jewel);
		}
	}
}
