using System;
using System.Collections.Generic;
using LANRIVEX.Api;


namespace LANRIVEX.Task
{
    /// <summary>
    /// Store item data to provide each screen.
    /// </summary>
    public class StoreItemData
    {
        #region Provide properties

        /// <summary>
        /// Gets an item name.
        /// </summary>
        public string Name { get; private set; }


        /// <summary>
        /// Gets it is a package.
        /// </summary>
        public bool IsPackage { get; private set; }


        /// <summary>
        /// Gets an additional description of package.
        /// </summary>
        public string PackageExplanation { get; private set; }


        /// <summary>
        /// Gets a stone item kind for the price.
        /// </summary>
        public uint ConsumeItemId { get; private set; }


        /// <summary>
        /// Gets the price.
        /// </summary>
        public uint Price { get; private set; }


        /// <summary>
        /// Gets it is a NEW item.
        /// </summary>
        public bool IsNew { get; private set; }


        /// <summary>
        /// Gets it is a HOT item.
        /// </summary>
        public bool IsHot { get; private set; }


        /// <summary>
        /// Gets a buy limit count.
        /// </summary>
        public uint BuyLimit { get; private set; }


        /// <summary>
        /// Gets a buy limit type.
        /// </summary>
        public int BuyLimitType { get; private set; }


        /// <summary>
        /// Gets an end of sale.
        /// </summary>
        public DateTime? EndOfSaleTime { get; private set; }


        /// <summary>
        /// Gets a rest count.
        /// </summary>
        public uint RestCount { get; private set; }


        /// <summary>
        /// Gets a bonus count.
        /// </summary>
        public uint BonusCount { get; private set; }


        /// <summary>
        /// Gets it is a sold out status.
        /// </summary>
        public bool IsSoldOut { get { return (BuyLimitType != Constants.STORE_LIMIT_TYPE_UNLIMITED) && (RestCount == 0); } }


        /// <summary>
        /// Gets it is  a resale target.
        /// </summary>
        public bool IsResaleInformation { get { return IsSoldOut && ResaleTime.HasValue; } }


        /// <summary>
        /// Gets a resale information date time.
        /// </summary>
        public DateTime? ResaleTime { get; private set; }


        /// <summary>
        /// Gets items in a package.
        /// </summary>
        public List<PackageItem> PackageItems { get; private set; }


        /// <summary>
        /// Gets a single item; For non package item.
        /// </summary>
        public PackageItem SingleItem { get { return PackageItems[0]; } }


        /// <summary>
        /// Gets last update time.
        /// </summary>
        public int UpdateAt { get; private set; }


        /// <summary>
        /// Gets origin ExchangeStoreLineup instance.
        /// </summary>
        public ExchangeStoreLineup MasterExchangeItem { get; private set; }


        /// <summary>
        /// Gets origin Product instance.
        /// </summary>
        public Product MasterProductItem { get; private set; }
        #endregion


        #region Internal structure
        /// <summary>
        /// Package item functions.
        /// </summary>
        public class PackageItem
        {
            #region Constructors
            /// <summary>
            /// Exactly one of Item, Stack or Jewel is set, chosen in this order. If the server item
            /// matches none of the three kinds, all three stay null and both counts stay 0.
            /// </summary>
            public PackageItem(MasterAbstractItem itemFromSV)
            {
                if (itemFromSV.IsItem)
                {
                    SetupForItem((uint)itemFromSV.Id, (uint)itemFromSV.Count, 0);
                }
                else if (itemFromSV.IsStackedItem)
                {
                    SetupForStack((uint)itemFromSV.Id, (uint)itemFromSV.Count, 0);
                }
                else if (itemFromSV.IsJewelItem)
                {
                    SetupForJewel((ushort)itemFromSV.Id, (uint)itemFromSV.Count, 0);
                }
            }


            /// <summary>
            /// A gem product is stored as one stacked stone entry under Stone.IdForFree. The paid
            /// gems go in BasicCount and the free gems in BonusCount, so one entry carries both
            /// amounts.
            /// </summary>
            public PackageItem(uint chargedStone, uint freeStone)
            {
                SetupForStack(EtcItemData.Stone.IdForFree, chargedStone, freeStone);
            }
            #endregion


            #region Provide properties
            /// <summary>
            /// Gets a equipment type item. If not, is null.
            /// </summary>
            public ItemInfo Item { get; private set; }


            /// <summary>
            /// Gets a stacked item. If not, is null.
            /// </summary>
            public StackedItemInfo Stack { get; private set; }


            /// <summary>
            /// Gets a jewel item. If not, is null.
            /// </summary>
            public JewelInfo Jewel { get; private set; }


            /// <summary>
            /// Gets a paid count.
            /// </summary>
            public uint BasicCount { get; private set; }


            /// <summary>
            /// Gets a free count.
            /// </summary>
            public uint BonusCount { get; private set; }
            #endregion


            #region Static calculation functions
            // These are all to make ItemInfo instances, IDs and counts. 

            /// <summary>
            /// Setup for a equipment type item.
            /// </summary>
            /// <param name="id">A equipment type item ID</param>
            /// <param name="basicCount">A paid count.</param>
            /// <param name="bonusCount">A free count.</param>
            public void SetupForItem(uint id, uint basicCount, uint bonusCount)
            {
                // The equipment item is built from its id only, and its counts are kept
                // separately.
                Item = new ItemInfo((uint)id);

                SetItemCount(basicCount, bonusCount);
            }


            /// <summary>
            /// Setup for a stacked item.
            /// </summary>
            /// <param name="id">A stacked item ID</param>
            /// <param name="basicCount">A paid count.</param>
            /// <param name="bonusCount">A free count.</param>
            public void SetupForStack(uint id, uint basicCount, uint bonusCount)
            {
                // The stacked info is built with a count of 0. The amounts live only in BasicCount
                // and BonusCount.
                Stack = new StackedItemInfo((uint)id, 0);

                SetItemCount(basicCount, bonusCount);
            }

            /// <summary>
            /// Setup for a jewel  item.
            /// </summary>
            /// <param name="id">A jewel  item ID</param>
            /// <param name="basicCount">A paid count.</param>
            /// <param name="bonusCount">A free count.</param>
            public void SetupForJewel(ushort id, uint basicCount, uint bonusCount)
            {
                // The jewel is built from fixed values apart from its id. The amounts are held in
                // the counts, not in JewelInfo.
                Jewel = new JewelInfo(0, id, 1, 0);

                SetItemCount(basicCount, bonusCount);
            }


            private void SetItemCount(uint basicCount, uint bonusCount)
            {
                BasicCount = basicCount;
                BonusCount = bonusCount;
            }
            #endregion
        }
        #endregion


        /// <summary>
        /// Constructor by exchange item (for stack). 
        /// </summary>
        /// <param name="exchangeItem">The ExchangeStoreLineup instance.</param>
        public StoreItemData(ExchangeStoreLineup exchangeItem)
        {
            // The error is only logged. Construction still goes on and reads Id and Count from the
            // currency item as if it were stacked.
            if (!exchangeItem.CurrencyItem.IsStackedItem)
            {
                TriLogger.LogE("Store CurrencyItem type : do not cope other than a stacked item");
            }

            // name
            Name = exchangeItem.Item.ItemName;

            // package is nothing
            IsPackage = false;
            // Exchange items never have a package text, so the value is empty rather than null.
            PackageExplanation = string.Empty;

            // price
            ConsumeItemId = (uint)exchangeItem.CurrencyItem.Id;
            // The price is the count of the currency stack, and ConsumeItemId names which stack is
            // spent.
            Price = (uint)exchangeItem.CurrencyItem.Count;

            // ribbon
            if (exchangeItem.RibbonNullable != null)
            {
                // A ribbon value that equals neither constant leaves both flags false. The two
                // flags are never both true.
                IsNew = (exchangeItem.Ribbon == Constants.STORE_RIBBON_NEW_RIBBON);
                IsHot = (exchangeItem.Ribbon == Constants.STORE_RIBBON_HOT_RIBBON);
            }
            else
            {
                IsNew = false;
                IsHot = false;
            }

            // limit
            BuyLimit = (uint)exchangeItem.LimitCount;
            // EndAt is converted only when EndAtNullable is present. Without it there is no sale
            // end.
            EndOfSaleTime = exchangeItem.EndAtNullable == null ? (DateTime?)null : exchangeItem.EndAt.UnixTimeToDateTime();
            BuyLimitType = exchangeItem.LimitType;

            // restock
            ResaleTime = exchangeItem.ResellAtNullable == null ? (DateTime?)null : exchangeItem.ResellAt.UnixTimeToDateTime();
            // IsSoldOut reads RestCount only when BuyLimitType is not unlimited. A 0 here means
            // sold out only for limited items.
            RestCount = (uint)exchangeItem.RemainingCount;

            // add count
            BonusCount = 0; //It haven't add count for exchange

            // package item
            PackageItems = new List<PackageItem>();
            // A list with exactly one entry, so SingleItem returns the exchanged item.
            PackageItems.Add(new PackageItem(exchangeItem.Item));

            // last 
            UpdateAt = exchangeItem.UpdatedAt;
            // Only one origin is set per instance, so MasterProductItem stays null here.
            MasterExchangeItem = exchangeItem;
        }


        /// <summary>
        /// Constructor by product item.
        /// </summary>
        /// <param name="productItem">The Product instance.</param>
        public StoreItemData(Product productItem)
        {
            // name
            Name = productItem.Name;

            // package item?
            IsPackage = IsPackagedItemType(productItem.StoreCategory);
            // The description is kept for every product, including non-package ones.
            PackageExplanation = productItem.Description;


            // price
            ConsumeItemId = 0;
            // Product prices have no consume item, so ConsumeItemId is 0 here.
            Price = (uint)productItem.Price;


            // ribbon
            if (productItem.RibbonNullable != null)
            {
                // Same ribbon rule as the exchange constructor: only the NEW and HOT constants set
                // a flag.
                IsNew = (productItem.Ribbon == Constants.STORE_RIBBON_NEW_RIBBON);
                IsHot = (productItem.Ribbon == Constants.STORE_RIBBON_HOT_RIBBON);
            }
            else
            {
                IsNew = false;
                IsHot = false;
            }


            // limit
            BuyLimit = (uint)productItem.LimitCount;
            EndOfSaleTime = productItem.EndAtNullable == null ? (DateTime?)null : productItem.EndAt.UnixTimeToDateTime();
            BuyLimitType = productItem.LimitType;


            // restock
            ResaleTime = productItem.ResellAtNullable == null ? (DateTime?)null : productItem.ResellAt.UnixTimeToDateTime();
            // Same rule as above: a 0 counts as sold out only when the limit type is not
            // unlimited.
            RestCount = (uint)productItem.RemainingCount;


            // add count
            BonusCount = (uint)productItem.BonusItems.Count;


            // package item
            PackageItems = new List<PackageItem>();
            // This gem entry is always added first, so SingleItem (index 0) reads the gem amounts
            // even for packages. Bonus items follow from index 1.
            PackageItems.Add(new PackageItem((uint)productItem.Charged, (uint)productItem.Free));
            // Bonus items become entries only for package categories. BonusCount above counts
            // BonusItems whether or not they are added here.
            if (IsPackage)
            {
                foreach (var itemFromSV in productItem.BonusItems)
                {
                    PackageItems.Add(new PackageItem(itemFromSV));
                }
            }


            // last
            UpdateAt = productItem.UpdatedAt;
            // MasterExchangeItem stays null for product-built data.
            MasterProductItem = productItem;
        }


        private static bool IsPackagedItemType(int productType)
        {
            // Only the LIMITED and WITH_BONUS categories count as packages. Every other category
            // is shown as a single item.
            if (productType == Constants.STORE_STORE_CATEGORY_LIMITED ||
                productType == Constants.STORE_STORE_CATEGORY_WITH_BONUS)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Is it last read time older and a HOT or NEW item?
        /// </summary>
        /// <param name="lastReadTime">Last read time.</param>
        /// <returns>To show a NEW or HOT mark.</returns>
        public bool IsAlertTarget(int lastReadTime)
        {
            // An item with no NEW or HOT ribbon never alerts, however recent its update.
            if (!IsNew && !IsHot)
            {
                return false;
            }

            // The comparison is strict, so an update at the same time as the last read does not
            // alert. For example, with UpdateAt 100, a lastReadTime of 100 gives false and 99
            // gives true.
            return (lastReadTime < UpdateAt);
        }
    }
}
