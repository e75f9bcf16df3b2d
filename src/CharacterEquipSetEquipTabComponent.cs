/*
 * Shows five equipment-set banners in a scrollable grid and relays their edit requests through
 * OnEditEquipSet. The banners are created when the "node0" child is bound. Layout is deferred to
 * the next Update, which repositions the grid and resets the scroll view once. Setup then fills
 * the banners from a list of sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Tables;

/*-------------------------------------------------------------------------------
	装備スロットセット用スクロールビュー
-------------------------------------------------------------------------------*/
public class CharacterEquipSetEquipTabComponent : GameObjectListComponentBase
{
	public System.Action<CharacterEquipSetController.EditEquipmentSet> OnEditEquipSet;

	private UIGrid uiGrid;
	private bool requestRepoistion;
	
	private List<CharacterSetEquipBannerComponent> banners = new List<CharacterSetEquipBannerComponent>();

	/// <summary>
	/// Passed to every banner so that edits from any of them reach the single public OnEditEquipSet
	/// delegate.
	/// </summary>
	private void onEditEquipSet( CharacterEquipSetController.EditEquipmentSet editItem)
	{
		if( OnEditEquipSet != null )
		{
			OnEditEquipSet( editItem );
		}
	}

	protected override void SetupByGameObjectData( GameObjectData obj)
	{
		switch( obj.name)
		{
			case "node0":
			{
				AttachBannerComponents(obj.obj);
			}
			break;
		}
	}

	private GameObject LoadBannerPrefab()
	{
		return Resources.Load( "UI/Common/Component/pre_Grp_equipSetBanner") as GameObject;
	}

	private void AttachBannerComponents(GameObject bannersRoot)
	{
		// Any children already under the root are destroyed first, so only the five generated
		// banners remain.
		bannersRoot.DestroyAllChildren();
		for( byte i = 0 ; i<5 ; i++)
		{
			GameObject banner = NGUITools.AddChild(bannersRoot , LoadBannerPrefab());
			var bannerComponent = banner.gameObject.AddComponent<CharacterSetEquipBannerComponent>();
			bannerComponent.OnEditEquipSet = onEditEquipSet;
			banners.Add(bannerComponent);
		}

		uiGrid = bannersRoot.GetComponent<UIGrid>();
		
		// Grid layout and scroll reset happen in the next Update, not here.
		requestRepoistion = true;
	}
	
	public void Setup(ItemBattleStatus characterStatus, List<CharacterEquipSetController.EditEquipmentSet> setItems)
	{
		// Sets beyond the five banners are ignored. If fewer sets are given, the remaining banners
		// keep their earlier contents.
		for( int i=0 ; i<setItems.Count ;i++)
		{
			if( i < banners.Count)
			{
				banners[i].Setup(characterStatus , setItems[i]);
			}
		}
	}


	void Update()
	{
		// Runs once per request: the flag is cleared after the grid is flagged and the scroll view
		// reset.
		if( requestRepoistion )
		{
			uiGrid.repositionNow = true;
			UIScrollView scrollView = this.transform.GetComponentInChildren<UIScrollView>();
			scrollView.ResetPosition();            
			requestRepoistion = false;
		}
	}
}
