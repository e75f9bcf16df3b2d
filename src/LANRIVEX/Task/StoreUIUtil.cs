/*
 * Maps store types to the items they spend, to server category numbers and to saved per-tab read
 * times. Two private tables pair categories with types, one for exchange stores and one for
 * product stores. A pair of linear lookups searches them in either direction and falls back to
 * NONE or 0 when nothing matches. IsConsumeRealMoney rests on the product table, and the read-time
 * helpers index through StoreTabItems, whose order also sets StoreController's tab order.
 */
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Utils;
using UnityEngine;

namespace LANRIVEX.Task
{
    // ストア用のユーティリティクソクラス
    //
    public static class StoreUIUtil
    {
        private struct CategoryAndType
        {
            public int category;
            public eSTORE_TYPE type;
            public CategoryAndType(int category, eSTORE_TYPE type)
            {
                this.category = category;
                this.type = type;
            }
        }

        /// <summary>
        /// Tab order for the normal store; StoreController picks its default tab from it, and the
        /// read-time keys are built from these names.
        /// </summary>
        public static readonly List<eSTORE_TYPE> StoreTabItems = new List<eSTORE_TYPE>() {
            eSTORE_TYPE.BARGAIN,
            eSTORE_TYPE.STONE,
            eSTORE_TYPE.ACCESSORY_AND_MATERIAL,
        };

        public static int[] GetExchangeStoreCategorys()
        {
            return new int[] {
                Constants.STORE_EXCHANGE_STORE_CATEGORY_SPECIAL,
                Constants.STORE_EXCHANGE_STORE_CATEGORY_ACCESSORY,
                Constants.STORE_EXCHANGE_STORE_CATEGORY_ARENA,
                Constants.STORE_EXCHANGE_STORE_CATEGORY_GUILD,
            };
        }

        // タイプに対する消費アイテムを取得
        //
        public static uint GetConsumeItemId(eSTORE_TYPE type)
        {
            // Only ACCESSORY_AND_MATERIAL, ARENA and GUILD use store points; every other type,
            // including any unlisted one via default, spends free stone.
            switch (type)
            {
                case eSTORE_TYPE.BARGAIN:
                    return Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
                case eSTORE_TYPE.STONE:
                    return Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
                case eSTORE_TYPE.SPECIAL:
                    return Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
                case eSTORE_TYPE.ACCESSORY_AND_MATERIAL:
                    return Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_HERO;
                case eSTORE_TYPE.LIMITED:
                    return Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
                case eSTORE_TYPE.ARENA:
                    return Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_PVP;
                case eSTORE_TYPE.GUILD:
                    return Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_GUILD;
                default:
                    return Constants.STACKED_ITEM_MASTER_ID_FREE_STONE;
            }
        }
        /// <summary>
        /// Returns the type of the first pair with a matching category, or NONE when none matches.
        /// </summary>
        private static eSTORE_TYPE GetType(CategoryAndType[] pairData, int category)
        {
            for (int i = 0; i < pairData.Length; i++)
            {
                if (pairData[i].category == category)
                {
                    return pairData[i].type;
                }
            }
            return eSTORE_TYPE.NONE;
        }
        /// <summary>
        /// Reverse of GetType; it returns 0 when no pair matches, which IsConsumeRealMoney reads as
        /// absence.
        /// </summary>
        private static int GetCategory(CategoryAndType[] pairData, eSTORE_TYPE type)
        {
            for (int i = 0; i < pairData.Length; i++)
            {
                if (pairData[i].type == type)
                {
                    return pairData[i].category;
                }
            }
            return 0;
        }


        /// <summary>
        /// Built anew on every call, so each lookup allocates a fresh array.
        /// </summary>
        private static CategoryAndType[] ExchangePairData()
        {
            return new CategoryAndType[]{
                new CategoryAndType(Constants.STORE_EXCHANGE_STORE_CATEGORY_ACCESSORY, eSTORE_TYPE.ACCESSORY_AND_MATERIAL),
                new CategoryAndType(Constants.STORE_EXCHANGE_STORE_CATEGORY_ARENA, eSTORE_TYPE.ARENA),
                new CategoryAndType(Constants.STORE_EXCHANGE_STORE_CATEGORY_GUILD, eSTORE_TYPE.GUILD),
                new CategoryAndType(Constants.STORE_EXCHANGE_STORE_CATEGORY_SPECIAL, eSTORE_TYPE.SPECIAL),
            };
        }

        public static eSTORE_TYPE ExchangeCategoryToStoreType(int category)
        {
            return GetType(ExchangePairData(), category);
        }
        public static int StoreTypeToExchangeCategory(eSTORE_TYPE type)
        {
            return GetCategory(ExchangePairData(), type);
        }

        /// <summary>
        /// Product categories cover only LIMITED, STONE and BARGAIN; any other type maps to 0
        /// through GetCategory.
        /// </summary>
        private static CategoryAndType[] ProductPairData()
        {
            return new CategoryAndType[]{
                new CategoryAndType(Constants.STORE_STORE_CATEGORY_LIMITED, eSTORE_TYPE.LIMITED),
                new CategoryAndType(Constants.STORE_STORE_CATEGORY_NO_BONUS, eSTORE_TYPE.STONE),
                new CategoryAndType(Constants.STORE_STORE_CATEGORY_WITH_BONUS, eSTORE_TYPE.BARGAIN),
            };
        }

        public static eSTORE_TYPE ProductCategoryToStoreType(int category)
        {
            return GetType(ProductPairData(), category);
        }
        public static int StoreTypeToProductCategory(eSTORE_TYPE type)
        {
            return GetCategory(ProductPairData(), type);
        }


        // 消費アイテムの数を取得
        //
        public static uint GetConsumeItemCount(eSTORE_TYPE type)
        {
            // Stone-type items are counted from the user's total stone rather than the stacked
            // inventory.
            uint consumeItemMasterId = GetConsumeItemId(type);
            if (EtcItemData.IsStoneType(consumeItemMasterId))
            {
                return (uint)G.UserInfo.stone.GetTotalStone();
            }

            return G.StackedItemInventory.GetCount(consumeItemMasterId);
        }

        // 取引に関する情報を用います
        public static bool UseTradeInformation(eSTORE_TYPE type)
        {
            return IsConsumeRealMoney(type);
        }

        public static bool IsConsumeRealMoney(eSTORE_TYPE type)
        {
            // ARENA has no product pair, gets 0 and yields false; BARGAIN gets its product
            // category constant instead, so the result depends on that constant not being 0.
            return StoreTypeToProductCategory(type) != 0;
        }

        public static Texture GetLimitedStoreTexture(StoreItemData data)
        {
            // With no banner code, nothing is loaded and null is returned, so callers must handle
            // a missing texture.
            if (string.IsNullOrEmpty(data.MasterProductItem.BannerCodeNullable))
            {
                return null;
            }
            return G.dataloadManager.LoadAsTexture("HomeIcons/" + data.MasterProductItem.BannerCode);
        }

        /// <summary>
        /// ストアタブが最後に開かれた時間を取得
        /// </summary>
        public static List<int> LoadLastReadTimes()
        {
            // One entry per tab in StoreTabItems order, so index i matches StoreTabItems[i]; a tab
            // never saved loads as 0.
            List<int> lastReadTimes = new List<int>();
            for(int i = 0; i < StoreUIUtil.StoreTabItems.Count; i++)
            {
                lastReadTimes.Add(TerminalStorageParamator.Load(readTimeKeyHeader + StoreUIUtil.StoreTabItems[i].ToString(), 0));
            }

            return lastReadTimes;
        }

        /// <summary>
        /// ストアタブが最後に開かれた時間を保存
        /// </summary>
        public static void SaveLastReadTime(int index, int time)
        {
            // The key is the header plus the enum name, so index 1 writes store_read_STONE; an
            // index outside the tab list throws ArgumentOutOfRangeException.
            TerminalStorageParamator.Save(readTimeKeyHeader + StoreUIUtil.StoreTabItems[index].ToString(), time);
        }

        /// <summary>
        /// Prefix shared by load and save; changing it leaves every previously saved read time
        /// unreachable.
        /// </summary>
        private static readonly string readTimeKeyHeader = "store_read_";
    }
}
