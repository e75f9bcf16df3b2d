/*
 * Merges the gachas of one gacha type into a single tab's view data for the top UI. The nested
 * DataControl files each GachaData by view type into single, ten-draw and ticket slots, then
 * decides which slot backs each button. The properties derive prices, draw counts and affordable
 * counts from the consume item count and availability. DrawingSingle and DrawingMultiple forward
 * the chosen entry to the controller's callbacks. All AddData calls must come before Setup, which
 * loads textures from the representative entry.
 */
using System;
using UnityEngine;
using LANRIVEX.Api;

namespace LANRIVEX.Controller
{
	public class GachaTypeGroupData : IGachaViewData
	{
		private DataControl dataControl = new DataControl();
		/// <summary>
		/// Lower clamp for the number of draws in a multiple draw that does not use the free stone.
		/// </summary>
		private static readonly uint MonolithMultipleUnderLimitCount = 2;//モノリス何連10未満数
		/// <summary>
		/// Upper limit on the displayed count of possible draws.
		/// </summary>
		private static readonly uint drawingCountDisplayLimit = 999;

		public GachaTypeGroupData(System.Action<IGachaViewData> onSwitchTab, Action<GachaData> drawingStartSingle, Action<GachaData, byte> drawingStartMultiple)
		{
			SwitchTab = onSwitchTab;
			StartDrawingSingle = drawingStartSingle;
			StartDrawingMultiple = drawingStartMultiple;
		}

		public Texture DetailTexture
		{
			private set;
			get;
		}

		public Texture TabTexture
		{
			private set;
			get;
		}

		public string RecommendText
		{
			private set;
			get;
		}

		public System.Action<IGachaViewData> SwitchTab
		{
			private set;
			get;
		}

		private System.Action<GachaData> StartDrawingSingle
		{
			set;
			get;
		}

		private System.Action<GachaData, byte> StartDrawingMultiple
		{
			set;
			get;
		}

		public void AddData(GachaData data)
		{
			this.dataControl.AddData(data);
		}

		public void Setup()
		{
			SetupTextures();
		}

		public int GachaType
		{
			get
			{
				return this.dataControl.Deputy.GachaType;
			}
		}

		private void SetupTextures()
		{
			TabTexture = G.dataloadManager.LoadAsTexture(GetGachaTabTextureName(this.dataControl.Deputy.Master.TabCode));
			DetailTexture = G.dataloadManager.LoadAsTexture(GetGachaBannerTextureName(this.dataControl.Deputy.Master.BannerCode));
		}

		private string GetGachaTabTextureName(string tabName)
		{
			return string.Format("GachaIcons/Menus/{0}", tabName);
		}
		private string GetGachaBannerTextureName(string bannerName)
		{
			return string.Format("GachaIcons/Banners/{0}", bannerName);
		}

		public object GachaName
		{
			get
			{
				return "*** gacha name ***";
			}
		}

		public string MultipleConsumeItemIconName
		{
			get
			{
				return this.dataControl.Multiple.ConsumeItemIconName;
			}
		}

		public uint MultipleDrawingCount
		{
			get
			{
				// A non-stacked item logs an error and shows 0. The free stone shows
				// GACHA_MULTIPLE_NUM, and any other stacked item shows the clamped affordable
				// count.
				if (!this.dataControl.Multiple.Master.ConsumeItem.IsStackedItem)
				{
					TriLogger.LogE("Gacha ConsumeItem : do not support gacha other than a stacked item.");
					return 0;	
				}

				if (this.dataControl.Multiple.Master.ConsumeItem.Id == EtcItemData.Stone.IdForFree)
				{
					return Constants.GACHA_MULTIPLE_NUM;
				}
				return this.MultipleFreeGachaCount;
			}
		}

		/// <summary>
		/// 表示以外のモノリスガチャ連数
		/// </summary>
		private uint MultipleFreeGachaCount
		{
			get
			{
				var pureMultipleDrawingPossibilityCount = PureMultipleDrawingPossibilityCount;
				// Affordable draws are clamped between 2 and GACHA_MULTIPLE_NUM. With a count of 1
				// and 5 available this gives 5 when GACHA_MULTIPLE_NUM is at least 5, while 0 or 1
				// available still gives 2.
				return (uint)Mathf.Clamp((int)pureMultipleDrawingPossibilityCount, MonolithMultipleUnderLimitCount, Constants.GACHA_MULTIPLE_NUM );
			}
		}

		public uint MultipleDrawingPrice
		{
			get
			{
				// For the free stone, the master count is the price of the whole multiple draw.
				// Other items cost the count times the clamped draw number, for example 3 × 4 =
				// 12.
				if ( this.dataControl.Multiple.Master.ConsumeItem.Id == EtcItemData.Stone.IdForFree)
				{
					return (uint)this.dataControl.Multiple.Master.ConsumeItem.Count;
				}
				return (uint)(this.dataControl.Multiple.Master.ConsumeItem.Count* MultipleFreeGachaCount);
			}
		}

		public uint MultipleDrawingPossibilityCount
		{
			get
			{
				// A zero price returns 0 instead of dividing. Otherwise the result is integer
				// division, so 25 available at a price of 12 gives 2.
				if (MultipleDrawingPrice == 0)
				{
					return 0;
				}
				else
				{
					return this.dataControl.Multiple.ConsumeItemAvailability / MultipleDrawingPrice;
				}
			}
		}
		//丸  モノリスで何連出来るか
		private uint PureMultipleDrawingPossibilityCount
		{
			get
			{
				return (uint)(this.dataControl.Multiple.ConsumeItemAvailability / this.dataControl.Multiple.Master.ConsumeItem.Count);
			}
		}

		public uint MultipleDrawingPossibilityDisplayCount
		{
			get
			{
				// For example, 1500 possible draws is shown as 999.
				return Math.Min(drawingCountDisplayLimit, MultipleDrawingPossibilityCount);
			}
		}

		public string SingleConsumeItemIconName
		{
			get
			{
				return this.dataControl.Single.ConsumeItemIconName;
			}
		}

		public uint SingleDrawingCount
		{
			get
			{
				return 1;
			}
		}

		public uint SingleDrawingPrice
		{
			get
			{
				return (uint)this.dataControl.Single.Master.ConsumeItem.Count;
			}
		}

		public uint SingleDrawingPossibilityCount
		{
			get
			{
				return (uint)(this.dataControl.Single.ConsumeItemAvailability / this.dataControl.Single.Master.ConsumeItem.Count);
			}
		}

		public uint SingleDrawingPossibilityDisplayCount
		{
			get
			{
				return Math.Min(drawingCountDisplayLimit, SingleDrawingPossibilityCount);
			}
		}

		public bool IsActiveAlert
		{
			get
			{
				return SingleDrawingPossibilityCount != 0;
			}
		}

		public bool IsLockSingleButton
		{
			get
			{
				if (!this.dataControl.Single.IsEnable)
				{
					return true;
				}
				// A stone gacha never locks on price here, leaving the shortage to the check in
				// GachaDrawingCheckTransition.
				if (this.dataControl.Single.IsStoneGacha)
				{
					return false;
				}
				return this.dataControl.Single.ConsumeItemAvailability < this.dataControl.Single.Master.ConsumeItem.Count;
			}
		}

		public bool IsLockMultipleButton
		{
			get
			{
				if (!this.dataControl.Multiple.IsEnable)
				{
					return true;
				}
				if (this.dataControl.Multiple.IsStoneGacha)
				{
					return false;
				}
				// The button stays locked unless at least two draws are affordable, matching the
				// lower clamp of 2. With a count of 1, having 2 unlocks it and having 1 keeps it
				// locked.
				return this.dataControl.Multiple.ConsumeItemAvailability / this.dataControl.Multiple.Master.ConsumeItem.Count <= 1;
			}
		}

		public string ConsumeItemIconName
		{
			get
			{
				return this.dataControl.Multiple.ConsumeItemIconName;
			}
		}

		public uint ConsumedItemAvailability
		{
			get
			{
				return this.dataControl.Multiple.ConsumeItemAvailability;
			}
		}

		public bool IsEnable
		{
			get
			{
				// The group counts as enabled when either button's entry is in session.
				return this.dataControl.Single.InSession || this.dataControl.Multiple.InSession;
			}
		}

		public bool ScheduleHasValue
		{
			get
			{
				GachaInfo info = this.dataControl.Deputy.Master;
				// A schedule needs both a start and an end. A missing value reads as 0 in the two
				// properties below.
				return info.StartAtNullable != null && info.EndAtNullable != null;
			}
		}

		public int ScheduleStartAt
		{
			get
			{
				GachaInfo info = this.dataControl.Deputy.Master;
				return info.StartAtNullable ?? 0;
			}
		}
		public int ScheduleEndAt
		{
			get
			{
				GachaInfo info = this.dataControl.Deputy.Master;
				return info.EndAtNullable ?? 0;
			}
		}

		public void DrawingSingle()
		{
			StartDrawingSingle(this.dataControl.Single);
		}

		public void DrawingMultiple()
		{
			byte drawCount = 0;
			// A ten-draw entry sends drawCount 1, so the availability check in
			// GachaDrawingCheckTransition compares against its master count once. Other entries
			// send the clamped count.
			if (this.dataControl.Multiple.Master.ViewType == Constants.GACHA_VIEW_TYPE_MULTIPLE10)
			{
				drawCount = 1;
			}
			else
			{
				drawCount = (byte)MultipleFreeGachaCount;
			}
			StartDrawingMultiple(this.dataControl.Multiple, drawCount);
		}

		private class DataControl
		{
			/// <summary>
			/// Each slot keeps the last entry added with its view type; an unsupported view type is
			/// only logged.
			/// </summary>
			private GachaData realSingle;
			private GachaData realMultiple;
			private GachaData realTicket;

			public DataControl()
			{

			}

			public void AddData(GachaData data)
			{
				if (data.Master.ViewType == Constants.GACHA_VIEW_TYPE_SINGLE)
				{
					this.realSingle = data;
				}
				else if (data.Master.ViewType == Constants.GACHA_VIEW_TYPE_MULTIPLE10)
				{
					this.realMultiple = data;
				}
				else if (data.Master.ViewType == Constants.GACHA_VIEW_TYPE_TICKET)
				{
					this.realTicket = data;
				}
				else
				{
					TriLogger.LogE("Gacha ViewType unsupported : " + data.Master.ViewType);
				}
			}

			public GachaData Single
			{
				get
				{
					// A ticket that can be drawn takes over the single button.
					if (this.realTicket != null && this.realTicket.CanDrawing)
					{
						return this.realTicket;
					}
					else
					{
						return this.realSingle;
					}
				}
			}

			public GachaData Multiple
			{
				get
				{
					if (this.realMultiple != null)
					{
						return this.realMultiple;
					}
					// Without a ten-draw entry, the multiple button uses the same entry as the
					// single button.
					return this.Single;
				}
			}

			public GachaData Deputy
			{
				get
				{
					// The representative entry prefers the single, then the ten-draw, then the
					// ticket.
					if (this.realSingle != null)
					{
						return this.realSingle;
					}
					else if (this.realMultiple != null)
					{
						return this.realMultiple;
					}
					return this.realTicket;
				}
			}
		}
	}
}
