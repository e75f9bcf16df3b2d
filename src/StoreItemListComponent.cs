/*
 * Keeps a pool of store banners under a UIGrid, one per StoreItemData, and forwards a tapped
 * banner's data through OnPushBanner. The grid and prefab are fetched lazily on the first
 * SetStoreItems call. Banners are created only when the list is longer than the pool, and surplus
 * banners are hidden rather than destroyed. The grid is repositioned after each update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreItemListComponent : UnityEngine.MonoBehaviour
{
    private UnityEngine.GameObject banerPrefab;
    private UIGrid grid;
    public Action<LANRIVEX.Task.StoreItemData> OnPushBanner;
    private List<StoreListBannerComponent> banners = new List<StoreListBannerComponent>();

    private void PushBanner(LANRIVEX.Task.StoreItemData data)
    {
        if (OnPushBanner != null)
        {
            OnPushBanner(data);
        }
    }

    public void SetStoreItems(LANRIVEX.Task.eSTORE_TYPE type, System.Collections.Generic.List<LANRIVEX.Task.StoreItemData> items)
    {
        if (this.grid == null)
        {
            this.grid = base.gameObject.GetComponent<UIGrid>();
        }
        if (this.banerPrefab == null)
        {
            this.banerPrefab = StoreListBannerComponent.LoadPrefab();
        }
        if (items != null)
        {
            // Example: 3 banners and 5 items create 2 banners and set up all 5; 5 banners and 2
            // items set up 2 and hide 3; a null list hides every banner.
            int num = UnityEngine.Mathf.Max(this.banners.Count, items.Count);
            for (int i = 0; i < num; i++)
            {
                if (this.banners.Count <= i)
                {
                    UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(this.banerPrefab);
                    TransformExtensions.SetParentAndReset(gameObject.transform, base.transform);
                    StoreListBannerComponent storeListBannerComponent = gameObject.AddComponent<StoreListBannerComponent>();
                    // Each new banner routes its tap through PushBanner, which reads OnPushBanner
                    // at call time, so a later change to that field still applies.
                    storeListBannerComponent.OnPushBanner = new Action<LANRIVEX.Task.StoreItemData>(PushBanner);
                    this.banners.Add(storeListBannerComponent);
                }
                if (i < this.banners.Count && i < items.Count)
                {
                    this.banners[i].Setup(type, items[i]);
                }
                else if (items.Count <= i)
                {
                    this.banners[i].Hide();
                }
            }
        }
        else
        {
            for (int j = 0; j < this.banners.Count; j++)
            {
                this.banners[j].Hide();
            }
        }
        this.grid.Reposition();
    }
}
