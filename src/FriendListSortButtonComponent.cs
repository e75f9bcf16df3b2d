/*
 * Orders friend banners in a UIGrid by the popup selection. Initialize fills two maps: sort type
 * to localized label, and label to a sort id from 12 to 16. It also places the five labels in the
 * popup. A popup change or SortCurrent turns the shown label back into its id, switches the order
 * sprite and gives FriendListCustomSort to the grid. The grid then orders rows by that id, with
 * total power as the tie-breaker. Initialize must run before any sort, because both maps are empty
 * until then.
 */
using System.Collections.Generic;
using UniRx;
using UniLinq;
using UnityEngine;
/// <summary>
/// フレンドバナーの描画順を一括で変更する
/// </summary>
public class FriendListSortButtonComponent : MonoBehaviour
{
	/// <summary>
	/// 並び替え方法の種類
	/// </summary>
	public enum eFriendSortOrderType
	{
		TotalPoweByDescending , //戦力が高い順
		LevelByDescending,//レベルが高い順
		ArenaRank,		//アリーナランク
		LoginAtNew,		//最終ログイン順が新しい順
		LoginAtByOld	//最終ログイン順が古い順
	}

	private UISprite sortOrderNameSprite;
	private UIPopupList currentSortOrderPopupList;

	/// <summary>
	/// Keyed by display text, so two sort types whose localized texts match would share one entry,
	/// and the later id would replace the earlier one.
	/// </summary>
	private Dictionary<string, byte> SortOrderNames = new Dictionary<string, byte>() ;
	private Dictionary<eFriendSortOrderType, string> SortTypeNames = new Dictionary<eFriendSortOrderType, string>();

	/// <summary>
	/// 99 lies outside 12 to 16, so the first SortList call always counts as a change and turns on
	/// custom sorting.
	/// </summary>
	private byte currentSortOrder = 99; //不正な値

	private UIGrid uigrid;

	public void Initialize(UISprite sortOrderSprite, UIPopupList popuplsit , UIGrid grid )
	{

		this.currentSortOrderPopupList = popuplsit;
		this.sortOrderNameSprite = sortOrderSprite;
		this.uigrid = grid;

		EventDelegate.Add(currentSortOrderPopupList.onChange, PopupListOnChange);

		//識別用名称を登録
		SortTypeNames[eFriendSortOrderType.TotalPoweByDescending] = G.stringsParamHolder.Param<string>(66250u, 1); //戦力が高い順
		SortTypeNames[eFriendSortOrderType.LevelByDescending] = G.stringsParamHolder.Param<string>(66251u, 1);	//レベルが高い順
		SortTypeNames[eFriendSortOrderType.ArenaRank] = G.stringsParamHolder.Param<string>(66252u, 1);	//アリーナランク
		SortTypeNames[eFriendSortOrderType.LoginAtNew] = G.stringsParamHolder.Param<string>(66253u, 1);	//最終ログイン順			
		SortTypeNames[eFriendSortOrderType.LoginAtByOld] = G.stringsParamHolder.Param<string>(66254u, 1);	//最終ログイン順(降順)
		
		//名称とIDを紐付け
		SortOrderNames[SortTypeNames[eFriendSortOrderType.TotalPoweByDescending]] = 13;
		// The ids also name the order sprite; for example, id 13 for highest total power selects
		// txt_sort_13.
		SortOrderNames[SortTypeNames[eFriendSortOrderType.LevelByDescending]] = 12;
		SortOrderNames[SortTypeNames[eFriendSortOrderType.ArenaRank]] = 14;
		SortOrderNames[SortTypeNames[eFriendSortOrderType.LoginAtNew]] = 15;
		SortOrderNames[SortTypeNames[eFriendSortOrderType.LoginAtByOld]] = 16;

		//ポップアップリストの項目を変更する。
		currentSortOrderPopupList.items = new List<string>()
		{	
		  SortTypeNames[eFriendSortOrderType.TotalPoweByDescending],
		  SortTypeNames[eFriendSortOrderType.LevelByDescending],
		  SortTypeNames[eFriendSortOrderType.ArenaRank],
		  SortTypeNames[eFriendSortOrderType.LoginAtNew],
		  SortTypeNames[eFriendSortOrderType.LoginAtByOld]
		};
	}

	/// <summary>
	/// Invisible characters are stripped from the popup value before the lookup. A value that is
	/// not one of the five labels throws KeyNotFoundException.
	/// </summary>
	public void SortCurrent()
	{
		//規定値でソートを開始する
		byte id = this.SortOrderNames[this.currentSortOrderPopupList.value.DeleteInvisibleCharacter()];
		SortList(id);
	}


	/// <summary>
	/// ポプリアップメニューの値が変更された場合の処理
	/// </summary>
	public void PopupListOnChange()
	{
		// Reads UIPopupList.current, the popup that raised the change, rather than the stored
		// popup.
		string selectText = UIPopupList.current.value.DeleteInvisibleCharacter();
		byte id = SortOrderNames[selectText];

		TriLogger.Log("New value is " + selectText + ", " + id);

		//ポップアップリストを開いている場合はサウンドを再生
		if ( UIPopupList.isOpen )
		{
		// The sound plays only while the popup is open, so a change made without opening it still
		// sorts, but silently.
		SoundTriggerComponent.PlaySound(
		SoundTriggerComponent.eSoundType.SE_PUSH,
		eSOUNDPRIORITY.SYSTEM_SE
		);
	}

	SortList(id);
	}


	/// <summary>
	/// The change test is made before currentSortOrder is overwritten. The sprite and comparer are
	/// set on every call, but the grid is re-enabled only when the id differs, so choosing the same
	/// order again does not re-sort.
	/// </summary>
	private void SortList( byte id )
	{
		//オーダーIDに変更があったかをチェックする
		var isChangeValue = !(this.currentSortOrder == id);

		//オーダーIDを保持しておく。
		this.currentSortOrder = id;

		//ソートオーダーを更新
		this.sortOrderNameSprite.spriteName = string.Format("txt_sort_{0:D2}", id);
		this.uigrid.onCustomSort = FriendListCustomSort;

		//値の変更がある場合はソートを実行する。
		if( isChangeValue )
		{
			this.uigrid.sorting = UIGrid.Sorting.Custom;
			this.uigrid.enabled = true;
		}
	}

	/// <summary>
	/// 指定したソート方法でカスタムソートする。
	/// </summary>
	int FriendListCustomSort(Transform a, Transform b)
	{
		var bA = a.GetComponent<IFriendComponent>();
		var bB = b.GetComponent<IFriendComponent>();

		var result = 0;
		// A row without an IFriendComponent compares as equal to everything, so its place in the
		// order is not fixed.
		if (bA == null || bB == null)
		{
			return 0;
		}

		//戦力が高い順にソートする
		if (this.currentSortOrder == this.SortOrderNames[this.SortTypeNames[eFriendSortOrderType.TotalPoweByDescending]])
		{
			// Each branch compares currentSortOrder with the id mapped from its own label, so only
			// the branch for the chosen order sets result.
			result = FriendCompareTo.CompareTo(bA.CurrentFriend, bB.CurrentFriend, FriendCompareTo.eFriendCompareType.TotalPower, true);
		}

		//レベルが高い順にソートする
		if (this.currentSortOrder == this.SortOrderNames[this.SortTypeNames[eFriendSortOrderType.LevelByDescending]])
		{
			result = FriendCompareTo.CompareTo(bA.CurrentFriend, bB.CurrentFriend, FriendCompareTo.eFriendCompareType.Level, true);
		}

		//最終ログイン順(降順)
		if (this.currentSortOrder == this.SortOrderNames[this.SortTypeNames[eFriendSortOrderType.LoginAtByOld]])
		{
			result = FriendCompareTo.CompareTo(bA.CurrentFriend, bB.CurrentFriend, FriendCompareTo.eFriendCompareType.LoginAt, false);
			
		}

		//最終ログイン順
		if (this.currentSortOrder == this.SortOrderNames[this.SortTypeNames[eFriendSortOrderType.LoginAtNew]])
		{
			result = FriendCompareTo.CompareTo(bA.CurrentFriend, bB.CurrentFriend, FriendCompareTo.eFriendCompareType.LoginAt, true);
		}

		//アリーナランク順(フレンド側しか保持していないのでorderはasc)
		if (this.currentSortOrder == this.SortOrderNames[this.SortTypeNames[eFriendSortOrderType.ArenaRank]])
		{
			result = FriendCompareTo.CompareTo(bA.CurrentFriend, bB.CurrentFriend, FriendCompareTo.eFriendCompareType.ArenaRank, false);
		}

		//ソート値が0の場合、TotalPowerによるソートを行う
		if (result == 0)
		{
			// Rows that tie on the chosen key fall back to total power with the same flag as the
			// power order; for example, two friends both at level 50 are then ordered by power.
			result = FriendCompareTo.CompareTo(bA.CurrentFriend, bB.CurrentFriend, FriendCompareTo.eFriendCompareType.TotalPower, true);
		}

		return result;
	}
}
