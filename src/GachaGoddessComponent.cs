/*
 * Plays the goddess animation with one ray shown per drawn item. After list setup it collects the
 * children gacha1 to gachaN, where N is Constants.GACHA_MULTIPLE_NUM.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaGoddessComponent : GameObjectListComponentBase
{
	public Art_UIPlayTweens playTweens;

	private List<GameObject> rays = new List<GameObject>();

	public GachaGoddessComponent()
	{
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		if (obj.name == "tween0")
		{
			this.playTweens = obj.obj.GetComponent<Art_UIPlayTweens>();
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		Art_GameObjectList currentGameObjectList = this.CurrentGameObjectList;
		for (int i = 0; i < Constants.GACHA_MULTIPLE_NUM; i++)
		{
			this.rays.Add(currentGameObjectList.FindByName("gacha" + (i + 1).ToString()));
		}
	}

	public void PlayGoddessAnimation(int gachaCount, Action onAnimationEnd)
	{
		for (int i = 0; i < this.rays.Count; i++)
		{
			// For example, gachaCount 1 shows only gacha1 and hides the rest, and a count at or
			// above N shows every ray.
			NGUITools.SetActive(this.rays[i], i < gachaCount);
		}
		this.playTweens.Play(onAnimationEnd);
	}
}
