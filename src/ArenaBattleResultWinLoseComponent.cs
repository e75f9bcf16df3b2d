/*
 * Shows the arena win or lose summary. Open sets the title and the single active result node,
 * fills both obelisk HP gauges and the kill counts, then plays the open tween, whose callback
 * starts Progress. Progress waits three seconds of frame time, or until IsSkip is set, and then
 * sets IsDone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaBattleResultWinLoseComponent : ArenaBattleResultProgressComponent
{
	/// <summary>
	/// Binds the HP labels and fill sprites found under text0, text1, icon0 and icon1 of one
	/// Art_GameObjectList.
	/// </summary>
	class HpGauge
	{
		private UILabel friendHpLabel;
		private UILabel enemyHpLabel;
		private UISprite friendHpGauge;
		private UISprite enemyHpGauge;
		
		public HpGauge(Art_GameObjectList objlist)
		{
			this.friendHpLabel = objlist.FindByName("text0").GetComponent<UILabel>();
			this.enemyHpLabel = objlist.FindByName("text1").GetComponent<UILabel>();
			
			this.friendHpGauge = objlist.FindByName("icon0").GetComponent<UISprite>();
			this.enemyHpGauge = objlist.FindByName("icon1").GetComponent<UISprite>();
		}
		
		public void Set(float friendHp, float enemyHp)
		{
			// Ratios are treated as 0 to 1. The percent is truncated, not rounded, so 0.456 shows
			// "45%" while the fill amount stays 0.456.
			int wolkPercent  = (int)(friendHp * 100);
			this.friendHpLabel.text = wolkPercent + "%";
			this.friendHpGauge.fillAmount = friendHp;
			
			wolkPercent  = (int)(enemyHp * 100);
			this.enemyHpLabel.text = wolkPercent + "%";
			this.enemyHpGauge.fillAmount = enemyHp;
		}
	}

	enum eAnimationType : byte
	{
		OPEN,
		CLOSE,
	}
	
	Dictionary<eAnimationType,Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
	UILabel killCountFriend;
	UILabel killCountEnemy;
	UILabel titleLabel;
	GameObject winNode;
	GameObject loseNode;
	GameObject perfectNode;
	HpGauge hpGauge;

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		switch(obj.name){
		// The HP gauge is built from its own object list as soon as list0 arrives.
		case "list0":hpGauge = new HpGauge(obj.obj.GetComponent<Art_GameObjectList>());break;
		case "text0":killCountFriend = obj.obj.GetComponent<UILabel>();break;
		case "text1":killCountEnemy = obj.obj.GetComponent<UILabel>();break;
		case "text2":titleLabel = obj.obj.GetComponent<UILabel>();break;
			
		case "tween0":Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "tween1":Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "node0":winNode = obj.obj;break;
		case "node1":loseNode = obj.obj;break;
		case "node2":perfectNode = obj.obj;break;
		}
	}
	
	public override void Open(LANRIVEX.Controller.UIArenaBattleResultData resultData)
	{
		// hpGauge, the labels, the nodes and the open tween must all have been delivered by setup
		// before Open runs.
		SetTitle(resultData.ResultData.Info.IsWin,resultData.ResultData.Info.IsPerfectWin);
		SetResultNode(resultData.ResultData.Info.IsWin,resultData.ResultData.Info.IsPerfectWin);

		hpGauge.Set(resultData.ResultData.Info.FriendObeliskHpRatio, resultData.ResultData.Info.EnemyObeliskHpRatio);
		killCountFriend.text = resultData.ResultData.friend.kill.ToString();
		killCountEnemy.text = resultData.ResultData.enemy.kill.ToString();

		Tweens[eAnimationType.OPEN].Play(()=>
		{
			StartCoroutine(Progress());
		});
	}

	protected override Art_UIPlayTweens CloseAnimation { get { return Tweens[eAnimationType.CLOSE]; } }

	void SetTitle(bool isWin,bool isPerfect)
	{
		if(isPerfect) titleLabel.text = LANRIVEX.Tables.String.ConvertString(331693u);
		else if (isWin) titleLabel.text = LANRIVEX.Tables.String.ConvertString(331694u);
		else titleLabel.text = LANRIVEX.Tables.String.ConvertString(331695u);
	}
	
	void SetResultNode(bool isWin,bool isPerfect)
	{
		// Perfect is tested before win, so exactly one node is active and it matches the title.
		if(isPerfect){
			perfectNode.SetActive(true);
			winNode.SetActive(false);
			loseNode.SetActive(false);
		}
		else if (isWin)
		{
			perfectNode.SetActive(false);
			winNode.SetActive(true);
			loseNode.SetActive(false);
		}
		else
		{
			perfectNode.SetActive(false);
			winNode.SetActive(false);
			loseNode.SetActive(true);
		}
	}

	IEnumerator Progress()
	{
		OnTapValid();

		// The pause counts down Time.deltaTime, so it follows scaled time and ends early when
		// IsSkip is set.
		var time = 3.0f;
		while(0.0f < time && !IsSkip)
		{
			time -= Time.deltaTime;
			yield return null;
		}

		IsDone = true;
	}
}
