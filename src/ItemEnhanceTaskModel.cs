/*
 * Checks an enhancement for warning cases and chooses recommended materials.
 * ContainsImportantToMaterial ORs seven checks to decide whether a warning is shown.
 * GetEnhanceLabelWarning runs the same checks to build the text, with one line for each check that
 * holds and a final line always appended. ChoiceRecommendedMaterials filters, orders and truncates
 * candidate items to at most eight ids.
 */
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using UniLinq;

/// <summary>
/// 強化タスクのモデル
/// </summary>
public class ItemEnhanceTaskModel
{

  /// <summary>
  /// 強化対象のアイテムに重要なアイテムが含まれているか
  /// </summary>
  /// <param name="baseItem"></param>
  /// <param name="materials"></param>
  /// <returns></returns>
  public bool ContainsImportantToMaterial(ItemInfo baseItem, IEnumerable<ItemInfo> materials)
  {
    // Material-type items below SR rarity are left out, so the three material checks ignore them;
    // non-material items of any rarity stay. The sequence is deferred and re-evaluated by each
    // check.
    var targetMaterials = materials.Where(item => !(item.Master.IsMaterial && item.Master.DisplayRarity < Constants.ITEM_RARITY_SR));
    var masterMaterials = targetMaterials.Select(item => item.Master);
    // Stops at the first check that holds.
    return ContaintsRarerityThanRInMaterials(targetMaterials) ||
       ContaintsLevelThanOneInMaterials(targetMaterials) ||
       ContaintsEquipJewelInMaterials(targetMaterials) ||
       CanNotPowerupCurrentItem(baseItem) ||
       CanNotPowerupCurrentItemButCanLevelUpSkill(baseItem, masterMaterials) ||
       CanNotLevelUpSkill(baseItem, masterMaterials) ||
       CanLevelupSkillOnlyButCanNotLevelUpSkillThisMaterials(baseItem, masterMaterials);
  }

  /// <summary>
  /// 強化実行後に表示するラベルを取得する。
  /// </summary>
  /// <param name="baseItem"></param>
  /// <param name="materials"></param>
  /// <returns></returns>
  public string GetEnhanceLabelWarning(ItemInfo baseItem, IEnumerable<ItemInfo> materials)
  {
    // Unlike ContainsImportantToMaterial, the material checks here see every material without the
    // rarity filter. Each true check appends its string and a newline.
    var masterMaterials = materials.Select(item => item.Master);
    string label = string.Empty;
    if (ContaintsRarerityThanRInMaterials(materials))
    {
      label += G.stringsParamHolder.Param<string>(327681, 1) + "\n";
    }

    if (ContaintsLevelThanOneInMaterials(materials))
    {
      label += G.stringsParamHolder.Param<string>(327682, 1) + "\n";
    }

    if (ContaintsEquipJewelInMaterials(materials))
    {
      label += G.stringsParamHolder.Param<string>(327683, 1) + "\n";
    }

    if (CanNotPowerupCurrentItem(baseItem))
    {
      label += G.stringsParamHolder.Param<string>(327684, 1) + "\n";
    }

    if (CanNotPowerupCurrentItemButCanLevelUpSkill(baseItem, masterMaterials))
    {
      label += G.stringsParamHolder.Param<string>(327685, 1) + "\n";
    }

    if (CanNotLevelUpSkill(baseItem, masterMaterials))
    {
      label += G.stringsParamHolder.Param<string>(327686, 1) + "\n";
    }

    if (CanLevelupSkillOnlyButCanNotLevelUpSkillThisMaterials(baseItem, masterMaterials))
    {
      label += G.stringsParamHolder.Param<string>(327687, 1) + "\n";
    }
    // Appended whether or not any check held.
    label += G.stringsParamHolder.Param<string>(327695, 1) + "\n";
    return label;
  }

  #region //警告表示用の処理
  /// <summary>
  /// レア度Ｒ以上のアイテムが含まれているか
  /// </summary>
  /// <param name="materials"></param>
  /// <returns></returns>
  public bool ContaintsRarerityThanRInMaterials(IEnumerable<ItemInfo> materials)
  {
    // Strictly greater, so a material of exactly R rarity does not count.
    return materials.Any(item => item.Master.DisplayRarity > Constants.ITEM_RARITY_R);
  }

  /// <summary>
  /// レベルが２以上のアイテムが含まれているか
  /// </summary>
  /// <param name="materials"></param>
  /// <returns></returns>
  public bool ContaintsLevelThanOneInMaterials(IEnumerable<ItemInfo> materials)
  {
    return materials.Any(item => item.Level > 1);
  }

  /// <summary>
  /// ジュエルが装着されているアイテムが含まれているか
  /// </summary>
  /// <param name="materials"></param>
  /// <returns></returns>
  public bool ContaintsEquipJewelInMaterials(IEnumerable<ItemInfo> materials)
  {
    // A nonzero entry in JewelIds counts as an equipped jewel, the same test the response handler
    // uses before removing jewels.
    return materials.Any(item => item.JewelIds.Any(jewel => jewel != 0));
  }


  /// <summary>
  /// 強化対象が強化できない
  /// </summary>
  /// <param name="baseItem"></param>
  /// <returns></returns>
  public bool CanNotPowerupCurrentItem(ItemInfo baseItem)
  {
    return baseItem.IsLevelMax();
  }

  /// <summary>
  /// 強化対象（基礎パラメータ）が強化できないが、スキルは強化できる
  /// </summary>
  /// <param name="baseItem"></param>
  /// <param name="materials"></param>
  /// <returns></returns>
  public bool CanNotPowerupCurrentItemButCanLevelUpSkill(ItemInfo baseItem, IEnumerable<Item> materials)
  {
    // Requires the base stats to be capped and skill 1 not capped, plus a material whose
    // subCategory is 24 or whose item_id matches the base item's master.
    return baseItem.IsLevelMax() && !baseItem.IsLevelMaxSkill1() && 
      (materials.Any(item => item.subCategory == 24) ||
      materials.Any(item => item.item_id == baseItem.Master.item_id));
  }

  /// <summary>
  /// 強化対象（スキル）を強化できない
  /// </summary>
  /// <param name="baseItem"></param>
  /// <param name="materials"></param>
  /// <returns></returns>
  public bool CanNotLevelUpSkill(ItemInfo baseItem, IEnumerable<Item> materials)
  {
    var baseItemMaster = baseItem.Master;
    // Holds when skill 1 is capped yet some material could still level it up.
    return baseItem.IsLevelMaxSkill1() && materials.Any(item => baseItemMaster.CanLevelUpSkillMaterial(item));
  }

  /// <summary>
  /// 強化対象は強化できるが、素材がスキルの強化に使用できない
  /// </summary>
  /// <param name="materials"></param>
  /// <returns></returns>
  public bool CanLevelupSkillOnlyButCanNotLevelUpSkillThisMaterials(ItemInfo baseItem, IEnumerable<Item> materials)
  {
    // True when base stats are capped and skill 1 is not, but no material can level the skill.
    return baseItem.IsLevelMax() && !baseItem.IsLevelMaxSkill1() && !materials.Any(item => baseItem.Master.CanLevelUpSkillMaterial(item));
  }
  #endregion

  #region 自動で素材を選ぶ
  /// <summary>
  /// おすすめの素材を最大8個選択する。
  /// </summary>
  /// <param name="baseItemId"></param>
  /// <param name="materials"></param>
  /// <returns></returns>
  public List<ulong> ChoiceRecommendedMaterials(ulong baseItemId, List<ItemInfo> materials)
  {
    // The base item is looked up in the inventory by id, and candidates must pass
    // IsRecommendedMaterial against it.
    var resultIds = new List<ulong>();
    //基礎パラメータを取得
    var baseItem = ItemInfoExtentions.GetItemInfoById(G.ItemInventory.Inventory, baseItemId);
    //生成された順番にソートする
    var sortItems = materials.Where(item => ItemInfoExtentions.IsRecommendedMaterial(baseItem, item)).OrderBy(item => item.Master.DisplayRarity).OrderBy(item => item.CreatedAt);

    // LINQ OrderBy is stable and each call becomes the primary key. The final order is by
    // priority, then CreatedAt, then DisplayRarity.
    var sortMaterials = sortItems.ToList().OrderBy(item => ItemInfoExtentions.GetRecommendedMaterialPriority(baseItem, item)).ToList();


    //先頭から最大8個選択する
    resultIds.AddRange(sortMaterials.ToList().GetRange(0, sortMaterials.ToList().Count() > 8 ? 8 : sortMaterials.ToList().Count()).Select(material => material.Id));
    return resultIds;
  }
  #endregion
}
