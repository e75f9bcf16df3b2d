/*
 * Keeps the list of owned items of one kind, with subclasses giving the item id and the server
 * request. UpdateInventory refills the list from the server, and AddInventory, Replace and Remove
 * change it by id. A change calls OnUpdated and then raises the matching event. A failed request
 * or a missing item leaves the list untouched.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 所持品インベントリの共通部分: 一覧, 追加・置換・削除の通知, サーバーからの更新
/// </summary>
public abstract class InventoryBase<T> where T : class
{
	public enum eResponseType
	{
		Success,
		UseChached,
		Error,
	}

	public List<T> Inventory = new List<T>();

	public event Action<List<T>> OnAdd;
	public event Action<T> OnReplace;
	public event Action<T> OnRemove;

	protected abstract ulong GetId(T item);

	/// <summary>
	/// サーバーへ一覧を要求し、結果を onComplete(一覧, 成否) へ渡す
	/// </summary>
	protected abstract void RequestInventory(Action<List<T>> onComplete, Action onError);

	/// <summary>
	/// サーバーから一覧を取り直す。失敗時は手元の一覧を Error と共に返す。
	/// </summary>
	public void UpdateInventory(Action<List<T>, eResponseType> onComplete)
	{
		RequestInventory(
			items => {
				// The list is kept and refilled, since other objects hold on to it.
				this.Inventory.Clear();
				this.Inventory.AddRange(items);
				OnUpdated();
				if (onComplete != null) onComplete(this.Inventory, eResponseType.Success);
			},
			() => {
				if (onComplete != null) onComplete(this.Inventory, eResponseType.Error);
			});
	}

	public void AddInventory(List<T> items)
	{
		foreach (var item in items)
		{
			// An id already held replaces its entry in place, so adding never duplicates an id.
			// OnAdd still gets the whole input list.
			int index = this.Inventory.FindIndex(tmp => GetId(tmp) == GetId(item));
			if (index >= 0)
			{
				this.Inventory[index] = item;
			}
			else
			{
				this.Inventory.Add(item);
			}
		}
		OnUpdated();
		if (OnAdd != null) OnAdd(items);
	}

	public void Replace(T item)
	{
		int index = this.Inventory.FindIndex(tmp => GetId(tmp) == GetId(item));
		// An unknown id is skipped with no OnUpdated call and no event.
		if (index < 0)
		{
			return;
		}
		this.Inventory[index] = item;
		OnUpdated();
		if (OnReplace != null) OnReplace(item);
	}

	public void Replace(List<T> items)
	{
		items.ForEach(Replace);
	}

	public void Remove(T item)
	{
		if (item == null || !this.Inventory.Remove(item))
		{
			return;
		}
		OnUpdated();
		if (OnRemove != null) OnRemove(item);
	}

	public void Remove(ulong id)
	{
		// Find gives null when no id matches, and Remove(T) then returns early.
		Remove(this.Inventory.Find(item => GetId(item) == id));
	}

	/// <summary>
	/// 一覧が変わった後の処理
	/// </summary>
	protected virtual void OnUpdated()
	{
	}
}
