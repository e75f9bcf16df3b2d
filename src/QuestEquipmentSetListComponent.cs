/*
 * Shows a panel of equipment-set banners under three class tabs, and passes tab clicks, banner
 * edits and the close button out through the public actions. SetupByGameObjectData wires each
 * named child, and the "grid" entry builds the banners at that point.
 * InitializeAfterSetupGameObjectList then hooks the tab buttons. Setup or SwitchTab fills the
 * banners in a coroutine that waits for the end of the frame. A tab click only raises OnSelectTab
 * and does not reload anything, so the receiver must call SwitchTab with that class's data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestEquipmentSetListComponent : GameObjectListComponentBase
{
	private Collider uiCollider;
	private UIScrollView bannerScrollView;
	private UIGrid bannerRootGrid;

	public Action<LANRIVEX.Tables.eCLASS> OnSelectTab;
	public Action<CharacterEquipSetController.EditEquipmentSet> OnSelectItem;	//装備品セットボタンを押した
	public Action OnClose;

	private enum eANIMATION : int
	{
		OPEN = 0,
		CLOSE,
	}
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

#region タブ制御
	/// <summary>
	/// Maps a tab index to a class through tabClassCode, so tab i is button(i+1) and shows the
	/// class at tabClassCode[i].
	/// </summary>
	class ClassTabControl
	{
		UITabControl tab = new UITabControl();

		static readonly LANRIVEX.Tables.eCLASS[] tabClassCode = new LANRIVEX.Tables.eCLASS[]
		{
			LANRIVEX.Tables.eCLASS.KNIGHT,
			LANRIVEX.Tables.eCLASS.HEALER,
			LANRIVEX.Tables.eCLASS.HUNTER,
		};
		public Action<LANRIVEX.Tables.eCLASS> OnSelectTab { get; set; }

		public void AttachTabObjects(Art_GameObjectList artObj)
		{
			for (int i = 0; i < tabClassCode.Length; i++)
			{
				// Buttons are looked up as "button1" to "button3". The callback uses the index
				// that UITabControl passes in, so index 0 selects KNIGHT and index 2 selects
				// HUNTER.
				tab.AddTab(artObj.FindByName("button" + (i + 1).ToString()), (System.Action<int>)((index) =>
				{
					SelectTab(tabClassCode[index]);
				}));
			}
		}

		/// <summary>
		/// A class missing from tabClassCode matches nothing, and no default tab is set.
		/// </summary>
		public void SetDefaultTab(LANRIVEX.Tables.eCLASS classCode)
		{
			for (int i = 0; i < tabClassCode.Length; i++)
			{
				if (tabClassCode[i] == classCode)
				{
					tab.SetDefaultTab(i);
					break;
				}
			}
		}

		void SelectTab(LANRIVEX.Tables.eCLASS classCode)
		{
			if (OnSelectTab != null)
			{
				OnSelectTab(classCode);
			}
		}
	}
	ClassTabControl tab = new ClassTabControl();

	/// <summary>
	/// Relays the nested control's selection to the public OnSelectTab;
	/// InitializeAfterSetupGameObjectList assigns it as the tab callback.
	/// </summary>
	void selectTab(LANRIVEX.Tables.eCLASS classCode)
	{
		if (OnSelectTab != null)
		{
			OnSelectTab(classCode);
		}
	}
#endregion

#region セットバナー
	List<CharacterSetEquipBannerComponent> banners = new List<CharacterSetEquipBannerComponent>();

	// 実際に使ってるバナー数
	private const int CountMaximumBanner = 5;

	void selectedEquipmentSet(CharacterEquipSetController.EditEquipmentSet obj)
	{
		if (OnSelectItem != null)
		{
			OnSelectItem(obj);
		}
	}
#endregion

	void close()
	{
		if (OnClose != null)
		{
			OnClose();
		}
	}



	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "collision":
				this.uiCollider = obj.obj.GetComponent<Collider>();
				break;

			case "scrollview":
				this.bannerScrollView = obj.obj.GetComponent<UIScrollView>();
				break;

			case "grid":
				bannerRootGrid = obj.obj.GetComponent<UIGrid>();
				// セットバナーのアタッチ
				AttachBannerComponents(bannerRootGrid);
				break;

			case "button0": {
				var btn = obj.obj.GetComponent<UIButton>();
				// The close button only raises OnClose and plays no tween itself; the receiver is
				// expected to call Close().
				EventDelegate.Add(btn.onClick, new EventDelegate.Callback(this.close));
			}	break;

			case "tween0":
				// Dictionary.Add throws on a duplicate key, so each tween name may appear only
				// once; Open and Close throw if theirs was never wired.
				this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
		}
	}



	protected override void InitializeAfterSetupGameObjectList()
	{
		this.tab.OnSelectTab = selectTab;
		this.tab.AttachTabObjects(this.CurrentGameObjectList);
	}

	GameObject LoadBannerPrefab()
	{
		return Resources.Load("UI/Common/Component/pre_Grp_equipSetBanner") as GameObject;
	}

	/// <summary>
	/// Clears the grid first, then instantiates CountMaximumBanner (5) banners from the prefab and
	/// routes each banner's edit event to selectedEquipmentSet.
	/// </summary>
	void AttachBannerComponents(UIGrid grid)
	{
		// アタッチ
		grid.gameObject.DestroyAllChildren();
		for (byte i = 0; i < CountMaximumBanner; i++)
		{
			var banner = NGUITools.AddChild(grid.gameObject, LoadBannerPrefab());
			var bannerComp = banner.gameObject.AddComponent<CharacterSetEquipBannerComponent>();
			bannerComp.OnEditEquipSet = selectedEquipmentSet;
			banners.Add(bannerComp);
		}
		grid.Reposition();
	}

	public void Setup(LANRIVEX.Tables.eCLASS defaultClassCode, LANRIVEX.Tables.ItemBattleStatus characterStatus, List<CharacterEquipSetController.EditEquipmentSet> setItems)
	{
		// Sets which tab is highlighted before filling the banners, since the tab control does not
		// trigger a refresh on its own.
		tab.SetDefaultTab(defaultClassCode);
		SwitchTab(defaultClassCode, characterStatus, setItems);
	}

	public void SwitchTab(LANRIVEX.Tables.eCLASS activeClassCode, LANRIVEX.Tables.ItemBattleStatus characterStatus, List<CharacterEquipSetController.EditEquipmentSet> setItems)
	{
		StartCoroutine(UpdateBanner(characterStatus, setItems));
	}

	IEnumerator UpdateBanner(LANRIVEX.Tables.ItemBattleStatus characterStatus, List<CharacterEquipSetController.EditEquipmentSet> setItems)
	{
		// 次のフレームまで待つ
		// このタイミングでインスタンス化したバナーのActiveをオフにしないとアタッチしていた
		// Behaviourが消えてしまい、RootGridとの整合性が取れなくなる。
		// (いままでのように直にバナーを持っている方法だと変更前と後でBehaviourが残っていた)
		// コルーチン実行後、放っておくとActiveがおちるのでここで回避。
		yield return new WaitForEndOfFrame();

		// スクロールを一番上に戻しておく
		bannerScrollView.ResetPosition();

		// 装備を更新
		for (int i = 0; i < banners.Count; i++)
		{
			// Only the first min(banners.Count, setItems.Count) banners are set up. For example, 3
			// items fill banners 0 to 2, and banners 3 and 4 keep whatever they showed before.
			if (i < setItems.Count)
			{
				banners[i].Setup(characterStatus, setItems[i]);
			}
		}

		// 再配置
		bannerRootGrid.enabled = true;
		yield return new WaitForEndOfFrame();
		bannerRootGrid.Reposition();
	}

	public void Open()
	{
		// The collider's object goes on with Open and off at the start of Close, before the close
		// tween plays.
		this.uiCollider.gameObject.SetActive(true);

		this.anim[eANIMATION.OPEN].Play();
	}

	public void Close()
	{
		this.uiCollider.gameObject.SetActive(false);

		this.anim[eANIMATION.CLOSE].Play();
	}
}
