/*
 * Keeps the player's jewels on top of InventoryBase, fetching them through ApiGetInventoryJewels
 * and turning server jewels into JewelInfo when they are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 所持ジュエルのインベントリ
/// </summary>
public class JewelInventory : InventoryBase<JewelInfo>
{
	private JewelUtil m_util;

	/// <summary>
	/// Set up on first use, once the data it reads has been loaded.
	/// </summary>
	public JewelUtil Util
	{
		get
		{
			// JewelUtil is built and initialized on first access only, and the same instance is
			// reused afterwards.
			if (m_util == null)
			{
				m_util = new JewelUtil();
				m_util.Initialize();
			}
			return m_util;
		}
	}

	protected override ulong GetId(JewelInfo item)
	{
		return item.Id;
	}

	protected override void RequestInventory(Action<List<JewelInfo>> onComplete, Action onError)
	{
		new ApiGetInventoryJewels().Request(onComplete, onError);
	}

	public void AddInventory(List<LANRIVEX.Api.Jewel> jewels)
	{
		AddInventory(jewels.Select(jewel => new JewelInfo(jewel)).ToList());
	}

	public void ConsumeInventory(List<LANRIVEX.Api.Jewel> jewels)
	{
		jewels.ForEach(jewel => Remove(jewel.Id));
	}

	/// <summary>
	/// 装着していないジュエルの数が上限に達しているか
	/// </summary>
	public bool IsItemOverflow()
	{
		return !IsEnoughFreeSpace(1);
	}

	public bool IsEnoughFreeSpace(int count)
	{
		// Only unequipped jewels count toward the cap: with 95 free jewels and a cap of 100,
		// adding 5 fits and adding 6 does not.
		return this.Inventory.Count(jewel => !jewel.IsEquip) + count <= Constants.JEWEL_MAXIMUM;
	}
}
