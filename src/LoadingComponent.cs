/*
 * Runs a loading panel. Open and Close coroutines play their tweens and end when the tween's
 * completion callback fires. The panel also shows a tips label, two node roots and a stage
 * progress view. SetupByGameObjectData binds these by child name, so every public method depends
 * on the matching child having been registered first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;

public class LoadingComponent : GameObjectListComponentBase
{
	public enum eANIMATION : byte
	{
		OPEN = 0x1,
		CLOSE,
	}

	private UILabel tips;
	private GameObject tipsRoot;
	private GameObject sandGrassRoot;
	private StageProgressComponent stageProgress;
	private BoxCollider collision;
	private Dictionary<eANIMATION, Art_UIPlayTweens> animations = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "text0": tips = obj.obj.GetComponent<UILabel>(); break;
			case "tween0": animations.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
			case "tween1": animations.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
			case "node0": sandGrassRoot = obj.obj; break;
			case "node1": tipsRoot = obj.obj; break;
			case "node2":
				var node = obj.obj;
				// The node's existing children are destroyed before a new progress component is
				// built under its transform.
				node.DestroyAllChildren();
				this.stageProgress = StageProgressComponent.MakeProgressComponent(node.transform);
				break;
			case "collision": this.collision = obj.obj.GetComponent<BoxCollider>(); break;
		}
	}

	public IEnumerator Open()
	{
		bool waitTweenEnd = true;
		animations[eANIMATION.OPEN].Play(() =>
		{
			waitTweenEnd = false;
		});
		while (waitTweenEnd)
			yield return null;
		yield break;
	}

	public IEnumerator Close()
	{
		bool waitTweenEnd = true;
		animations[eANIMATION.CLOSE].Play(() =>
		{
			waitTweenEnd = false;
		});
		while (waitTweenEnd)
			yield return null;
		yield break;
	}

	/// <summary> Loading中に表示するTipsを更新 </summary>
	public void UpdateTips(string newTips)
	{
		this.tips.text = newTips;
	}

	/// <summary> 指定ステージIDからGroupを取得して進捗を表示 </summary>
	public void ShowAndSetupProgress(bool isShow, ushort nowStageId)
	{
		// Stage id 0 hides the progress view even when isShow is true; for example, isShow true
		// with id 0 gives false, and StageData is then not queried.
		var isShowProg = isShow && nowStageId != 0;
		this.stageProgress.gameObject.SetActive(isShowProg);
		if (isShowProg)
		{
			// The view receives both the stage's group list and the current stage data.
			var stageData = StageData.Get(nowStageId);
			this.stageProgress.ShowAndSetup(StageData.GetGroupStages(stageData), stageData);
		}
	}

	/// <summary> ProgressかTips表示 </summary>
	public void ShowLoadingItems(bool isShow)
	{
		this.tips.enabled = isShow;
		// The label, the node0 root and the node1 root are toggled together with the same flag.
		this.sandGrassRoot.SetActive(isShow);
		this.tipsRoot.SetActive(isShow);
	}
}
