/*
 * Shows an equipment detail panel as rows of status comparisons plus level and evolution text.
 * While the layout list is set up, each of the three status groups gets one
 * ItemStatusParamViewComponent per status, keyed by status type, and the evolution group is stored
 * for later text. One SetData overload previews equipping an item on a character, comparing total
 * status before and after; the other compares an item's own status with and without jewel effects.
 * Both write the level as current over the maximum for the current evolution, and the evolution as
 * a 1-based stage over the maximum.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using static LANRIVEX.Tables.Item;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


    public class EquipDetailComponent : GameObjectListComponentBase
    {

        /// <summary>
        /// Set only from the list5 object; both SetData overloads write its labels.
        /// </summary>
        private Art_GameObjectList evolution = null;	// このオブジェクトに含まれるグループ


        /// <summary>
        /// One view per status; SetData updates every entry, so only statuses registered here are
        /// shown.
        /// </summary>
        private Dictionary<eStatus, ItemStatusParamViewComponent> statusViews = new Dictionary<eStatus, ItemStatusParamViewComponent>();

        public static GameObject Prefab
        {
            // Loads from Resources on each access; null if the asset is missing or is not a
            // GameObject.
            get { return Resources.Load("UI/Common/Component/pre_Grp_equipDetail") as GameObject; }
        }

        protected override void SetupByGameObjectData(GameObjectData obj)
        {
            base.SetupByGameObjectData(obj);
            switch (obj.name)
            {
                case "list0":
                    Art_GameObjectList statusA = obj.obj.GetComponent<Art_GameObjectList>();
                    SetupParamView(eStatus.HP, statusA.FindByName("list0"));
                    SetupParamView(eStatus.Attack, statusA.FindByName("list1"));
                    SetupParamView(eStatus.Defense, statusA.FindByName("list2"));
                    SetupParamView(eStatus.Accuracy, statusA.FindByName("list3"));
                    SetupParamView(eStatus.Evasion, statusA.FindByName("list4"));
                    SetupParamView(eStatus.Critical, statusA.FindByName("list5"));
                    SetupParamView(eStatus.Technique, statusA.FindByName("list6"));
                    statusA.FindByName("text0").GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105556, 1);
                    break;
                case "list1":
                    Art_GameObjectList statusB = obj.obj.GetComponent<Art_GameObjectList>();
                    SetupParamView(eStatus.Fire, statusB.FindByName("list0"));
                    SetupParamView(eStatus.Water, statusB.FindByName("list1"));
                    SetupParamView(eStatus.Tree, statusB.FindByName("list2"));
                    SetupParamView(eStatus.Light, statusB.FindByName("list3"));
                    SetupParamView(eStatus.Dark, statusB.FindByName("list4"));
                    break;
                case "list4":
                    Art_GameObjectList statusC = obj.obj.GetComponent<Art_GameObjectList>();
                    SetupParamView(eStatus.Blood, statusC.FindByName("list0"));
                    SetupParamView(eStatus.Poison, statusC.FindByName("list1"));
                    SetupParamView(eStatus.Sleep, statusC.FindByName("list2"));
                    SetupParamView(eStatus.Stun, statusC.FindByName("list3"));
                    SetupParamView(eStatus.Vaporize, statusC.FindByName("list4"));
                    SetupParamView(eStatus.StatusDown, statusC.FindByName("list5"));
                    SetupParamView(eStatus.ElementDown, statusC.FindByName("list6"));
                    SetupParamView(eStatus.BlockHeal, statusC.FindByName("list7"));
                    statusC.FindByName("text0").GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105557, 1);
                    break;
                case "list5":
                    evolution = obj.GetComponent<Art_GameObjectList>();
                    obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105560, 1);

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds the view to the given row at runtime; registering a status twice keeps the latest
        /// view.
        /// </summary>
        private void SetupParamView(eStatus type, GameObject obj)
        {
            ItemStatusParamViewComponent comp = obj.AddComponent<ItemStatusParamViewComponent>();
            comp.Initialize(type);
            statusViews[type] = comp;
        }

        public void SetData(LANRIVEX.Utils.Equipment.RegionSlot regionSlot, ItemInfo afterItem, eCLASS classcode)
        {
            // Requires a character whose ClassCode matches classcode; otherwise FirstOrDefault
            // gives null and the Clone call fails.
            var targetChara = G.charactersEquipmentInfo.FirstOrDefault(equip => (eCLASS)equip.ClassCode == classcode).Clone();
            var beforeBareStatus = targetChara.GetTotalStatus();
            // Only afterChara receives the Equip call; a null afterItem passes Id 0 for the slot.
            var afterChara = targetChara.Clone();
            afterChara.Equipment.Equip(regionSlot, (afterItem != null) ? afterItem.Id : 0uL);
            var afterBareStatus = afterChara.GetTotalStatus();
            foreach (var pair in statusViews)
            {
                // UpDown compares character totals; the item-only overload uses Diff instead.
                pair.Value.ShowDiffCompare(beforeBareStatus, afterBareStatus, ItemStatusParamViewComponent.ViewType.UpDown);
            }
            // Evolution text is updated only when an item is given; with a null item the labels
            // keep their previous text.
            if (afterItem != null)
            {
                // When the item is already equipped on this character, it is swapped on
                // targetChara with the id currently in regionSlot, after the status comparison has
                // been shown.
                if (targetChara.Equipment.IsEquipedItem(afterItem.Id))
                {
                    ulong beforeEquipedId = targetChara.Equipment.Get(regionSlot);
                    targetChara.Equipment.Swap(beforeEquipedId, afterItem.Id);
                }
                //進化情報を表示
                evolution.FindByName("text1").GetComponent<UILabel>().text = LANRIVEX.Tables.String.Format(105565, afterItem.Level.ToString(), afterItem.GetMaxLevelCurrentEvolve().ToString());
                // Evolution is shown plus one, so an item with Evolution 0 reads as stage 1.
                evolution.FindByName("text2").GetComponent<UILabel>().text = LANRIVEX.Tables.String.Format(105565, (afterItem.Evolution + 1).ToString(), afterItem.GetMaxEvolveCount().ToString());
            }
        }


        public void SetData(ItemInfo currentItem)
        {
            // Compares the item alone, with no character: status at its current level versus the
            // same status with jewel effects.
            var beforeBareStatus = currentItem.CurrentLevelStatus(false);
            var afterjewelEffectStatus = currentItem.CurrentLevelStatusWithJewelEffect();
            foreach (var pair in statusViews)
            {
                pair.Value.ShowDiffCompare(beforeBareStatus, afterjewelEffectStatus, ItemStatusParamViewComponent.ViewType.Diff);
            }

            //進化情報を表示
            evolution.FindByName("text1").GetComponent<UILabel>().text = LANRIVEX.Tables.String.Format(105565, currentItem.Level.ToString(), currentItem.GetMaxLevelCurrentEvolve().ToString());
            evolution.FindByName("text2").GetComponent<UILabel>().text = LANRIVEX.Tables.String.Format(105565, (currentItem.Evolution + 1).ToString(), currentItem.GetMaxEvolveCount().ToString());
        }
    }
