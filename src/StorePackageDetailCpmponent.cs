/*
 * Fills a package-detail popup from one store item: a top banner, explanation and price text, up
 * to packageMax contained-item banners, and a buy button. Banner instances are built from prefabs
 * into named nodes while entries are set up. Setup(type, itemData) writes into those objects, so
 * it must run afterwards; it also keeps itemData so the buy click can pass it back through
 * OnPushBuy. Open and Close switch the background collision and play a tween, and IsOpened reads
 * that collision's state.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorePackageDetailCpmponent : GameObjectListComponentBase 
{
	enum eANIMATION
	{
		OPEN,
		CLOSE,
	}

	/// <summary>
	/// Fixed slot count; the 'list0' list must contain nodes 'node0' through 'node4' for
	/// SetupPackageRoot.
	/// </summary>
	static int packageMax = 5;

	StoreListBannerComponent banner;
	UILabel packageInfoLabel;
	UILabel priceLabel;

	UIButton buyButton;

	GameObject[] packageRoots = new GameObject[packageMax];
	StoreInPackageBannerComponent[] inpackageItems = new StoreInPackageBannerComponent[packageMax];

	Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	GameObject bgCollision;

	GameObject prefab;

	LANRIVEX.Task.StoreItemData data;

	public System.Action<LANRIVEX.Task.StoreItemData>	OnPushBuy;
	public System.Action	OnPushClose;

	void pushBuy()
	{
		if(OnPushBuy != null)
			OnPushBuy(data);
	}

	void pushClose()
	{
		if(OnPushClose != null)
			OnPushClose();
	}

	#region Setup
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch(obj.name){
		case "list0":
			SetupPackageRoot(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "node0":
			// Old children are removed before a fresh banner instance is parented here, so
			// repeated setup leaves only one banner.
			obj.obj.DestroyAllChildren ();
			GameObject bannerPrefab = StoreListBannerComponent.LoadPrefab();

			GameObject banner_obj = GameObject.Instantiate(bannerPrefab) as GameObject;
			banner_obj.transform.SetParentAndReset(obj.obj.transform);

			banner = banner_obj.AddComponent<StoreListBannerComponent>();
			break;
		case "text0":
			UILabel titleText = obj.obj.GetComponent<UILabel>();
			titleText.text = LANRIVEX.Tables.String.ConvertString( 328292 );
			break;
		case "text1":
			packageInfoLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text2":
			priceLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "button0":
			UIButton closeButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(closeButton.onClick, pushClose);
			break;
		case "button1":
			buyButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(buyButton.onClick, pushBuy);
			break;
		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "collision":
			bgCollision = obj.obj;
			break;
		}
    }

	void SetupPackageRoot(Art_GameObjectList artObj)
	{
		// The prefab is loaded once and reused for every slot.
		if(prefab == null)
		{
			prefab = StoreInPackageBannerComponent.LoadPrefab();
		}

		for(int i = 0; i < packageMax; i++)
		{
			packageRoots[i] = artObj.FindByName("node" + i);
			packageRoots[i].DestroyAllChildren();
			GameObject obj = GameObject.Instantiate(prefab) as GameObject;
			obj.transform.SetParentAndReset(packageRoots[i].transform);

			inpackageItems[i] = obj.AddComponent<StoreInPackageBannerComponent>();
			// Slots start hidden; SetupItems shows only as many as there are package items.
			inpackageItems[i].gameObject.SetActive(false);
		}
	}
	#endregion

    #region Extensions

	public void Setup(LANRIVEX.Task.eSTORE_TYPE type, LANRIVEX.Task.StoreItemData itemData)
	{
		data = itemData;

		packageInfoLabel.text = data.PackageExplanation;

		banner.Setup(type, data);
		// '#,0' formats with group separators and no decimals, e.g. 12345 becomes 12,345 in a
		// culture that uses commas.
		priceLabel.text = data.Price.ToString("#,0");

		if(LANRIVEX.Task.StoreUIUtil.IsConsumeRealMoney(type))
		{
			buyButton.isEnabled = true;
		}else{
			// For item-currency stores the button is enabled only when the held count covers the
			// price; e.g. a price of 300 with 250 held disables it.
			buyButton.isEnabled = (data.Price <= LANRIVEX.Task.StoreUIUtil.GetConsumeItemCount(type));
		}

		SetupItems(type, data.PackageItems);
	}

	void SetupItems(LANRIVEX.Task.eSTORE_TYPE type, List<LANRIVEX.Task.StoreItemData.PackageItem> datas)
	{
		for(int i=0; i<packageMax; i++)
		{
			// With 3 items, slots 0-2 are filled and shown and slots 3-4 are hidden; items beyond
			// packageMax are never shown.
			inpackageItems[i].gameObject.SetActive(i < datas.Count);

			if(i < datas.Count)
			{
				inpackageItems[i].Setup(datas[i]);
			}
		}
	}

	public void Open()
	{
		bgCollision.SetActive(true);
		anim[eANIMATION.OPEN].Play();
	}

	public void Close()
	{
		bgCollision.SetActive(false);
		anim[eANIMATION.CLOSE].Play();
	}

	public bool IsOpened
	{
		// Uses activeInHierarchy, so this also reads false when a parent object is inactive.
		get{return bgCollision.activeInHierarchy;}
	}
	#endregion
}
