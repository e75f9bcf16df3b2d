/*
 * Animates the arena rate change after a battle. Open fills the title, the win, lose or perfect
 * node, the rank icon and the rate labels, then plays the open tween, whose callback starts
 * Progress. Progress counts the shown rate from before to after through RateUpdate. When the rank
 * changes, it splits the count at the rank boundary and swaps the icon and threshold there. It
 * then waits through a skippable pause and sets IsDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaBattleResultRateComponent : ArenaBattleResultProgressComponent
{
	enum eAnimationType : byte
	{
		OPEN,
		CLOSE,
		RANKUP,
		RANKDOWN,
	}
	
	/// <summary>
	/// Dictionary.Add throws if a tween name arrives twice, and an indexer lookup throws for any
	/// animation whose object was never delivered.
	/// </summary>
	Dictionary<eAnimationType,Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
	UILabel nowRate;
	UILabel nextRate;
	UILabel titleLabel;
	UISprite rateIcon;
	GameObject winNode;
	GameObject loseNode;
	GameObject perfectNode;

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		switch(obj.name){
		case "icon0":rateIcon = obj.obj.GetComponent<UISprite>();break;
		case "text2":nowRate = obj.obj.GetComponent<UILabel>();break;
		case "text1":nextRate = obj.obj.GetComponent<UILabel>();break;
		case "text3":titleLabel = obj.obj.GetComponent<UILabel>();break;

		case "tween0":Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "tween1":Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "tween2":Tweens.Add(eAnimationType.RANKUP, obj.obj.GetComponent<Art_UIPlayTweens>());break;
		case "tween3":Tweens.Add(eAnimationType.RANKDOWN, obj.obj.GetComponent<Art_UIPlayTweens>());break;

		case "node0":winNode = obj.obj;break;
		case "node1":loseNode = obj.obj;break;
		case "node2":perfectNode = obj.obj;break;
		}
	}

	public override void Open(LANRIVEX.Controller.UIArenaBattleResultData resultData)
	{
		SetTitle(resultData.ResultData.Info.IsWin,resultData.ResultData.Info.IsPerfectWin);
		SetResultNode(resultData.ResultData.Info.IsWin,resultData.ResultData.Info.IsPerfectWin);

		// ランク表示のスプライトを経過時ランクのものにセットする
		rateIcon.spriteName = string.Format("ico_arena_rank_{0}", resultData.ResultData.Result.ArenaRankBefore);

		var rankData = LANRIVEX.Tables.ArenaRankData.Get((byte)resultData.ResultData.Result.ArenaRankBefore);
		// When next_rank_id is 0, the current rank's own row is used, so the threshold label shows
		// that rank's minimum.
		var nextRankData = LANRIVEX.Tables.ArenaRankData.Get(rankData.next_rank_id!=0?rankData.next_rank_id:(byte)resultData.ResultData.Result.ArenaRankBefore);

		// ランクUI表示
		SetRate(resultData.ResultData.Result.ArenaRateBefore,nextRankData.rate_min);

		// Progress starts only from the open tween's completion callback, so the rate count begins
		// after the panel has opened.
		Tweens[eAnimationType.OPEN].Play(()=>
		{
			base.StartCoroutine(Progress(resultData,rankData,nextRankData));
		});
	}
	
	protected override Art_UIPlayTweens CloseAnimation { get { return Tweens[eAnimationType.CLOSE]; } }

	void SetTitle(bool isWin,bool isPerfect)
	{
		// Perfect is checked first so a perfect win gets its own text even if IsWin is also set.
		if(isPerfect) titleLabel.text = LANRIVEX.Tables.String.ConvertString(331693u);
		else if (isWin) titleLabel.text = LANRIVEX.Tables.String.ConvertString(331694u);
		else titleLabel.text = LANRIVEX.Tables.String.ConvertString(331695u);
	}

	void SetResultNode(bool isWin,bool isPerfect)
	{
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
	
	void SetRate(int now, uint next)
	{
		nowRate.text = now.ToString("#,0");
		nextRate.text = next.ToString("#,0");
	}

	void UpdateRateDisplay(int rate)
	{
		nowRate.text = rate.ToString("#,0");
	}

	IEnumerator RateUpdate(int before, int after, float time)
	{
		// iTween calls UpdateRateDisplay by name with each interpolated value, so renaming that
		// method stops the label from counting.
		iTween.ValueTo(gameObject, iTween.Hash("from", before, "to", after, "time", time, "onUpdate", "UpdateRateDisplay"));
		
		yield return new WaitForSeconds(time);
		
		// The exact target is written after stopping, so the label ends on after whatever the last
		// interpolated step was.
		iTween.Stop(gameObject);
		
		nowRate.text = after.ToString("#,0");
	}

	IEnumerator Progress(LANRIVEX.Controller.UIArenaBattleResultData resultData, LANRIVEX.Tables.ArenaRankData now, LANRIVEX.Tables.ArenaRankData after)
	{
		OnTapValid();

		// A smaller rank number counts as higher here: before greater than after takes the
		// promotion path.
		if(resultData.ResultData.Result.ArenaRankBefore!=resultData.ResultData.Result.ArenaRankAfter){
			if (resultData.ResultData.Result.ArenaRankBefore > resultData.ResultData.Result.ArenaRankAfter)
			{
				// 昇格

				// 次ランクの情報取得
				var next = LANRIVEX.Tables.ArenaRankData.Get(after.next_rank_id);

				// 切り替えランクの境目と現在の差分値
				var diff = (int)(resultData.ResultData.Result.ArenaRateAfter - after.rate_min);

				// ランクの境目まで数値を変化させる
				yield return StartCoroutine(RateUpdate(resultData.ResultData.Result.ArenaRateBefore, resultData.ResultData.Result.ArenaRateAfter - diff, 0.5f));


				// 次ランクの表示に切り替え
				var end = false;
				// The count above stops at the new rank's minimum, since after rate minus diff is
				// rate_min. For example, before 1200, after 1350 and minimum 1300 give diff 50, so
				// it counts 1200 to 1300, then 1300 to 1350 once this callback sets end.
				Tweens[eAnimationType.RANKUP].Play(()=>{
					// 次ランクのアイコンに切り替え
					rateIcon.spriteName = string.Format("ico_arena_rank_{0}", resultData.ResultData.Result.ArenaRankAfter);
					nextRate.text = next.rate_min.ToString("#,0");
					end=true;
				});

				// アニメーション終了を待つ
				while(!end) yield return null;

				// 境目の数値から変動後の数値まで変化させる
				yield return StartCoroutine(RateUpdate(resultData.ResultData.Result.ArenaRateAfter - diff, resultData.ResultData.Result.ArenaRateAfter, 0.5f));
			}else{
				// 降格

				// 切り替えランクの境目と現在の差分値
				var diff = (int)(resultData.ResultData.Result.ArenaRateAfter - now.rate_min);

				// Here the first count stops at the old rank's minimum. For example, before 1250,
				// after 1150 and minimum 1200 give diff -50, so it counts 1250 to 1200 and then
				// 1200 to 1150.
				yield return StartCoroutine(RateUpdate(resultData.ResultData.Result.ArenaRateBefore, resultData.ResultData.Result.ArenaRateAfter - diff, 0.5f));

				// ランクダウンアニメ
				Tweens[eAnimationType.RANKDOWN].Play();
				// 切り替え後ランクの画像に切り替え
				rateIcon.spriteName = string.Format("ico_arena_rank_{0}", resultData.ResultData.Result.ArenaRankAfter);
				// The rank-down tween is not awaited, so these label changes and the second count
				// run while it plays.
				nextRate.text = now.rate_min.ToString("#,0");// 切り替え先のレート
				
				// 境目の数値から変動後の数値まで変化させる
				yield return StartCoroutine(RateUpdate(resultData.ResultData.Result.ArenaRateAfter - diff, resultData.ResultData.Result.ArenaRateAfter, 0.5f));
			}
		}else{
			// ランク変動なし

			// レートを上限値で制限
			var beforeMinRate = Math.Min(resultData.ResultData.Result.ArenaRateBefore,(int)Constants.ARENA_RATE_UPPER_LIMIT);
			// Clamping both ends to ARENA_RATE_UPPER_LIMIT makes any rate above the limit display
			// as the limit, and a change lying wholly above it shows no movement.
			var afterMinRate = Math.Min(resultData.ResultData.Result.ArenaRateAfter,(int)Constants.ARENA_RATE_UPPER_LIMIT);
			
			// 変動前から変動後のレートまで数値を変化させる
			yield return StartCoroutine(RateUpdate(beforeMinRate, afterMinRate, 0.5f));
		}

		// 演出後の余韻
		var time = 2.0f;
		while (0.0f < time && !IsSkip)
		{
			time -= Time.deltaTime;
			yield return null;
		}

		IsDone = true;
	}
}
