/*
 * Drives a popup list that filters the jewel inventory by series and shows the result in a
 * JewelIconListComponent. Initialize fills the popup with the display texts from
 * orderTypeAndOrderText, registers PopupListOnChange and selects All. When a choice is made, its
 * text is mapped back to an eSortOrderType and the button sprite is swapped. SortList then records
 * CurrentOrderType, OnChangeJewelFilter filters the inventory and SortDefault orders the
 * unequipped jewels for the icon list, and OnChange is raised last. Initialize must run before any
 * popup change, because the handler uses the sprite, popup and list that Initialize stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniLinq;
using static LANRIVEX.Tables.Jewel;


public class JewelSortPopupListButtonComponent : MonoBehaviour {
  /// <summary>
  /// The numeric values matter because each is formatted into the button sprite name: Amethyst (0)
  /// gives txt_gem_sort_00 and All (12) gives txt_gem_sort_12. Reordering the members changes which
  /// sprite is shown.
  /// </summary>
  public enum eSortOrderType {
    Amethyst = 0,
    Ruby,
    Diamond,
    Iolite,
    Emerald,
    Sapphire,
    Peridot,
    Garnet,
    Aquamarine,
    Jadeite,
    Topaz,
    Jet,
    All
  }

  public Dictionary<eSortOrderType, eSeries> OrderTypeAndSeries {
    get { return orderTypeAndSeries; }
  }

  public eSortOrderType CurrentOrderType { get; private set; }

  private string sortButtonSpriteNameFormat = "txt_gem_sort_{0:D2}";

  [SerializeField]
  private UISprite SortOrderNameSprite;

  [SerializeField]
  private UIPopupList currentSortOrderPopupList;

  private JewelIconListComponent currentJewelIconList;
  /// <summary>
  /// Maps each single-series filter to its table series; All has no entry because it selects no
  /// single series.
  /// </summary>
  private Dictionary<eSortOrderType, eSeries> orderTypeAndSeries = new Dictionary<eSortOrderType, eSeries>() {
    {eSortOrderType.Garnet,     eSeries.Garnet},
    {eSortOrderType.Emerald,    eSeries.Emerald},
    {eSortOrderType.Jadeite,    eSeries.Jadeite},
    {eSortOrderType.Diamond,    eSeries.Diamond},
    {eSortOrderType.Aquamarine, eSeries.Aquamarine},
    {eSortOrderType.Iolite,     eSeries.Iolite},
    {eSortOrderType.Amethyst,   eSeries.Amethyst},
    {eSortOrderType.Ruby,       eSeries.Ruby},
    {eSortOrderType.Peridot,    eSeries.Peridot},
    {eSortOrderType.Sapphire,   eSeries.Sapphire},
    {eSortOrderType.Topaz,      eSeries.Topaz},
    {eSortOrderType.Jet,        eSeries.Jet}
  };

  /// <summary>
  /// Instance field initializers run when AddComponent creates the component, so the string table
  /// behind G.stringsParamHolder must be loaded by then. The values become the popup items and are
  /// matched back to keys by exact text, so each text must be distinct for the lookup to find its
  /// own key.
  /// </summary>
  private Dictionary<eSortOrderType, string> orderTypeAndOrderText = new Dictionary<eSortOrderType, string>() {
    {eSortOrderType.All,        G.stringsParamHolder.Param<string>(2621453, 1)},
    {eSortOrderType.Garnet,     G.stringsParamHolder.Param<string>(2621448, 1)},
    {eSortOrderType.Emerald,    G.stringsParamHolder.Param<string>(2621445, 1)},
    {eSortOrderType.Jadeite,    G.stringsParamHolder.Param<string>(2621450, 1)},
    {eSortOrderType.Diamond,    G.stringsParamHolder.Param<string>(2621443, 1)},
    {eSortOrderType.Aquamarine, G.stringsParamHolder.Param<string>(2621449, 1)},
    {eSortOrderType.Iolite,     G.stringsParamHolder.Param<string>(2621444, 1)},
    {eSortOrderType.Amethyst,   G.stringsParamHolder.Param<string>(2621441, 1)},
    {eSortOrderType.Ruby,       G.stringsParamHolder.Param<string>(2621442, 1)},
    {eSortOrderType.Peridot,    G.stringsParamHolder.Param<string>(2621447, 1)},
    {eSortOrderType.Sapphire,   G.stringsParamHolder.Param<string>(2621446, 1)},
    {eSortOrderType.Topaz,      G.stringsParamHolder.Param<string>(2621451, 1)},
    {eSortOrderType.Jet,        G.stringsParamHolder.Param<string>(2621452, 1)}
  };

  /// <summary>
  /// Raised with the newly chosen type, only after the filtered list has been pushed to the icon
  /// list.
  /// </summary>
  public Action<eSortOrderType> OnChange;

  public void Initialize(UISprite orderNameSprite, UIPopupList popupList, JewelIconListComponent jewelIconList) {
    SortOrderNameSprite = orderNameSprite;
    currentSortOrderPopupList = popupList;
    currentJewelIconList = jewelIconList;

    // Item order follows the enumeration order of orderTypeAndOrderText.
    currentSortOrderPopupList.items = orderTypeAndOrderText
      .Select(item => item.Value)
      .ToList();

    // The handler is registered before the value is set below, so that assignment can reach
    // PopupListOnChange the same way a user choice does.
    EventDelegate.Add(currentSortOrderPopupList.onChange, PopupListOnChange);
    currentSortOrderPopupList.value = orderTypeAndOrderText[eSortOrderType.All];

    // One frame later, All is applied again to CurrentOrderType, the popup value and the sprite.
    // FirstOrDefault limits this to one run, and AddTo(this) disposes the subscription if the
    // component is destroyed first.
    Observable.TimerFrame(1).FirstOrDefault().Subscribe(_ => {
      CurrentOrderType = eSortOrderType.All;
      currentSortOrderPopupList.value = orderTypeAndOrderText[eSortOrderType.All];
      SortOrderNameSprite.spriteName = string.Format(sortButtonSpriteNameFormat, (int)eSortOrderType.All);
    }).AddTo(this);
  }

  public void PopupListOnChange() {
    // The popup text is stripped of invisible characters before it is compared with the stored
    // texts.
    var value = UIPopupList.current.value.DeleteInvisibleCharacter();
    var selectedOrder = orderTypeAndOrderText.FirstOrDefault(order => value == order.Value);
    TriLogger.Log("New value is " + value + ", " + selectedOrder);

    // The push sound plays only while the list is open, so value changes made while it is closed
    // stay silent.
    if (UIPopupList.isOpen) {
      SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE);
    }

    SortOrderNameSprite.spriteName = string.Format(sortButtonSpriteNameFormat, (int)selectedOrder.Key);
    SortList(selectedOrder.Key);
  }

  /// <summary>
  /// Filters the whole G.JewelInventory.Inventory afresh on each call, not the list currently
  /// shown. For example, Ruby keeps only jewels whose Master.series equals (int)eSeries.Ruby, while
  /// All and any unlisted value fall to the default branch and keep everything.
  /// </summary>
  private void OnChangeJewelFilter(JewelSortPopupListButtonComponent.eSortOrderType type) {
    CurrentOrderType = type;
    List<JewelInfo> inventory = G.JewelInventory.Inventory;
    IEnumerable<JewelInfo> filtered;
    switch (type) {
    case eSortOrderType.Amethyst:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Amethyst);
      break;
    case eSortOrderType.Ruby:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Ruby);
      break;
    case eSortOrderType.Diamond:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Diamond);
      break;
    case eSortOrderType.Iolite:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Iolite);
      break;
    case eSortOrderType.Emerald:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Emerald);
      break;
    case eSortOrderType.Sapphire:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Sapphire);
      break;
    case eSortOrderType.Peridot:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Peridot);
      break;
    case eSortOrderType.Garnet:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Garnet);
      break;
    case eSortOrderType.Aquamarine:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Aquamarine);
      break;
    case eSortOrderType.Jadeite:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Jadeite);
      break;
    case eSortOrderType.Topaz:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Topaz);
      break;
    case eSortOrderType.Jet:
      filtered = inventory.Where(jewel => jewel.Master.series == (int)eSeries.Jet);
      break;
    default:
      filtered = inventory.AsEnumerable();
      break;
    }

    var sorted = SortDefault(filtered);
    currentJewelIconList.UpdateItemList(sorted);
  }

  // default sorting.
  public List<JewelInfo> SortDefault(IEnumerable<JewelInfo> jewels) {
    // Equipped jewels are dropped first. Each OrderBy call re-sorts the whole sequence, so with
    // LINQ's stable sort the last key is primary and earlier keys only break ties: series rank,
    // then socket ascending, then rarity, level and CreatedAt descending. For example, two Garnet
    // jewels in socket 1 with rarity 5 and 4 come out rarity 5 first, and a Ruby jewel (rank 8)
    // follows any Emerald jewel (rank 2).
    return jewels.
      Where(jewel => ! jewel.IsEquip).
      OrderByDescending(jewel => jewel.CreatedAt).
      OrderByDescending(jewel => jewel.Level).
      OrderByDescending(jewel => jewel.Master.rarity).
      OrderBy(jewel => jewel.Master.socket).
      OrderBy(jewel => {
          switch ((eSeries)jewel.Master.series) {
          case eSeries.Garnet:     return 1;
          case eSeries.Emerald:    return 2;
          case eSeries.Jadeite:    return 3;
          case eSeries.Diamond:    return 4;
          case eSeries.Aquamarine: return 5;
          case eSeries.Iolite:     return 6;
          case eSeries.Amethyst:   return 7;
          case eSeries.Ruby:       return 8;
          case eSeries.Peridot:    return 9;
          case eSeries.Sapphire:   return 10;
          case eSeries.Topaz:      return 11;
          case eSeries.Jet:        return 12;
          }
          // Series outside the twelve listed get rank 0 and sort before Garnet.
          return 0;
        }).
      ToList();
  }

  void SortList(eSortOrderType id) {
    // OnChangeJewelFilter sets CurrentOrderType as well, and OnChange fires only after the icon
    // list has been updated.
    CurrentOrderType = id;
    OnChangeJewelFilter(id);

    if (null != OnChange) {
      OnChange(id);
    }
  }
}
