/*
 * Fills an item-skill icon panel from a PlayerSkill and then shows it, and separately toggles one
 * child element. Every lookup goes through the Art_GameObjectList on the same GameObject, searched
 * by child name on each call instead of being cached.
 */
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Tables;

/// <summary>
/// コンポーネント利用者のみが使用すること
/// （コンポーネント別ファイルの場合、クラスのスコープが小さくなるためこうしています。）
/// </summary>
public class BattleItemIconComponent : MonoBehaviour
{
    public void ShowSkillDetail(PlayerSkill skill)
    {
        Art_GameObjectList list = this.gameObject.GetComponent<Art_GameObjectList>();
        // Item and ItemInfo are built from the same item id, and the name, icon texture and rarity
        // all come from that id.
        Item item = new Item(skill.m_itemid);
        ItemInfo item_info = new ItemInfo(skill.m_itemid);
        item_info.Evolution = skill.m_evolutionStage;
        item_info.Level = skill.m_itemlv;
        list.FindByName("text0").GetComponent<UILabel>().text = item.name_str_id;
        list.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon0").GetComponent<UITexture>().mainTexture = G.dataloadManager.LoadAsItemIcon(skill.m_itemid);
        list.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon1").GetComponent<UISprite>().spriteName = SpriteNameFormat.GetItemRarityIconName(item.rarity);
        list.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon2").GetComponent<UISprite>().spriteName = string.Format("ico_starRankYerrow_{0}", item.rarity);
        // Casting both enums to byte writes their numbers, not their names, so sub attribute 2
        // with mark category 1 gives ico_skills_small_2_1.
        list.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("icon3").GetComponent<UISprite>().spriteName = string.Format("ico_skills_small_{0}_{1}", (byte)skill.skillParam.sub_attribute, (byte)skill.skillParam.mark_category);
        list.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("label0").GetComponent<UILabel>().text = skill.m_itemlv.ToString();
        // The panel is activated only after every field has been written, so it becomes visible
        // with the new values already in place.
        this.gameObject.SetActive(true);
    }

    public void ShowName(bool isShow)
    {
        Art_GameObjectList list = this.gameObject.GetComponent<Art_GameObjectList>();
        // This icon2 is looked up in the outer list, not inside list0 as in ShowSkillDetail.
        list.FindByName("icon2").SetActive(isShow);
    }
}
