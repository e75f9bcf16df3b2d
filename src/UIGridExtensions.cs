using System;
using UniRx;

/// UTの機能との手動バインド
public static class UIGridExtensions
{
	/// <summary>
	/// 指定した配列しかGridに含めない設定を行なう
	/// </summary>
	/// <param name='grid'>
	/// 対象のUIGrid
	/// </param>
	/// <param name='transformList'>
	/// Gridに含めたいTransformの配列
	/// </param>
	public static void RemoveChildren(this UIGrid grid, System.Collections.Generic.IEnumerable<UnityEngine.Transform> transformList)
	{
		// GetChildList is a new list each call and Reposition reads the children again, so the given
		// transforms that are the grid's children are detached from it before repositioning.
		var children = grid.GetChildList();
		foreach (var t in transformList)
		{
			if (children.Remove(t)) t.parent = null;
		}

		grid.Reposition();
	}


	/// <summary>
	/// ボタンの<see cref="EventDelegate"/>にコールバックを登録する
	/// </summary>
	/// <param name='button'>
	/// 対象のボタン
	/// </param>
	/// <returns>
	/// Onボタンが押された時に実行されるオブザーバブル
	/// </returns>
	public static IObservable<Unit> ClickAsObservable(this UIButton button)
	{
		// FromEvent wraps each subscriber's action as an EventDelegate.Callback, adds it on
		// subscribe and removes it on dispose, so disposing the subscription detaches it from
		// onClick.
		return Observable.FromEvent<EventDelegate.Callback>(h => new EventDelegate.Callback(h), h => EventDelegate.Add(button.onClick, h), h => EventDelegate.Remove(button.onClick, h));
	}


	/// <summary>
	/// トグルの<see cref="EventDelegate"/>にコールバックを登録する
	/// </summary>
	/// <param name='toggle'>
	/// 対象のトグル
	/// </param>
	/// <returns>
	/// OnChangeStateが押された時に実行されるオブザーバブル
	/// </returns>
	public static IObservable<Unit> ChangeAsObservable(this UIToggle toggle)
	{
		// Fires on every state change, both on and off.
		return Observable.FromEvent<EventDelegate.Callback>(h => new EventDelegate.Callback(h), h => EventDelegate.Add(toggle.onChange, h), h => EventDelegate.Remove(toggle.onChange, h));
	}


	/// <summary>
	/// 有効になった時のトグルの<see cref="EventDelegate"/>にコールバックを登録する
	/// </summary>
	/// <param name='toggle'>
	/// 対象のトグル
	/// </param>
	/// <returns>
	/// 有効になった時のトグルの<see cref="EventDelegate"/>にコールバックを登録する
	/// </returns>
	public static IObservable<Unit> ActiveAsObservable(this UIToggle toggle)
	{
		// Reads toggle.value when the event arrives, keeping only changes that left the toggle on.
		return toggle.ChangeAsObservable().Where(x => toggle.value);
	}
	
	
	/// <summary>
	/// 一フレーム後にしか実行できないレポジションのレポジション
	/// </summary>
	/// <param name='grid'>
	/// 対象のUIGrid
	/// </param>
	
	public static void DelayReposition(this UIGrid grid)
	{
		grid.DelayReposition(1);
	}

	
	/// <summary>
	/// 一フレーム後にしか実行できないレポジションのレポジション
	/// </summary>
	/// <param name='grid'>
	/// 対象のUIGrid
	/// </param>
	/// <param name='frame'>
	/// 実行するまでのフレーム数
	/// </param>
	public static void DelayReposition(this UIGrid grid, int frame)
	{
		// FirstOrDefault makes it fire once; AddTo cancels the pending callback if the grid's
		// GameObject is destroyed first.
		Observable.TimerFrame(frame)
			.FirstOrDefault()
			.Subscribe(_ =>
			{
				// Enables the grid before Reposition in case it was disabled to hold off layout.
				grid.enabled = true;
				grid.Reposition();
        	}).AddTo(grid.gameObject);
	}
	
	/// <summary>
	/// 一フレーム後にしか実行できないドラッグ量0のリセットリポジションを実行する
	/// </summary>
	public static void DelayResetPosition(this UIScrollView scroll)
	{
		scroll.DelayResetPosition(1);
	}
	
	/// <summary>
	/// frame後に実行できるドラッグ量0のリセットリポジションを実行する
	/// </summary>
	/// <param name='frame'>
	/// 実行するまでのフレーム数
	/// </param>
	public static void DelayResetPosition(this UIScrollView scroll, int frame)
	{
		Observable.TimerFrame(frame)
			.FirstOrDefault()
			.Subscribe(_ =>
			{
				// Resets the drag amount to zero before ResetPosition so the view returns to its
				// start.
				scroll.SetDragAmount (0, 0, true);
				scroll.ResetPosition();
			}).AddTo(scroll.gameObject);
	}
}
