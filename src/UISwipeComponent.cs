/*
 * Scrolls a target transform along one axis by one cell per swipe. Setup stores the target, cell
 * size, slot count and callbacks, and computes an idle offset of half the slot count in cells.
 * Drags move the target relative to that offset, and a drag end or an explicit request starts a
 * coroutine that animates the rest of the cell and then reports next, previous or cancel.
 * AlignSwipeItems maps slots to data indices, and OnSwipeEnd snaps the target back to idle and
 * records whether the given index is the first or last. IsScroll blocks new animations while one
 * runs.
 */
using System;
using UnityEngine;


/// <summary>
/// このコンポーネントを設定した BoxCollider に触れた状態で指を動かすと感知してくれる。
/// 指定されている TargetTransform を縦・横にスクロールします。
/// </summary>
public class UISwipeComponent : MonoBehaviour
{
	// 1回になめらかにスクロールしている時間。
	private const float ScrollTime = 0.3f;

	private Transform targetTransform;

	// この BoxCollider はタッチをラップするためのもので，ドラッグに対して直接的な関係はもっていない。
	private BoxCollider boxCollider;

	public enum eMODE : int
	{
		HORIZONAL	= 0,
		VERTICAL	= 1,
	};

	private eMODE scrollMode;

	// スワイプで移動する幅
	private float scrollSize;

	// 1秒あたりのスワイプ移動距離
	private float scrollSpeedPerSecond;

	// スワイプ対象の総数
	private int componentCount;

	// 現在センターにあるコンポーネントインデックス
	private int centerComponentIndex;

	// スワイプ待機の時の移動座標
	private Vector3 idleScrollPosition;

	// 先頭の要素が表示されているかどうか
	private bool IsActiveFirstItem;
	// 末尾の要素が表示されているかどうか
	private bool IsActiveLastItem;

	// スワイプ完了時のコールバック
	private System.Action OnSwipePrevious {get;set;}
	private System.Action OnSwipeNext {get;set;}
	private System.Action OnSwipeCancel {get;set;}

	// スクロールしているかどうか
	private bool IsScroll{get;set;}

	// ループでスワイプさせるかどうか
	private bool IsLoopScroll = true;


	// スワイプのドラッグ情報
	private Vector2 swipeDistance = Vector2.zero;


	void Start()
	{
		// ボックスコライダーを取得
		this.boxCollider = this.gameObject.GetComponent<BoxCollider>();

		// ボックスコライダーをアタッチ
		if (this.boxCollider == null)
		{
			this.boxCollider = this.gameObject.AddComponent<BoxCollider>();
			// Only a missing collider is replaced, with a fixed size and center.
			this.boxCollider.size = new Vector3(584f, 290f, 1f);
			this.boxCollider.center = new Vector3(0f, 0f, 1f);
		}
	}

	/// <summary>
	/// UIGridを設定して初期化.
	/// </summary>
	public void Setup(UIGrid grid, bool isLoopScroll, int componentCount, System.Action _onSwipePrevious, System.Action _onSwipeNext, System.Action _onSwipeCancel)
	{
		eMODE mode = eMODE.HORIZONAL;
		float size = 0f;
		// Any other arrangement keeps horizontal mode with a size of 0.
		if (grid.arrangement == UIGrid.Arrangement.Horizontal) {
			mode = eMODE.HORIZONAL;
			size = grid.cellWidth;
		} else if (grid.arrangement == UIGrid.Arrangement.Vertical) {
			mode = eMODE.VERTICAL;
			size = grid.cellHeight;
		}
		this.Setup(grid.transform, mode, size, isLoopScroll, componentCount, _onSwipePrevious, _onSwipeNext, _onSwipeCancel);
	}

	/// <summary>
	/// データの初期化
	/// </summary>
	public void Setup(Transform target, eMODE mode, float scrollSize, bool isLoopScroll, int componentCount, System.Action _onSwipePrevious, System.Action _onSwipeNext, System.Action _onSwipeCancel)
	{
		this.targetTransform = target;
		this.IsLoopScroll = isLoopScroll;

		this.scrollMode     = mode;
		this.scrollSize     = scrollSize;
		this.componentCount = componentCount;
		this.OnSwipePrevious   = _onSwipePrevious;
		this.OnSwipeNext    = _onSwipeNext;
		this.OnSwipeCancel    = _onSwipeCancel;

		// For example, a 120-wide cell gives 400 units per second, so a whole cell takes
		// ScrollTime.
		this.scrollSpeedPerSecond = scrollSize / ScrollTime;

		this.idleScrollPosition = Vector3.zero;
		if (this.scrollMode == eMODE.HORIZONAL)
		{
			// Integer division: 5 slots with 120-wide cells give an offset of 240 and center slot
			// 2; 4 slots also give 240 and slot 2.
			this.idleScrollPosition.x = (componentCount / 2) * scrollSize;
		} else 
		{
			this.idleScrollPosition.y = (componentCount / 2) * scrollSize;
		}

		this.centerComponentIndex = componentCount / 2;
	}

	/// <summary>
	/// 明示的に前の要素へスクロール.
	/// </summary>
	public void RequestScrollPrevious()
	{
		if (!this.IsScroll)
		{
			if (this.scrollMode == eMODE.HORIZONAL)
			{
				// A one-unit offset only sets the direction for the animation: positive ends as
				// previous, negative as next.
				this.SetDragPosition( new Vector3(1.0f, 0.0f, 0.0f));
			} 
			else 
			{
				this.SetDragPosition( new Vector3(0.0f, 1.0f, 0.0f));
			}
		}
		
		// If a scroll is already running, both steps are skipped.
		this.OnDragEnd();
	}
	
	/// <summary>
	/// 明示的に次の要素へスクロール.
	/// </summary>
	public void RequestScrollNext()
	{
		if (!this.IsScroll) 
		{
			if (this.scrollMode == eMODE.HORIZONAL) 
			{
				this.SetDragPosition( new Vector3(-1.0f, 0.0f, 0.0f));
			} 
			else 
			{
				this.SetDragPosition( new Vector3(0.0f, -1.0f, 0.0f));
			}
		}

		this.OnDragEnd();
	}
	
	/// <summary>
	/// ドラッグが開始された
	/// </summary>
	private void OnDragStart()
	{
		// These private handlers match the drag message names NGUI's UICamera sends to the object
		// under the touch, which needs the collider.
		this.swipeDistance = Vector2.zero;
	}

	/// <summary>
	/// ドラッグされた
	/// </summary>
	private void OnDrag(Vector2 delta)
	{
		// Deltas sum from drag start and are applied as an absolute offset from idle; during an
		// animation they still sum but the target is left alone.
		this.swipeDistance += delta;

		// 切り替え中でなければスワイプさせる
		if (!this.IsScroll)
		{
			this.SetDragPosition(this.swipeDistance);
		}
	}

	/// <summary>
	/// ドラッグが終了した
	/// </summary>
	private void OnDragEnd()
	{
		// 切り替え中でなければスワイプさせる
		if (!this.IsScroll)
		{
			if (this.IsLoopScroll)
			{
				StartCoroutine(this.PanelLoopScroll());
			}
			else
			{
				StartCoroutine(this.PanelNormalScroll());
			}
		}
	}

	/// <summary>
	/// 指定した位置に移動させる
	/// </summary>
	private void SetDragPosition(Vector2 newPosition)
	{
		var pos = this.targetTransform.localPosition;

		if (this.scrollMode == eMODE.HORIZONAL)
		{
			pos.x = newPosition.x;
		} 
		else 
		{
			pos.y = newPosition.y;
		}

		// idleScrollPosition is zero on the other axis, so that axis keeps its value.
		this.targetTransform.localPosition = pos + this.idleScrollPosition;
	}

	
	/// <summary>
	/// ループでスワイプするスクロールのプログラム
	/// </summary>
	private System.Collections.IEnumerator PanelLoopScroll()
	{
		this.IsScroll = true;
		
		bool isScrollToNext = false;
		Vector3 moveSpeed = Vector3.zero;
		Vector3 targetPosition = Vector3.zero;
		// A negative offset on the scroll axis means next; zero or positive means previous.
		Vector3 relativeScrollPosition = this.targetTransform.localPosition - this.idleScrollPosition;

		if (this.scrollMode == eMODE.HORIZONAL)
		{
			isScrollToNext = (relativeScrollPosition.x < 0.0f);

			if (isScrollToNext)
			{
				moveSpeed.x = -this.scrollSpeedPerSecond;
				targetPosition.x = -this.scrollSize;
			}
			else
			{
				moveSpeed.x = this.scrollSpeedPerSecond;
				targetPosition.x = this.scrollSize;
			}
		}
		else
		{
			isScrollToNext = (relativeScrollPosition.y < 0.0f);
			
			if (isScrollToNext)
			{
				moveSpeed.y = -this.scrollSpeedPerSecond;
				targetPosition.y = -this.scrollSize;
			}
			else
			{
				moveSpeed.y = this.scrollSpeedPerSecond;
				targetPosition.y = this.scrollSize;
			}
		}

		// すでに移動している距離
		float movedDistance = relativeScrollPosition.magnitude;

		// movedDistance starts at the drag already done, e.g. 30 dragged on a 120 cell leaves 90,
		// about 0.225 s at 400 per second.
		while (true)
		{
			var pos = this.targetTransform.localPosition;

			pos += moveSpeed * Time.deltaTime;
			movedDistance += this.scrollSpeedPerSecond * Time.deltaTime;

			// The final frame snaps to targetPosition instead of overshooting it.
			if (this.scrollSize <= movedDistance)
			{
				this.targetTransform.localPosition = targetPosition;
				break;
			}
			
			this.targetTransform.localPosition = pos;

			yield return null;
		}
		
		this.IsScroll = false;

		// Callbacks run after IsScroll is cleared, so they may start the next scroll.
		if (isScrollToNext)
		{
			this.OnSwipeNext();
		}
		else
		{
			this.OnSwipePrevious();
		}

		yield return null;
	}

	/// <summary>
	/// 通常のスワイプスクロールのプログラム
	/// </summary>
	private System.Collections.IEnumerator PanelNormalScroll()
	{
		this.IsScroll = true;
		
		bool isScrollToNext = false;
		Vector3 moveSpeed = Vector3.zero;
		Vector3 targetPosition = Vector3.zero;
		Vector3 relativeScrollPosition = this.targetTransform.localPosition - this.idleScrollPosition;

		if (this.scrollMode == eMODE.HORIZONAL)
		{
			isScrollToNext = (relativeScrollPosition.x < 0.0f);

			if (isScrollToNext)
			{
				moveSpeed.x = -this.scrollSpeedPerSecond;
				targetPosition.x = -this.scrollSize;
			}
			else
			{
				moveSpeed.x = this.scrollSpeedPerSecond;
				targetPosition.x = this.scrollSize;
			}
		}
		else
		{
			isScrollToNext = (relativeScrollPosition.y < 0.0f);
			
			if (isScrollToNext)
			{
				moveSpeed.y = -this.scrollSpeedPerSecond;
				targetPosition.y = -this.scrollSize;
			}
			else
			{
				moveSpeed.y = this.scrollSpeedPerSecond;
				targetPosition.y = this.scrollSize;
			}
		}

		// スクロール処理が端のアイテムのスクロール処理か判定する
		bool isEdgeItemScroll = (isScrollToNext && IsActiveLastItem) || (!isScrollToNext && IsActiveFirstItem);

		// 端のアイテムのスクロール処理の場合の、移動速度と目標位置を再設定する
		if (isEdgeItemScroll)
		{
			// Dragging toward previous with the first item showing, or toward next with the last,
			// reverses the move back to idle and ends with cancel; both flags are false until
			// OnSwipeEnd first runs.
			moveSpeed *= -1.0f;
			targetPosition = this.idleScrollPosition;
		}

		// すでに移動している距離
		float movedDistance = 0f;

		// 端のアイテムのスクロール処理じゃない場合
		if (!isEdgeItemScroll)
		{
			movedDistance = relativeScrollPosition.magnitude;
		}
		// 端のアイテムのスクロール処理の場合
		else
		{
			// Returning from an offset d counts scrollSize minus d as done, so only d is moved: 30
			// dragged on a 120 cell moves back 30.
			movedDistance = this.scrollSize - relativeScrollPosition.magnitude;
		}

		while (true)
		{
			var pos = this.targetTransform.localPosition;

			pos += moveSpeed * Time.deltaTime;
			movedDistance += this.scrollSpeedPerSecond * Time.deltaTime;

			if (this.scrollSize <= movedDistance)
			{
				this.targetTransform.localPosition = targetPosition;
				break;
			}
			
			this.targetTransform.localPosition = pos;

			yield return null;
		}

		this.IsScroll = false;

		// 端のアイテムのスクロール処理じゃない場合
		if (!isEdgeItemScroll)
		{
			// 次または前の要素へ進める
			if (isScrollToNext)
			{
				this.OnSwipeNext();
			}
			else
			{
				this.OnSwipePrevious();
			}
		}
		else
		{
			// 端の要素なのでスワイプをキャンセルする
			this.OnSwipeCancel();
		}

		yield return null;
	}

	/// <summary>
	/// スワイプの更新
	/// </summary>
	public void AlignSwipeItems(int startIndex, int dataCount, System.Action<int, int, bool> onAlign)
	{
		// startIndex is the data index placed in the center slot.
		if (this.IsLoopScroll)
		{
			this.AlignLoopSwipeItems(startIndex, dataCount, onAlign);
		}
		else
		{
			this.AlignNormalSwipeItems(startIndex, dataCount, onAlign);
		}
	}

	/// <summary>
	/// ループでスワイプ表示するデータを合わせる
	/// </summary>
	private void AlignLoopSwipeItems(int centerDataIndex, int dataCount, System.Action<int, int, bool> onAlign)
	{
		// Slot 0 starts centerComponentIndex items before the center, wrapping: center data 0 with
		// 5 items and center slot 2 starts at 3, giving 3, 4, 0, 1, 2.
		int dataIndex = this.LoopIndex(centerDataIndex - this.centerComponentIndex, dataCount);

		for (int i = 0; i < componentCount; i++)
		{
			onAlign(i, dataIndex, true);
			dataIndex = this.LoopIndex(dataIndex + 1, dataCount);
		}
	}

	/// <summary>
	/// 通常のスワイプ表示するデータを合わせる
	/// </summary>
	private void AlignNormalSwipeItems(int centerDataIndex, int dataCount, System.Action<int, int, bool> onAlign)
	{
		for (int i = 0; i < this.componentCount; i++)
		{
			int dataIndex = i + centerDataIndex - this.centerComponentIndex;

			// Slots before the data get index 0 and those past it their own out-of-range index,
			// both flagged false; center data 0 with center slot 2 disables slots 0 and 1.
			if (dataIndex < 0)
			{
				onAlign(i, 0, false);
			}
			else if (dataIndex < dataCount)
			{
				onAlign(i, dataIndex, true);
			}
			else
			{
				onAlign(i, dataIndex, false);
			}
		}
	}

	/// <summary>
	/// インデックスをループさせる
	/// </summary>
	private int LoopIndex(int index, int count)
	{
		// Adds or subtracts count once per call until the index is in range, e.g. -2 with count 5
		// gives 3 and 7 gives 2.
		if (index < 0)
		{
			return this.LoopIndex(count + index, count);
		}
		else if (count <= index)
		{
			return this.LoopIndex(index - count, count);
		}

		return index;
	}

	/// <summary>
    /// スワイプスクロールが終了したイベントで呼んで貰うメソッド。
    /// </summary>
	public void OnSwipeEnd(int nowDataIndex, int dataCount)
	{
		// Only the non-loop animation reads these; with one item both are true.
		this.IsActiveFirstItem = nowDataIndex == 0;
		this.IsActiveLastItem = nowDataIndex == dataCount - 1;

		// Returns the target to idle, which the next drag and animation measure from.
		this.targetTransform.localPosition = this.idleScrollPosition;
	}
}
