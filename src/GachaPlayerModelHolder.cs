/*
 * Builds and keeps 3D player models that preview a gacha's pickup items, grouped by gacha type.
 * AddPickupData replaces any models already held for a type and sorts the pickup list. For each
 * entry it records the item table rows and queues a build request. OnLateUpdate starts one
 * coroutine at a time on the data-load manager; it waits for the PlayerModel to reach the WAITING
 * state and hands it to the matching ModelAndItem. OnRelease stops and clears the queue, the
 * running coroutine and the model being built, then destroys every held model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using Item = LANRIVEX.Tables.Item;
using UnityEngine;

public class GachaPlayerModelHolder
{
	GameObject loadingPlayerModelRoot;
	/// <summary>
	/// Maps gacha type to its pickup entries in sorted order; Get returns these same lists, so
	/// callers see Model fill in as builds finish.
	/// </summary>
	Dictionary<int, List<ModelAndItem>> pickupItemDatas { get; set; }
	IEnumerator makePickupProgress;
	PlayerModel makingModel;

	Queue<PickupRequest> requestQueue = new Queue<PickupRequest>();

	public GachaPlayerModelHolder(GameObject gachaWorldRoot)
	{
		pickupItemDatas = new Dictionary<int, List<ModelAndItem>>();

		loadingPlayerModelRoot = new GameObject("LoadingPlayerModelRoot");
		loadingPlayerModelRoot.transform.SetParentAndReset(gachaWorldRoot.transform);
		// Models are parked under this root, set 1000 units below the gacha world root's origin;
		// UnLink sends a model back here through LinkLoadingModelRoot.
		loadingPlayerModelRoot.transform.localPosition = new Vector3(0f, -1000f, 0f);
	}

	public void OnRelease()
	{
		if (makePickupProgress != null)
		{
			G.dataloadManager.StopCoroutine(makePickupProgress);
			makePickupProgress = null;
		}

		if (makingModel != null)
		{
			makingModel.OnDestroy();
			makingModel = null;
		}

		requestQueue.Clear();

		foreach (List<ModelAndItem> holdPickupModel in pickupItemDatas.Values)
		{
			foreach (ModelAndItem model in holdPickupModel)
			{
				model.OnDestroy();
			}
		}

		pickupItemDatas.Clear();
	}

	public void AddPickupData(int gachaType, List<PickupItem> pickupItems)
	{
		MakeGachaPickup(gachaType, pickupItems);
	}

	void MakeGachaPickup(int gachaType, List<PickupItem> pickupItems)
	{
		List<ModelAndItem> holdPickupModel;

		// Replacing a type destroys its old models first, so they are not left behind when the
		// same type is loaded again.
		if (pickupItemDatas.TryGetValue(gachaType, out holdPickupModel))
		{
			foreach (ModelAndItem model in holdPickupModel)
			{
				model.OnDestroy();
			}

			pickupItemDatas.Remove(gachaType);
		}

		// Sorts the caller's list in place, so entries and queued requests follow display order.
		pickupItems.Sort(SortPickupItem);

		foreach (PickupItem item in pickupItems)
		{
			MakePickupModel(item, gachaType);
		}
	}

	void MakePickupModel(PickupItem pickup, int gachaType)
	{
		// 該当する装備情報取得
		CharacterInfoForEquipment info = G.charactersEquipmentInfo.Find(characterInfo => characterInfo.ClassCode == pickup.Job);

		// 装備しているアイテム
		uint head = 0;

		if (info.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.HEAD) != null)
		{
			head = info.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.HEAD).MasterItemId;
		}

		uint body = 0;

		if (info.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.BODY) != null)
		{
			body = info.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.BODY).MasterItemId;
		}

		uint weapon = 0;

		if (info.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1) != null)
		{
			weapon = info.Equipment.GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT.WEAPON1).MasterItemId;
		}

		List<Item> itemDatas = new List<Item>();

		foreach (int id in pickup.MasterItemIds)
		{
			Item tableData = new Item((uint)id);

			// Main category 1 replaces the weapon, and head or body armor replaces that slot. Any
			// other item changes no slot but is still listed, and a later id for the same slot
			// wins. Example: ids [head A, weapon B] give head A, weapon B and the equipped body.
			switch (tableData.GetMainCategory())
			{
				case 1:
					weapon = (uint)id;
					break;

				default:
					if (tableData.IsHeadArmor())
					{
						head = (uint)id;
					}
					else if (tableData.IsBodyArmor())
					{
						body = (uint)id;
					}

					break;
			}

			itemDatas.Add(tableData);
		}

		List<ModelAndItem> holdPickupModel;

		if (pickupItemDatas.TryGetValue(gachaType, out holdPickupModel) == false)
		{
			pickupItemDatas.Add(gachaType, new List<ModelAndItem>());
			// Reads back the list just added so holdPickupModel refers to the stored instance.
			pickupItemDatas.TryGetValue(gachaType, out holdPickupModel);
		}

		ModelAndItem holdDataSet = new ModelAndItem(itemDatas, LinkLoadingModelRoot);
		holdPickupModel.Add(holdDataSet);
		// The model is built later from the queue; until then holdDataSet.Model is null.
		requestQueue.Enqueue(new PickupRequest(gachaType, (eCLASS)pickup.Job, info.HairCode, info.FaceCode, head, body, weapon, holdDataSet));
	}

	public void OnLateUpdate()
	{
		// Only one build runs at a time, and requests are served in the order they were queued.
		if ((makePickupProgress == null) && (requestQueue.Count != 0))
		{
			PickupRequest request = requestQueue.Dequeue();
			makePickupProgress = makeModel(request);
			G.dataloadManager.StartCoroutine(makePickupProgress);
		}
	}

	IEnumerator makeModel(PickupRequest request)
	{
		makingModel = new PlayerModel(LinkLoadingModelRoot, request.Job, request.HairCode, request.FaceCode, request.Head, request.Body, request.Weapon);

		// The null check lets the wait end if OnRelease destroyed and cleared the model mid-build.
		while ((makingModel != null) && (makingModel.State != eUNITSTATE.WAITING))
		{
			yield return null;
		}

		if (makingModel == null)
		{
			makePickupProgress = null;
			yield break;
		}

		request.holdDataSet.OnModelCreateComplete(makingModel);
		makingModel = null;
		makePickupProgress = null;

	}

	public class ModelAndItem
	{
		public PlayerModel Model { get; private set; }
		public List<Item> ItemDatas { get; private set; }

		Action<GameObject> onUnlink;

		public ModelAndItem(List<Item> itemDatas, Action<GameObject> _onUnlink)
		{
			Model = null;
			ItemDatas = itemDatas;
			onUnlink = _onUnlink;
		}

		public void OnDestroy()
		{
			if (Model != null)
			{
				Model.OnDestroy();
			}

			Model = null;
		}

		public void UnLink()
		{
			if (Model.UnitObject != null)
			{
				onUnlink(Model.UnitObject);
				Model.UnitObject.SetActive(false);
			}
		}

		public void OnModelCreateComplete(PlayerModel model)
		{
			Model = model;
		}
	}

	public bool IsExist(int gachaType)
	{
		return pickupItemDatas.ContainsKey(gachaType);
	}

	public List<ModelAndItem> Get(int gachaType)
	{
		if (IsExist(gachaType) == true)
		{
			return pickupItemDatas[gachaType];
		}

		return null;
	}


	/// <summary>
	/// Ascending by PickupOrder, ties by Job: (order 1, job 5), (2, job 3), (1, job 2) sort to
	/// (1,2), (1,5), (2,3).
	/// </summary>
	int SortPickupItem(PickupItem x, PickupItem y)
	{
		if (x.PickupOrder != y.PickupOrder)
		{
			return x.PickupOrder - y.PickupOrder;
		}

		// ソート順が同じであれば職業IDに従う
		return x.Job - y.Job;
	}

	class PickupRequest
	{
		public int GachaType;
		public eCLASS Job;
		public uint HairCode;
		public uint FaceCode;
		public uint Head;
		public uint Body;
		public uint Weapon;
		public ModelAndItem holdDataSet;

		public PickupRequest(int gachaType, eCLASS job, uint hairCode, uint faceCode, uint head, uint body, uint weapon, ModelAndItem holdDataSet)
		{
			GachaType = gachaType;
			Job = job;
			HairCode = hairCode;
			FaceCode = faceCode;
			Head = head;
			Body = body;
			Weapon = weapon;
			this.holdDataSet = holdDataSet;
		}
	}

	void LinkLoadingModelRoot(GameObject unitObject)
	{
		unitObject.transform.SetParentAndReset(loadingPlayerModelRoot.transform);
	}
}
