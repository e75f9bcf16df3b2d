/*
 * Turns four class toggles into one event. Each toggle's change handler reports the class it
 * stands for, and only a toggle turning on raises OnSelectedTab, where NONE means all classes.
 */
using UnityEngine;
using System;
using LANRIVEX.Tables;

/// <summary>
/// ソート済みアイテムリストの職業タブコンポーネント
/// </summary>
public class SortItemListClassTabComponent : MonoBehaviour
{
	#region serializedField

	/// <summary>
	/// 職業(全て)
	/// </summary>
	[UnityEngine.SerializeField]
	private UIToggle allClassTab;

	/// <summary>
	/// 職業(ナイト)
	/// </summary>
	[UnityEngine.SerializeField]
	private UIToggle knightTab;

	/// <summary>
	/// 職業(ヒーラー)
	/// </summary>
	[UnityEngine.SerializeField]
	private UIToggle healerTab;

	/// <summary>
	/// 職業(ハンター)
	/// </summary>
	[UnityEngine.SerializeField]
	private UIToggle hunterTab;

	#endregion

	/// <summary>
	/// 選択時通知
	/// </summary>
	public event Action<eCLASS> OnSelectedTab;

	#region MonoBehaviour

	private void Awake()
	{
		// UIToggle.current is the toggle whose change is being handled, so its value tells whether
		// this tab was just turned on or off.
		this.allClassTab.onChange.Add(new EventDelegate(() =>
				{
					this.SerectTab(UIToggle.current.value, eCLASS.NONE);
				}));

		this.knightTab.onChange.Add(new EventDelegate(() =>
				{
					this.SerectTab(UIToggle.current.value, eCLASS.KNIGHT);
				}));

		this.healerTab.onChange.Add(new EventDelegate(() =>
				{
					this.SerectTab(UIToggle.current.value, eCLASS.HEALER);
				}));

		this.hunterTab.onChange.Add(new EventDelegate(() =>
				{
					this.SerectTab(UIToggle.current.value, eCLASS.HUNTER);
				}));
	}

	#endregion

	/// <summary>
	/// タブ選択
	/// </summary>
	private void SerectTab(bool isSelect, eCLASS type)
	{
		// Nothing is raised when a tab turns off or when there is no subscriber, so listeners only
		// ever see the newly selected class.
		if (isSelect == true && OnSelectedTab != null) OnSelectedTab(type);
	}
}
