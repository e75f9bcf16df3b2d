/*
 * Shows a horizontal strip of gacha category tabs built from a pooled list of prefab instances.
 * Nine inactive tabs are created once the object list is set up. Setup runs a coroutine that
 * activates and fills one tab per entry, growing the pool when needed, and waits for the grid to
 * lay them out. It then selects the tab matching the requested gacha type and scrolls it into
 * view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using LANRIVEX.Controller;

public class GachaTabComponent : GameObjectListComponentBase {
	static readonly int InitializeTabUIMax = 9;

	UIGrid grid;
	UIScrollView scrollView;
	List<GachaTabItemConponent> tabs = new List<GachaTabItemConponent>();

	protected override void SetupByGameObjectData(GameObjectData obj) {
		base.SetupByGameObjectData(obj);

		switch(obj.name) {
			case "scrollview":
				scrollView = obj.obj.GetComponent<UIScrollView>();
				scrollView.onDragFinished = OnDragFinished;
				break;
			case "grid":
				grid = obj.obj.GetComponent<UIGrid>();
				// Clears any children placed in the layout so the grid holds only tabs made by
				// AddTab.
				obj.obj.DestroyAllChildren();
				break;
			case "collision":
			case "icon0":
			case "icon1":
			default:
				break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList() {
		AddTab(InitializeTabUIMax);
	}

	public void Setup(List<IGachaViewData> infos, int gachaType) {
		StartCoroutine(UpdateTabITems(infos, gachaType));
	}

	/// <summary>
	/// Instances are parented under the grid and left inactive; AttachTabComponents activates the
	/// ones it needs.
	/// </summary>
	void AddTab(int itemMax) {
		var tf = grid.transform;
		var asset = Resources.Load("UI/Common/Component/pre_Btn_gachaTab") as GameObject;
		for (var i = 0; i < itemMax; i++) {
			var go = GameObject.Instantiate(asset) as GameObject;
			go.transform.SetParentAndReset(tf);
			var tab = go.AddComponent<GachaTabItemConponent>();
			tabs.Add(tab);
			go.gameObject.SetActive(false);
		}
	}

	void AttachTabComponents(List<IGachaViewData> infos) {
		// The pool only grows. With 9 tabs and 12 entries, 3 more are created; with 5 entries,
		// tabs 5 to 8 are hidden and kept for later calls.
		if (tabs.Count < infos.Count) {
			AddTab(infos.Count - tabs.Count);
		}

		for (var i = 0; i < tabs.Count; i++) {
			if (i < infos.Count) {
				tabs[i].gameObject.SetActive(true);
				tabs[i].Setup(infos[i]);
			} else {
				tabs[i].gameObject.SetActive(false);
			}
		}
	}

	IEnumerator UpdateTabITems(List<IGachaViewData> infos, int gachaType) {
		AttachTabComponents(infos);

		// Waiting one frame and then to the end of the next lets the newly activated tabs settle
		// before Reposition lays them out, so the cell positions used by the scroll math are
		// current.
		yield return null;
		grid.enabled = true;
		yield return new WaitForEndOfFrame();
		grid.Reposition();

		var activeIndex = tabs.FindIndex(item => item.GachaType == gachaType);
		if (activeIndex != -1) {
			tabs[activeIndex].SetSelect(true);
			RepositionScrollView(activeIndex);
		}
	}

	/// <summary>
	/// Moves the scroll view only when the selected tab lies partly outside the clip width. With
	/// cellWidth 100 and clip width 500: at x 0, index 5 spans 500 to 600, so x becomes -100 to
	/// align its right edge. At x -350, index 3 starts at -50, so x becomes -300 to align its left
	/// edge. The clip offset is set to the negated x so the clipped area follows the moved panel.
	/// </summary>
	void RepositionScrollView(int activeIndex) {
		var cameraWidth = scrollView.panel.baseClipRegion.z;
		var scrollViewPosX = scrollView.transform.localPosition.x;
		var selectedTabStartPoint = grid.cellWidth * activeIndex;
		var selectedTabEndPoint = grid.cellWidth * (activeIndex + 1);

		var reposition = 0f;
		if (scrollViewPosX + selectedTabStartPoint < 0) {
			reposition = -selectedTabStartPoint;
		} else if (cameraWidth < scrollViewPosX + selectedTabEndPoint) {
			reposition = -(selectedTabEndPoint - cameraWidth);
		} else {
			return;
		}

		var pos = scrollView.transform.localPosition;
		pos.x = reposition;
		scrollView.transform.localPosition = pos;
		scrollView.panel.clipOffset = new Vector2(-pos.x, 0);
	}

	void OnDragFinished() {
	}

}
