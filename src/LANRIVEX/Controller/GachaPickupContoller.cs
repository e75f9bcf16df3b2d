/*
 * Cycles the gacha top screen through the items of the selected category's pickups, every five
 * seconds or when the component asks for the next one. A coroutine on the component idles while
 * there is no data or the controller is paused, and otherwise counts pickupUpdateTime down. Open,
 * Close and the component's callbacks share that timer and the two indexes.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using UnityEngine;

namespace LANRIVEX.Controller
{
	public class GachaPickupContoller
	{
		const float pickupSwitchPitch = 5f;

		GachaPickupComponent pickupComponent;

		float pickupUpdateTime;
		bool isOpenPickup;
		int showPickupIndex;
		int showPickupItemIndex;

		bool IsPausePickup { get; set; }

		List<GachaPlayerModelHolder.ModelAndItem> categoryPickupDatas;

		public GachaPickupContoller(GachaPickupComponent component)
		{
			pickupComponent = component;
			pickupComponent.OnNextPickup = OnNextPickup;
			pickupComponent.StartCoroutine(AutoSwitchingPickup());
		}

		/// <summary>
		/// カテゴリーで選択した際に、ガシャの内容を表示する
		/// </summary>
		public void Open(List<GachaPlayerModelHolder.ModelAndItem> _categoryPickupDatas)
		{
			pickupComponent.InitalizeHideUI();

			categoryPickupDatas = _categoryPickupDatas;
			showPickupIndex = 0;
			showPickupItemIndex = 0;
			pickupUpdateTime = 0f;
			isOpenPickup = true;
			IsPausePickup = false;
		}


		public void Close()
		{
			IsPausePickup = true;
			pickupComponent.Close();
			ResetAutoSwitchTime();
		}

		bool InvalidPickup()
		{
			return (categoryPickupDatas == null) || (categoryPickupDatas.Count == 0);
		}

		IEnumerator AutoSwitchingPickup()
		{
			while (true)
			{
				while (InvalidPickup() || IsPausePickup)
				{
					yield return null;
				}


				// 自動送りの更新
				if (0f <= pickupUpdateTime)
				{
					pickupUpdateTime -= Time.deltaTime;

					if (pickupUpdateTime < 0f)
					{
						ShowNextPickup();
					}
				}

				yield return null;
			}
		}

		void ResetAutoSwitchTime()
		{
			pickupUpdateTime = pickupSwitchPitch;
		}

		void OnNextPickup()
		{
			if (InvalidPickup())
			{
				return;
			}

			ShowNextPickup();
		}

		void ShowNextPickup()
		{
			if (categoryPickupDatas.Count == 0)
			{
				return;
			}

			GachaPlayerModelHolder.ModelAndItem activePickup = categoryPickupDatas[showPickupIndex];

			// The first item after Open uses SetupPickup; later items use UpdatePickup.
			if (isOpenPickup == true)
			{
				pickupComponent.SetupPickup(activePickup.ItemDatas[showPickupItemIndex], activePickup, ResetAutoSwitchTime);
				isOpenPickup = false;
			}
			else
			{
				pickupComponent.UpdatePickup(activePickup.ItemDatas[showPickupItemIndex], activePickup, ResetAutoSwitchTime);
			}

			SetNextIndex(activePickup);
		}

		void SetNextIndex(GachaPlayerModelHolder.ModelAndItem activePickup)
		{
			// Steps through every item of a pickup before the next pickup, wrapping to the start:
			// with pickups of 2 and 1 items the order is (0,0), (0,1), (1,0), (0,0).
			showPickupItemIndex += 1;

			if (activePickup.ItemDatas.Count <= showPickupItemIndex)
			{
				showPickupIndex += 1;
				showPickupItemIndex = 0;

				if (categoryPickupDatas.Count <= showPickupIndex)
				{
					showPickupIndex = 0;
				}			
			}
		}
	}
}
