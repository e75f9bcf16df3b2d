/*
 * Generic list view that clones one prefab per data item into a UIGrid inside a UIScrollView.
 * Initialize must run first to store the grid, scroll view and prefab. UpdateObjectList removes
 * the old children at once and, one Update frame later, clones each item, lets OnClonedPrefab
 * configure it, resets the scroll position and grid layout, and raises OnComplete.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using UniRx;
using UniLinq;

using Object = UnityEngine.Object;

/// <summary>
/// どんなデータも載せられるシンプルなPopupListVIew。
/// </summary>
public class StandardSinglePrefabScrollListView<T> : GameObjectListComponentBase
{
	/// <summary>
	/// 生成するプレハブ
	/// </summary>
	GameObject clonePrefab;

	/// <summary>
	/// UIGridコンポーネント
	/// </summary>
	protected UIGrid uiGrid;

	/// <summary>
	/// UIScrollViewコンポーネント
	/// </summary>
	protected UIScrollView uiScrollView;

	#region event

	/// <summary>
	/// クローンを作成して初期処理に入る時。
	/// </summary>
	public System.Action<T, GameObject> OnClonedPrefabDelegate;

	/// <summary>
	/// 一連の処理が終わった時。
	/// </summary>
	public System.Action OnComplete;

	#endregion

	/// <summary>
	/// 初期化します。表示データが変わるたびに１回呼んでね。
	/// </summary>
	/// <param name="grid">複製したプレハブを格納するUIGrid.</param>
	/// <param name="scrollview">格納するときに一定数を越えていたらスクロールで見れるようにするやつ</param>
	/// <param name="prefab">複製元。</param>
	public virtual void Initialize(UIGrid grid, UIScrollView scrollview, GameObject prefab)
	{
		this.uiGrid = grid;
		this.uiScrollView = scrollview;
		// With disableDragIfFits set, the view cannot be dragged while all items fit inside it.
		this.uiScrollView.disableDragIfFits = true;
		this.clonePrefab = prefab;
	}

	/// <summary>
	/// リストを更新します。
	/// </summary>
	/// <param name="t"></param>
	public virtual void UpdateObjectList(List<T> t)
	{
		// NGUIのResetPositionを呼ぶには、次のフレームに処理を行う必要がある
		// ・この処理で全部やってしまうと、ResetPositionの処理が回らない。
		GameObjectExtensions.DestroyAllChildren(uiGrid.gameObject);
	
		// TimerFrame(1) emits once after one Update frame, and AddTo(this) disposes the
		// subscription if this component is destroyed first, so the fill never runs on a destroyed
		// view.
		Observable.FirstOrDefault(Observable.TimerFrame(1, FrameCountType.Update))
			.Subscribe(_ =>
				{ 
					// The list is read when the frame passes, not when UpdateObjectList is called,
					// so changes made to it in between show up.
					t.ForEach(data => {
						var clone = NGUITools.AddChild(this.uiGrid.gameObject, clonePrefab);

						OnClonedPrefab(data, clone);
					});
	
					// Runs after all clones exist, and DelayReposition puts off the grid layout,
					// so both see the full item set.
					this.uiScrollView.ResetPosition();
					this.uiGrid.DelayReposition();

					if (OnComplete != null) { OnComplete(); }
				}
			)
			.AddTo(this);
	}

	/// <summary>
	/// クローンを作成して初期処理に入る時。
	/// </summary>
	public virtual void OnClonedPrefab(T data, GameObject clone)
	{
		// Subclasses can override this; without an override, setup is left to
		// OnClonedPrefabDelegate, and with no delegate the clone stays as the prefab made it.
		if (OnClonedPrefabDelegate != null)
		{
			OnClonedPrefabDelegate(data, clone);
		}
	}

	/// <summary>
	/// 子供（Grid内のデータ）を削除します。
	/// </summary>
	public void CleanupChild()
	{
		GameObjectExtensions.DestroyAllChildren(this.uiGrid.gameObject);
	}
}
