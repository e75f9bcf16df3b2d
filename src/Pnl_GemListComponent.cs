/*
 * Panel that lists the player's jewels for selection and sale. Awake builds a
 * JewelIconListComponent over the grid and scroll view, prepares a pool of check mark icons, and
 * attaches a JewelSortPopupListButtonComponent that refills the same icon list when a series
 * filter is picked. Callers pass the selection callback through Initialize, then show a list with
 * Open or UpdateUI. SetCheckMark numbers the selected icons and totals their sell price, while
 * DisableUnSelectedIcons and EnableAllJewelIcon toggle which icons can be used.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;

public class Pnl_GemListComponent : GameObjectListComponentBase {
  public enum eAnimationType {
    Open = 0,
    Close,
  }

  public JewelIconListComponent jewelIconList;
  public UIButton SellSelectJewelsButton;
  public UIButton UnSelectAllButton;

  private UILabel currentJewelCount;
  private UILabel limitJewelCount;
  private UILabel totalPriceLabel;

  private JewelSortPopupListButtonComponent sortButton;
  private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
  /// <summary>
  /// Holds check marks returned by ClearCheckMark, so later selections can reuse them instead of
  /// cloning new ones.
  /// </summary>
  private UIComponentPool<CheckMarkIconComponent>      checkMarkIconPool = new UIComponentPool<CheckMarkIconComponent>();
  /// <summary>
  /// Marks currently shown, in the order they were added; its Count numbers each new mark.
  /// </summary>
  private List<CheckMarkIconComponent> displayCheckMarkIcons = new List<CheckMarkIconComponent>();

  public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemList";
  public static Pnl_GemListComponent AddPanel(UIManager uimanager) {
    var panelId = uimanager.addPanel( PrefabPath );
    return uimanager.getTransform( panelId ).gameObject.AddComponent<Pnl_GemListComponent>();
  }

  protected override void SetupByGameObjectData( GameObjectData obj ) {
    base.SetupByGameObjectData( obj );
    switch( obj.name ) {
    case "text0":
      currentJewelCount = obj.GetComponent<UILabel>();
      break;
    case "text1":
      limitJewelCount   = obj.GetComponent<UILabel>();
      break;
    case "text2":
      totalPriceLabel   = obj.GetComponent<UILabel>();
      break;
    // icon0, button0, scrollview and grid are looked up by name in Awake instead, so nothing is
    // stored for them here.
    case "icon0":
      break;
    case "button0":
      break;
    case "button1":
      UnSelectAllButton = obj.GetComponent<UIButton>();
      break;
    case "button2":
      SellSelectJewelsButton = obj.GetComponent<UIButton>();
      break;
    case "scrollview":
      break;
    case "grid":
      break;
    case "tween0":
      animations.Add(eAnimationType.Open,  obj.GetComponent<Art_UIPlayTweens>());
      break;
    case "tween1":
      animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
      break;
    }
  }

  protected override void Awake() {
    base.Awake();
    jewelIconList = gameObject.AddComponent<JewelIconListComponent>();
    jewelIconList.Initialize(
      CurrentGameObjectList.FindByName("grid").GetComponent<UIGrid>(),
      CurrentGameObjectList.FindByName("scrollview").GetComponent<UIScrollView>(),
      isDisableCursor: true);
    // The pool is set up with G.UserInfo.ItemLimits.Jewel and this game object.
    checkMarkIconPool.Initialize(
      G.UserInfo.ItemLimits.Jewel,
      gameObject);

    Art_GameObjectList gol = GetComponent<Art_GameObjectList>();
    // Shares jewelIconList with the sort button, so picking a filter replaces the items shown in
    // this panel directly.
    sortButton = gameObject.AddComponent<JewelSortPopupListButtonComponent>();
    sortButton.Initialize(
      gol.FindByName("icon0").GetComponent<UISprite>(),
      gol.FindByName("button0").GetComponent<UIPopupList>(),
      jewelIconList);
  }

  public void Initialize(System.Action<JewelInfo> onSelectJewelIcon) {
    jewelIconList.OnSelectJewelIcon = onSelectJewelIcon;
  }

  public void Open(List<JewelInfo> jewels) {
    UpdateUI (jewels);
    animations[eAnimationType.Open].Play();
  }

  public void UpdateUI (List<JewelInfo> jewels) {
    currentJewelCount.text = jewels.Count.ToString();
    // The limit shown comes from Constants.JEWEL_MAXIMUM, not from the value used to set up the
    // pool in Awake.
    limitJewelCount.text   = Constants.JEWEL_MAXIMUM.ToString();
    jewelIconList.UpdateItemList(jewels);
  }

  public void DisableUnSelectedIcons (List<JewelInfo> selectedJewels) {
    foreach (JewelIconComponent icon in jewelIconList.ItemList) {
      // An icon stays enabled only if its jewel Id is in selectedJewels, so an empty list disables
      // every icon.
      icon.SetEnableIcon(selectedJewels.Any(jewel => jewel.Id == icon.currentInfo.Id));
    }
  }

  public void EnableAllJewelIcon() {
    foreach (JewelIconComponent icon in jewelIconList.ItemList) {
      icon.SetEnableIcon(true);
    }
  }

  public void Close() {
    animations[eAnimationType.Close].Play();
  }

  public void SetCheckMark(List<JewelInfo> selectedJewels) {
    // Old marks are returned first, so calling again with a new selection numbers from 1 again. A
    // null selection only clears the marks and shows a total of 0.
    ClearCheckMark();
    if (null != selectedJewels) {
      selectedJewels.ForEach(jewel => AddCheckMark(jewel));
    }

    // Sums SellPrice in a uint, so prices of 100 and 250 show 350. In the default unchecked
    // context, a sum that overflows wraps around.
    uint total = 0;
    if (null != selectedJewels) {
      foreach (uint price in selectedJewels.Select(jewel => jewel.SellPrice())) {
        total += price;
      }
    }
    totalPriceLabel.text = total.ToString();
  }

  public void ClearCheckMark() {
    // Each mark is pushed back to the pool before the list is cleared; clearing first would drop
    // the marks without returning them.
    displayCheckMarkIcons.ForEach(jewel => {
      checkMarkIconPool.Push(jewel);
    });
    displayCheckMarkIcons.Clear();
  }

  private void AddCheckMark(JewelInfo selectJewel) {
    // A selected jewel with no icon in the current list, such as one hidden by the series filter,
    // gets no mark and uses up no number.
    JewelIconComponent selected = jewelIconList.ItemList.FirstOrDefault(jewel => jewel.currentInfo.Id == selectJewel.Id);
    if (null != selected) {
      CheckMarkIconComponent checkMark = checkMarkIconPool.Pop(selected.gameObject.transform);
      // When the pool yields null, a new mark is cloned from the prefab as a child of the icon.
      if (null == checkMark) {
        GameObject cloned = NGUITools.AddChild(selected.gameObject, CheckMarkIconComponent.CheckMarkPrefab);
        checkMark = cloned.GetComponent<CheckMarkIconComponent>();
      }
      displayCheckMarkIcons.Add(checkMark);
      // Count is read after the Add, so the first mark gets 1 and the second gets 2.
      checkMark.SetData(displayCheckMarkIcons.Count, selected.gameObject);
    }
  }
}
