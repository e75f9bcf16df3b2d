/*
 * Shows one skill-detail panel for a chosen skill. Initialize adds the panel, takes its object
 * lists, adds the item-skill group under the panel's node0 and hides the panel; it returns false
 * at the first step that fails. Initialize must succeed before the other methods are called,
 * because they use the stored uiids and lists. ShowSkillDetail activates the panel, fills its
 * labels and sprites from the skill's parameters, builds an Item from the skill's item id for the
 * item section and then plays tween0. CloseSkillDetail plays tween1 and hides the panel only when
 * that tween completes. CleanUp removes the group and then the panel.
 */
using Damage;
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// スキル説明ウィンドウ
    /// </summary>
	public class SkillDetail
	{
		/// <summary>
        /// スキル説明ウィンドウuiid
		/// </summary>
		private ushort m_PnlSkillDetail;
        /// <summary>
        /// 属性、タグ共通ウィンドウuiid
        /// </summary>
		private ushort m_GrpItemSkill;
        /// <summary>
        /// スキル説明ウィンドウobjectlist
        /// </summary>
		private Art_GameObjectList m_GameObjectList;
		/// <summary>
        /// 属性、タグ共通ウィンドウ挿入場所objectlist
		/// </summary>
		private Art_GameObjectList m_PosGameObjectList;
		/// <summary>
        /// 属性、タグ共通ウィンドウobject
		/// </summary>
		private Art_GameObjectList m_GrpItemSkillObjectList;
		
        /// <summary>
        /// コンストラクタ
        /// </summary>
		public SkillDetail()
		{
		}
		
        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
		public bool Initialize()
		{
			// addPanel returns 0 when the panel could not be created.
			this.m_PnlSkillDetail = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_SkillDetail");
			if (this.m_PnlSkillDetail == 0)
			{
				return false;
			}
			
			// This object list is how every named child of the panel is found later.
			this.m_GameObjectList = G.g_stageTask.m_uiManager.getTransform(this.m_PnlSkillDetail).GetComponent<Art_GameObjectList>();
			if (this.m_GameObjectList == null)
			{
				return false;
			}
			
			
			this.m_PosGameObjectList = this.m_GameObjectList.FindByName("list0").GetComponent<Art_GameObjectList>();
			if (this.m_PosGameObjectList == null)
			{
				return false;
			}
			
			// The group is created as a child of the panel's node0 transform, and its uiid is kept
			// for CleanUp.
			this.m_GrpItemSkill = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/Pre_Grp_ItemSkill3D", this.m_GameObjectList.FindByName("node0").transform, string.Empty);
			if (this.m_GrpItemSkill == 0)
			{
				return false;
			}
			
			// Holds the named children of the item-skill group, which ShowSkillDetail fills.
			this.m_GrpItemSkillObjectList = G.g_stageTask.m_uiManager.getTransform(this.m_GrpItemSkill).GetComponent<Art_GameObjectList>();
			if (this.m_GrpItemSkillObjectList == null)
			{
				return false;
			}
			

			// The panel starts hidden; ShowSkillDetail turns it on.
			this.SetActive(false);
			
			return true;
		}
        /// <summary>
        /// Activeセット
        /// </summary>
        /// <param name="flag"></param>
		public void SetActive(bool flag)
		{
			// Toggles the whole panel by its uiid; the group under node0 shows and hides with it.
			G.g_stageTask.m_uiManager.setActive(this.m_PnlSkillDetail, flag);
		}

        /// <summary>
        /// スキル詳細情報表示
        /// </summary>
        /// <param name="LocalNpcID"></param>
        /// <param name="Position"></param>
        /// <param name="skill"></param>
		public void ShowSkillDetail(byte LocalNpcID, eSKILL_POSITION Position, PlayerSkill skill)
		{
            // Activated before filling, so the panel is already on when tween0 plays.
            this.SetActive(true);
            
			var text = this.m_GameObjectList.FindByName("text0").GetComponent<UILabel>();
            text.text = skill.GetSkillNameAndLvString();

            var icon0 = this.m_GameObjectList.FindByName("icon0").GetComponent<UISprite>();
            // Sprite names end in the enum's byte value: a sub_attribute of value 2 gives
            // "ico_skills_element_2".
            icon0.spriteName = "ico_skills_element_" + (byte)skill.skillParam.sub_attribute;

            var icon1 = this.m_GameObjectList.FindByName("icon1").GetComponent<UISprite>();
            icon1.spriteName = "ico_skills_mark_" + (byte)skill.skillParam.mark_category;

            var text1 = this.m_GameObjectList.FindByName("text1").GetComponent<UILabel>();
            text1.text = skill.skillParam.skill_cost.ToString();

            var icon2 = this.m_GameObjectList.FindByName("icon2").GetComponent<UISprite>();
            icon2.spriteName = "ico_small_element_" + (byte)skill.skillParam.sub_attribute;

            var icon3 = this.m_GameObjectList.FindByName("icon3").GetComponent<UISprite>();
            // The sprite index is sub_attribute's byte value plus 7: a value of 2 gives
            // "txt_param_9".
            icon3.spriteName = "txt_param_" + (byte)(7 + (byte)skill.skillParam.sub_attribute);

            var icon4 = this.m_GameObjectList.FindByName("icon4").GetComponent<UISprite>();
            icon4.spriteName = "ico_small_mark_" + (byte)skill.skillParam.mark_category;

            var icon5 = this.m_GameObjectList.FindByName("icon5").GetComponent<UISprite>();
            icon5.spriteName = "ico_small_tribe_" + (byte)skill.skillParam.species;

            var text2 = this.m_GameObjectList.FindByName("text2").GetComponent<UILabel>();
            text2.text = skill.skillParam.skill_desc_str_id;

            //詳細

            //スキルに登録してある進化状態のアイテム情報
            var item = new Item(skill.m_itemid);
            var info = new ItemInfo(skill.m_itemid);
            info.Evolution = skill.m_evolutionStage;
            info.Level = skill.m_itemlv;

            var m_GrpItemSkillObjectCode = this.m_GrpItemSkillObjectList.FindByName("text0").GetComponent<UILabel>();
            // The item section is filled from an Item built from the skill's item id.
            m_GrpItemSkillObjectCode.text = item.name_str_id;
            var m_GrpItemSkillObjectList = this.m_GrpItemSkillObjectList.FindByName("list0").GetComponent<Art_GameObjectList>();
            var m_GrpItemSkillObjectTex = m_GrpItemSkillObjectList.FindByName("icon0").GetComponent<UITexture>();
            m_GrpItemSkillObjectTex.mainTexture = G.dataloadManager.LoadAsItemIcon(skill.m_itemid);
            var m_GrpItemSkillObjectIcon = m_GrpItemSkillObjectList.FindByName("icon1").GetComponent<UISprite>();
            // The item's rarity chooses both the rarity icon and the star sprite.
            m_GrpItemSkillObjectIcon.spriteName = SpriteNameFormat.GetItemRarityIconName(item.rarity);
            var m_GrpItemSkillObjecStar = m_GrpItemSkillObjectList.FindByName("icon2").GetComponent<UISprite>();
            m_GrpItemSkillObjecStar.spriteName = string.Format("ico_starRankYerrow_{0}", item.rarity);
            var m_GrpItemSkillObjectSelect = m_GrpItemSkillObjectList.FindByName("icon3").GetComponent<UISprite>();
            // Joins both byte values: a sub_attribute of 2 and a mark_category of 1 give
            // "ico_skills_small_2_1".
            m_GrpItemSkillObjectSelect.spriteName = "ico_skills_small_" + (byte)skill.skillParam.sub_attribute + "_" + (byte)skill.skillParam.mark_category;
            var m_GrpItemSkillObjectLv = m_GrpItemSkillObjectList.FindByName("label0").GetComponent<UILabel>();
            // Shows the item level stored on the skill.
            m_GrpItemSkillObjectLv.text = skill.m_itemlv.ToString();

            // Played after every field is set, so the opening animation shows the complete
            // contents.
            this.m_GameObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();

		}
        /// <summary>
        /// スキル詳細Close
        /// </summary>
		public void CloseSkillDetail()
		{

            // The panel stays active while tween1 plays and is hidden only in its completion
            // callback.
            this.m_GameObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play(delegate
			{
                this.SetActive(false);
			});

		}
        /// <summary>
        /// クリーンアップ
        /// </summary>
		public void CleanUp()
		{
            // The group sits under the panel's node0, and it is removed first.
            G.g_stageTask.m_uiManager.remove(this.m_GrpItemSkill);
            G.g_stageTask.m_uiManager.remove(this.m_PnlSkillDetail);
		}
	}
}
