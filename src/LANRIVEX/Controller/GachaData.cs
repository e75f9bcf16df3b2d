/*
 * Wraps one gacha master record and derives from it, plus global user state, whether the gacha can
 * be drawn. CanDrawing combines IsEnable, which checks the session window and purchase limit, with
 * ConsumeItemAvailability, which is how many of the cost item the player holds. Only stacked items
 * are supported as a cost; any other kind logs an error and yields zero availability or false.
 */
using System;
using LANRIVEX.Api;

namespace LANRIVEX.Controller
{
	public class GachaData
	{
		public GachaData(GachaInfo info)
		{
			Master = info;
		}

		public GachaInfo Master { get; private set; }

		/// <summary>ガチャ購入に使用できるアイテム・石の個数 </summary>
		public uint ConsumeItemAvailability
		{
			get
			{
				//2015-04-06 ガチャ購入に使えるのは、スタックアイテムのみ。
				if ( ! Master.ConsumeItem.IsStackedItem)
				{
					TriLogger.LogE("Gacha ConsumeItem : do not support gacha other than a stacked item.");
					return 0;
				}

				// The free-stone id maps to the combined stone total; any other stacked item id is
				// looked up in the stacked item inventory.
				uint ret = 0;

				//無料の場合は有料＋無料の石の数を表示
				if (Master.ConsumeItem.Id == (int)EtcItemData.Stone.IdForFree)
				{
					ret = (uint)G.UserInfo.stone.GetTotalStone();
				}
				else
				{
					ret = G.StackedItemInventory.GetCount((uint)Master.ConsumeItem.Id);
				}

				return ret;
			}
		}

		/// <summary>ガチャの実施期間内であるかどうか </summary>
		public bool InSession
		{
			get
			{
				int now;
				// The window is checked only when both start and end exist; with either missing
				// the gacha counts as always in session. The window is half-open in Unix seconds:
				// StartAt 100 and EndAt 200 give true at now 100 and false at now 200.
				if (Master.StartAtNullable.HasValue == true && Master.EndAtNullable.HasValue == true)
				{
					now = (int)DateTimeExtensions.DateTimeToUnixTime(G.gameDateTime.Now);
					if (Master.StartAt <= now &&
						Master.EndAt > now)
					{
						//ガチャ開催期間中
					}
					else
					{
						//ガチャ開催期間外
						return false;
					}
				}
				return true;
			}
		}

		public bool IsEnable
		{
			get
			{
				if (!InSession)
				{
					return false;
				}
				else
				{
					// An unlimited limit type skips the remaining-count check entirely.
					if (Master.LimitType == Constants.STORE_LIMIT_TYPE_UNLIMITED)
					{
						return true;
					}

					if (Master.RemainingCount == 0)
					{
						//購入制限数
						return false;
					}
				}

				return true;
			}
		}

		public bool IsStoneGacha
		{
			get
			{
				//2015-04-06 ガチャ購入に使えるのは、スタックアイテムのみ。
				if ( ! Master.ConsumeItem.IsStackedItem)
				{
					TriLogger.LogE("Gacha ConsumeItem : do not support gacha other than a stacked item.");
					return false;
				}
				return EtcItemData.IsStoneType((uint)Master.ConsumeItem.Id) || EtcItemData.IsTicketType((uint)Master.ConsumeItem.Id);
			}
		}

		/// <summary>ガチャを回せるかどうか </summary>
		public bool CanDrawing
		{
			get
			{
				// A cost of 5 with 3 available gives false; a non-stacked cost item has
				// availability 0, so it fails unless its count is 0.
				return IsEnable && Master.ConsumeItem.Count <= ConsumeItemAvailability;
			}
		}


		/// <summary>消費アイテムのアイコン名 </summary>
		public string ConsumeItemIconName
		{
			get
			{
				//2015-04-06 ガチャ購入に使えるのは、スタックアイテムのみ。
				if (!Master.ConsumeItem.IsStackedItem)
				{
					return string.Empty;
				}

				return EtcItemData.UIIcon.ConsumeItemIconName((uint)Master.ConsumeItem.Id);
			}
		}


		public int GachaType
		{
			get
			{
				return this.Master.GachaType;
			}
		}
	}
}
