/*
 * Shows up to three norm-mission banners for a stage or an arena stage, with a close button
 * relayed to OnClose. The banners are instantiated under node0, node1 and node2 in
 * InitializeAfterSetupGameObjectList. Both public Setup overloads pass their NormMissions list to
 * the private Setup, which opens or hides each banner. Open and Close toggle the collider at once
 * and play the matching tween.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;

public class QuestNormDialogComponent : GameObjectListComponentBase
{
	private enum eANIMATION : byte
	{
		OPEN,
		CLOSE,
	}
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	private Collider uiCollider;

	public Action OnClose;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "collision":
				this.uiCollider = obj.obj.GetComponent<Collider>();
				break;

			case "button0": {
				var btn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(btn.onClick, new EventDelegate.Callback(this.tapToClose));
			}	break;

			case "tween0":
				this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;

			case "text0":
				var label = obj.obj.GetComponent<UILabel>();
				// The label text is set once here, while the children are being wired.
				label.text = LANRIVEX.Tables.String.ConvertString(332782u);
				break;
		}
	}


	private List<MissionNormBannerComponent> banners = new List<MissionNormBannerComponent>();
	protected override void InitializeAfterSetupGameObjectList()
	{
		var component = this.CurrentGameObjectList;

		// ノーマルミッションのバナーアタッチ
		var bannerPrefab = Resources.Load("UI/Common/Component/pre_Grp_normaBanner") as GameObject;
		this.banners.Add(this.AttachBanner(component.FindByName("node0").transform, bannerPrefab));
		this.banners.Add(this.AttachBanner(component.FindByName("node1").transform, bannerPrefab));
		this.banners.Add(this.AttachBanner(component.FindByName("node2").transform, bannerPrefab));
	}

	/// <summary>
	/// Creates a copy of the prefab, parents it to the target with a reset transform, and attaches
	/// the banner component that Setup drives.
	/// </summary>
	MissionNormBannerComponent AttachBanner(Transform target, GameObject prefab)
	{
		var banner = (GameObject)GameObject.Instantiate(prefab);
		banner.transform.SetParentAndReset(target);
		return banner.AddComponent<MissionNormBannerComponent>();
	}

	/// <summary>
	/// Banner i opens only when norm has an entry at i whose ActiveMission is not null; otherwise
	/// it is hidden. For example, two entries with the second's ActiveMission null give banner 0
	/// open and banners 1 and 2 hidden.
	/// </summary>
	void Setup(List<QuestListController.NormInfo> norm)
	{
		for (int i = 0; i < this.banners.Count; i++)
		{
			if (i < norm.Count && norm[i].ActiveMission != null)
			{
				this.banners[i].Open(norm[i].ActiveMission);
			}
			else
			{
				this.banners[i].Hide();
			}
		}
	}

	public void Setup(QuestListController.StageInfo stage)
	{
		Setup(stage.NormMissions);
	}

	public void Setup(QuestListController.ArenaStageInfo stage)
	{
		Setup(stage.NormMissions);
	}

	void tapToClose()
	{
		if (OnClose != null)
		{
			OnClose();
		}
	}



	public void Open(System.Action onTweenEnd)
	{
		// The collider turns on before the open tween and off before the close tween, so it does
		// not wait for either animation.
		this.uiCollider.gameObject.SetActive(true);

		this.anim[eANIMATION.OPEN].Play(onTweenEnd);
	}

	public void Close(System.Action onTweenEnd)
	{
		this.uiCollider.gameObject.SetActive(false);

		this.anim[eANIMATION.CLOSE].Play(onTweenEnd);
	}
}
