/*
 * Shows the arena rewards after a battle. Open builds one reward box per non-null reward (entry,
 * win, then the four MVP kinds) under the grid and hides the OK button. StartProgress then lays
 * the grid out and plays the open tween, whose callback runs Progress. Progress opens the boxes
 * one by one, waits for the OK button, plays the three collecting tweens in order and sets IsDone.
 * Each wait inside Progress ends early once IsSkip is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ArenaBattleResultRewardComponent : ArenaBattleResultProgressComponent
{
	enum eANIMATION
	{
		OPEN,
		CLOSE,

		POP_COLLECTOR,
		COLLECTING,
		MOVETOPLAYER,
	}

	Dictionary<eANIMATION,Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	List<BattleResultRewardItemComponent> boxList = new List<BattleResultRewardItemComponent>();
	GameObject itemCollector;
	UIScrollView itemScrollView;
	GameObject lightRoot;
	UIButton okButton;
	UIGrid itemGrid;
	public System.Func<LANRIVEX.Controller.IResultProgressComponent> Pickup;
	/// <summary>
	/// Set by the OK button's click handler; WaitOK polls it before the collecting tweens may
	/// start.
	/// </summary>
	bool IsOk;

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch(obj.name)
		{
		case "text0":
			{
				var label = obj.obj.GetComponent<UILabel>();
				label.text = LANRIVEX.Tables.String.ConvertString(328732u);
			}break;
		case "node0":
			{
				var fieldToScreen = obj.obj.GetComponent<Art_FieldToScreen>();

				// Without a stage task, the field-to-screen target is left unchanged.
				if (G.g_stageTask != null)
				{
					fieldToScreen.targetNode = G.g_stageTask.GetMyTeamLane(LANRIVEX.Units.eLANETYPE.CENTER).gameObject;
				}
			}break;
		case "node2":itemCollector = obj.obj; break;
		case "scrollview0": itemScrollView = obj.obj.GetComponent<UIScrollView>(); break;
		case "scrollview1": break;
		case "tween0":anim.Add(eANIMATION.OPEN,			obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "tween1":anim.Add(eANIMATION.CLOSE,		obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "tween2":anim.Add(eANIMATION.POP_COLLECTOR,obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "tween3":anim.Add(eANIMATION.COLLECTING,	obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "tween4":anim.Add(eANIMATION.MOVETOPLAYER,	obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "button0":
			{
				okButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(okButton.onClick, onOk);
			}break;
		case "grid":
			{
				itemGrid = obj.obj.GetComponent<UIGrid>();
				// Children already under the grid and the light root are removed at setup, and
				// MakeItemBox clears them again before building.
				itemGrid.gameObject.DestroyAllChildren();
			}break;
		case "node1":
			{
				lightRoot = obj.obj;
				lightRoot.gameObject.DestroyAllChildren();
			}break;
		}
	}

	public override void Open(LANRIVEX.Controller.UIArenaBattleResultData uiResult)
	{
		MakeItemBox(uiResult.ResultData);

		okButton.gameObject.SetActive(false);

		StartCoroutine(StartProgress(uiResult));
	}

	void onOk()
	{
		G.audioManager.PlaySE(1000,eSOUNDPRIORITY.SYSTEM_SE);
		IsOk = true;
	}

	void MakeItemBox(LANRIVEX.Task.ArenaResultData resultData)
	{
		GameObject ItemBox = UnityEngine.Resources.Load("UI/Battle/Component/pre_Grp_rewardItemIcon") as GameObject;
		GameObject LightItem = UnityEngine.Resources.Load("UI/Battle/Component/pre_Grp_get_Effects") as GameObject;

		// Both roots and boxList are cleared first, so each call rebuilds the whole set. With only
		// Win and KillMVP present, boxList holds two boxes in that order.
		lightRoot.DestroyAllChildren();
		itemGrid.gameObject.DestroyAllChildren();

		boxList.Clear();

		if(resultData.Entry != null)
		{
			var itemBox = MakeItemBox(ItemBox, LightItem);
			itemBox.SetupArenaEntryReward(resultData.Entry);
			boxList.Add(itemBox);
		}

		if(resultData.Win != null)
		{
			var itemBox = MakeItemBox(ItemBox, LightItem);
			itemBox.SetupArenaWinReward(resultData.Win);
			boxList.Add(itemBox);
		}

		if(resultData.DamageMVP != null)
		{
			var itemBox = MakeItemBox(ItemBox, LightItem);
			itemBox.SetupArenaMVPReward(resultData.DamageMVP);
			boxList.Add(itemBox);
		}

		if(resultData.KillMVP != null)
		{
			var itemBox = MakeItemBox(ItemBox, LightItem);
			itemBox.SetupArenaMVPReward(resultData.KillMVP);
			boxList.Add(itemBox);
		}

		if(resultData.RecoveryMVP != null)
		{
			var itemBox = MakeItemBox(ItemBox, LightItem);
			itemBox.SetupArenaMVPReward(resultData.RecoveryMVP);
			boxList.Add(itemBox);
		}

		if(resultData.GuardMVP != null)
		{
			var itemBox = MakeItemBox(ItemBox, LightItem);
			itemBox.SetupArenaMVPReward(resultData.GuardMVP);
			boxList.Add(itemBox);
		}
	}

	BattleResultRewardItemComponent MakeItemBox(GameObject boxPrefab, GameObject lightPrefab)
	{
		var boxObject = GameObject.Instantiate(boxPrefab) as GameObject;
		boxObject.transform.SetParentAndReset(itemGrid.transform);

		var boxComponent = boxObject.AddComponent<BattleResultRewardItemComponent>();
		boxComponent.AttachItemLight(lightPrefab, lightRoot);

		return boxComponent;
	}

	IEnumerator StartProgress(LANRIVEX.Controller.UIArenaBattleResultData resultData)
	{
		// uiGridコンポーネントが値を取得後に等間隔に隙間あけて配置してくれるのを待つ
		yield return new WaitForFixedUpdate();

		// ソート開始したい、のでグリッドを有効化
		itemGrid.enabled  = true;
		
		// スクロールバーを左端起点に設定
		itemScrollView.SetDragAmount(0.0f, 0.0f, true);
		itemScrollView.ResetPosition();
		
		// アイテムのソート開始
		itemGrid.Reposition();


		// Progress begins only after the open tween reports completion, with the grid already
		// repositioned.
		anim[eANIMATION.OPEN].Play(()=>
		{
			StartCoroutine(Progress(resultData));
		});
	
	}

	protected override Art_UIPlayTweens CloseAnimation { get { return anim[eANIMATION.CLOSE]; } }

	IEnumerator Progress(LANRIVEX.Controller.UIArenaBattleResultData resultData)
	{
		OnTapValid();

		yield return StartCoroutine(BoxOpen(resultData));

		yield return StartCoroutine(WaitOK());

		yield return StartCoroutine(CollectItems());
		
		IsDone = true;
	}

	IEnumerator BoxOpen(LANRIVEX.Controller.UIArenaBattleResultData uiResult)
	{
		// Boxes open in list order, each after the previous box's open callback. A skip breaks out
		// early, and the second loop then unlocks long taps and marks every box opened, including
		// boxes never animated.
		foreach(var itemBox in boxList)
		{
			var isOpened = false;
			itemBox.OpenBox(()=>
			{
				G.audioManager.PlaySE(1003,eSOUNDPRIORITY.SYSTEM_SE);
				itemBox.LockLongTap(true);
				isOpened = true;
			});

			yield return StartCoroutine(WaitOneFrameOrSkip(()=>isOpened));

			if(IsSkip)break;
		}

		foreach(var itemBox in boxList)
		{
			itemBox.LockLongTap(false);
			itemBox.SetOpened();
		}
	}

	IEnumerator CollectItems()
	{
		// Each step waits for its tween's callback. Once IsSkip is set, the remaining steps are
		// still started but no longer waited for.
		foreach(var step in new[]{ eANIMATION.POP_COLLECTOR, eANIMATION.COLLECTING, eANIMATION.MOVETOPLAYER })
		{
			var isEnd = false;
			anim[step].Play(()=>isEnd = true);
			yield return StartCoroutine(WaitOneFrameOrSkip(()=>isEnd));
		}
	}

	IEnumerator WaitOK()
	{
		okButton.gameObject.SetActive(true);

		// The button stays visible until OK is pressed or the sequence is skipped.
		yield return StartCoroutine(WaitOneFrameOrSkip(()=>IsOk));

		okButton.gameObject.SetActive(false);
	}

	IEnumerator WaitForSecondOrSkip(float waitTime)
	{
		// Yields before subtracting, so a positive wait spends at least one frame, while zero or
		// less returns at once.
		while(0.0f < waitTime && !IsSkip)
		{
			yield return null;
			waitTime -= Time.deltaTime;
		}
	}

	// 1frame終了待ち or skip
	IEnumerator WaitOneFrameOrSkip(System.Func<bool> isEnd)
	{
		// Polls every frame until isEnd returns true or IsSkip is set, and returns without
		// yielding if either already holds.
		while(!isEnd() && !IsSkip)
		{
			yield return null;
		}
	}
}
