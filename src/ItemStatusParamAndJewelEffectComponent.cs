/*
 * Drives every ItemStatusParamViewComponent under this object with one ItemInfo. SetData stores
 * the item and pushes it to each view, and Start collects the views and reapplies any item set
 * before it ran.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Linq;

/// <summary>
/// 装備ステータスコンポーネント
/// ・ItemStatusの中身を数える処理があるため、パフォーマンスは意識するように
/// </summary>
public class ItemStatusParamAndJewelEffectComponent : MonoBehaviour
{
	#region SerializeField

	ItemInfo currentItem;

	List<ItemStatusParamViewComponent> paramViews = new List<ItemStatusParamViewComponent>();

	#endregion

	private void Start()
	{
		paramViews = GetComponentsInChildren<ItemStatusParamViewComponent>().ToList();

		// SetData called before Start runs over the empty initial list and draws nothing, so the
		// stored item is applied again once the views are found.
		if (currentItem != null)
		{
			SetData(currentItem);
		}
	}

	/// <summary>
	/// ステータス表示するならコレ。
	/// </summary>
	/// <param name="itemInfo">ItemInfo.</param>
	public void SetData(ItemInfo itemInfo)
	{
		currentItem = itemInfo;

		paramViews.ForEach(item =>
		{
			item.SetData(itemInfo);
		});
	}
}
