/*
 * Drives the gacha screen: it builds the altar scene and UI, loads the active gacha list and
 * pickup data from the server, and runs draws through to the result animation. Server gachas are
 * sorted by tab order and merged per gacha type into GachaTypeGroupData entries, whose tab and
 * draw callbacks lead back into this controller. A draw passes through GachaDrawingCheckTransition
 * and then a lot request. On completion it updates stones, stacked items and user items, and
 * PlayResult hides the UI, waits for the direction, reloads the list and reopens the top UI.
 * MakeUI must run before Open, which plays the altar animation that MakeUI creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX.Controller
{
	public class GachaController
	{
	    private UIManager uiManager;
		private GameObject gachaWorldRoot;

		private GachaAltarComponent altarAnimation;
		private GachaProducer producer;
		private GachaTopUIController topUIController;
		private GachaPlayerModelHolder pickupDataHolder;

		/// <summary>
		/// Set by DrawingGacha and cleared by PlayResult once the direction ends. PlayResult reads
		/// it to pick the stone or other direction, and ApiGachaLotError falls back to the first
		/// open type when it is null.
		/// </summary>
		private GachaData drawingGachaInfo;
		private List<int> tabSortOrder;
		/// <summary>
		/// While false, PlayResult enters production mode before the direction starts.
		/// SetNormalMode resets it to false.
		/// </summary>
		private bool IsContinueDrawing = false;

		/// <summary>
		/// Types still awaiting a pickup response, in request order. The head is always the type of
		/// the single request in flight.
		/// </summary>
		List<int> requestGachaTypeQueue;
		/// <summary>
		/// One entry per gacha type, in the order the types first appear in the sorted list. Entry
		/// 0 is the fallback in GetGachaInfoFromType.
		/// </summary>
		private readonly List<IGachaViewData> contentInfoList = new List<IGachaViewData>();

		//生成
		public GachaController()
		{
			// The root is created first because pickupDataHolder takes it in its constructor.
			this.gachaWorldRoot = new GameObject("GachaWorldRoot");

			this.producer = new GachaProducer();
			this.producer.Initialize();

			this.topUIController = new GachaTopUIController();
			this.pickupDataHolder = new GachaPlayerModelHolder(this.gachaWorldRoot);

			SetupTabOrderTable();
		}

		public void SetActiveGachaList(List<GachaInfo> activeGachaList)
		{
			// The list is rebuilt from scratch on each call, and entries sharing a GachaType are
			// merged into one group, so a single and a ten-draw entry of one type share a tab.
			this.contentInfoList.Clear();

			foreach(GachaInfo info in activeGachaList)
			{
				GachaTypeGroupData groupData = this.contentInfoList.Find(item => item.GachaType == info.GachaType) as GachaTypeGroupData;
				if (groupData == null)
				{
					groupData = new GachaTypeGroupData(OnSwitchTab, DrawingSingleGacha, DrawingMultipleGacha);
					this.contentInfoList.Add(groupData);
				}
				groupData.AddData(new GachaData(info));
			}	

			// Setup runs only after every entry has been added, because it loads textures from the
			// group's representative entry.
			this.contentInfoList.ForEach(item =>
			{
				GachaTypeGroupData groupData = item as GachaTypeGroupData;
				groupData.Setup();
			});
		}

		public void OnLateUpdate()
		{
			this.pickupDataHolder.OnLateUpdate();
		}

		/// <summary>
		/// UiMovie_Gacha/UiMovie_Gacha.prefabをロードしuimanagerを作成する
		/// </summary>
		public void MakeUI()
		{
			this.uiManager = new UIManager();

            //祭壇アニメーション読み込み + 作成
            GameObject obj = (Resources.Load("UiMovie/UiMovie_Gacha_00/UiMovie_Gacha_00") as GameObject);
            GameObject temp = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;

            temp.transform.SetParentAndReset(this.gachaWorldRoot.transform);
            this.altarAnimation = temp.AddComponent<GachaAltarComponent>();
            this.producer.SetAltarAnimation(this.altarAnimation);

			this.producer.MakeUI(this.uiManager, gachaWorldRoot.transform);
			this.topUIController.MakeUI(this.uiManager);
		}

		private IGachaViewData GetGachaInfoFromType(int gachaType)
		{
			// Returns null only when there are no groups. An unknown type gets the first group
			// instead.
			if (this.contentInfoList.Count == 0)
			{
				return null;
			}

			IGachaViewData info = this.contentInfoList.Find(item =>item.GachaType == gachaType);
			if (info == null)
			{
				info = this.contentInfoList[0];//(先頭)初期値を返す
			}

			return info;
		}

		private List<GachaPlayerModelHolder.ModelAndItem> GetPickup(int gachaType)
		{
			return this.pickupDataHolder.Get(gachaType);
		}

		/// <summary>
		/// 開く前にUIが操作される可能性も踏まえ、表示させます。
		/// 前処理として、ガチャ情報を入れ、ガチャ情報をもとにUIを表示させます。
		/// </summary>
		public void Open()
		{
			this.altarAnimation.PlayAnimation(GachaAltarComponent.eANIMATION.Standby, null);

			int defaultOpenType = this.GetFirstOpenGachaType();
			this.OpenTopUIComponent(defaultOpenType);
		}

		private int GetFirstOpenGachaType()
		{
			// Among enabled groups, the first one is chosen, then a tutorial replaces it. A mix
			// replaces it unless a tutorial or campaign is already chosen. A scheduled campaign
			// replaces it when it starts later than the latest campaign seen, so with starts of
			// 100 then 200 the 200 one wins. startTimer tracks only campaigns taken in that
			// branch, and the result is 0 when nothing is enabled.
			int showType = 0;
			int startTimer = 0;

			foreach (IGachaViewData item in this.contentInfoList)
			{
				if (!item.IsEnable)
				{
					continue;
				}

				if (showType == 0)
				{
					showType = item.GachaType;
				}
				else if(item.GachaType == Constants.GACHA_TYPE_TUTORIAL)
				{
					showType = item.GachaType;
				}
				else if (item.GachaType == Constants.GACHA_TYPE_MIX)
				{
					if (showType != Constants.GACHA_TYPE_TUTORIAL &&
						showType != Constants.GACHA_TYPE_CAMPAIGN_1 &&
						showType != Constants.GACHA_TYPE_CAMPAIGN_2 &&
						showType != Constants.GACHA_TYPE_CAMPAIGN_3)
					{ 
						showType = item.GachaType;
					}
				}
				else if (item.GachaType == Constants.GACHA_TYPE_CAMPAIGN_1  ||
						 item.GachaType == Constants.GACHA_TYPE_CAMPAIGN_2  ||
						 item.GachaType == Constants.GACHA_TYPE_CAMPAIGN_3 )
				{
					if (!item.ScheduleHasValue)
					{
						continue;
					}
					if (item.GachaType != Constants.GACHA_TYPE_TUTORIAL && startTimer < item.ScheduleStartAt)
					{
						startTimer = item.ScheduleStartAt;
						showType = item.GachaType;
					}
				}

			}

			return showType;
		}

		private void OpenTopUIComponent(int gachaType)
		{
			// The top UI receives all groups, the chosen group and that type's pickup models.
			topUIController.Open(this.contentInfoList, GetGachaInfoFromType(gachaType), GetPickup(gachaType));
		}

		public void Close()
		{
			topUIController.Close();
		}

		/// <summary>
		/// The helpers are released unconditionally. The null checks cover a release before MakeUI,
		/// when neither the UI manager nor the altar exists.
		/// </summary>
		public void OnRelease()
		{
			this.producer.OnRelease();
			this.topUIController.OnRelease();
			this.pickupDataHolder.OnRelease();

            //UIManager
			if (this.uiManager != null)
			{
				this.uiManager.cleanUp();
			}

			//祭壇のGameObject
			if (this.altarAnimation != null)
			{
				GameObject.Destroy(this.altarAnimation.gameObject);
			}
			if (this.gachaWorldRoot != null)
			{
				GameObject.Destroy(this.gachaWorldRoot);
			}
		}

		private void OnSwitchTab(IGachaViewData info)
		{
			G.audioManager.PlaySE(1002, eSOUNDPRIORITY.JINGLE_SE );
			this.topUIController.SwitchTab(info, this.pickupDataHolder.Get(info.GachaType));
		}

		private void DrawingSingleGacha(GachaData info)
		{
			G.audioManager.PlaySE(1000, eSOUNDPRIORITY.JINGLE_SE );
			DrawingGacha(info, 1, null);
		}

		private void DrawingMultipleGacha(GachaData info, byte drawCount)
		{
			G.audioManager.PlaySE(1000, eSOUNDPRIORITY.JINGLE_SE );
			DrawingGacha(info, drawCount, null);
		}
		
		/// <summary>
		/// The gacha is stored before the dialog opens so that PlayResult and ApiGachaLotError can
		/// read it. The OK path sends a lot request for info.Master with drawCount, and both draw
		/// buttons pass a null cancel callback.
		/// </summary>
		private void DrawingGacha(GachaData info, byte drawCount, Action onCancel)
		{
			this.drawingGachaInfo = info;
			GachaDrawingCheckTransition trans = new GachaDrawingCheckTransition();
			trans.StartTransition(info, drawCount,
			    () =>
			    {
					DrawGacha(info.Master, drawCount);
				},
			    onCancel);
		}

		/// <summary>
		/// Started as a coroutine after a successful lot. It polls producer.IsPlaying each frame
		/// and reloads the active gacha list only after the direction finishes.
		/// </summary>
		private IEnumerator PlayResult(List<ItemInfo> gottenItems)
		{
			if (!IsContinueDrawing)
			{
				SetProduceMode();
			}

			if (this.drawingGachaInfo.IsStoneGacha)
			{
				this.producer.StartStoneDirection(gottenItems);
			}
			else
			{
				this.producer.StartMonolithDirection(gottenItems);
			}

			while (this.producer.IsPlaying)
			{
				yield return null;
			}

			// The type is kept before drawingGachaInfo is cleared so the top UI can reopen on the
			// tab that was drawn.
			int drawingGachaType =  this.drawingGachaInfo.GachaType;
			this.drawingGachaInfo = null;
			bool isApiError = false;
			//get gacha data from server.
			yield return G.dataloadManager.StartCoroutine( RequestActiveGachaList( () => isApiError = true ) );

			// After a fatal API error, SetNormalMode is not called and nothing more runs here.
			if (WebRequestManager.IsEmergenceFatalApiError)
			{
				yield break;
			}

			if (isApiError)
			{
				// A non-fatal list error posts a message to the gacha task instead of restoring
				// the UI.
				G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.GachaTask, 10000, false);
				yield break;
			}
			SetNormalMode(drawingGachaType);

			yield break;
		}

		/// <summary>
		/// 演出中はUIを全体操作對象から外す
		/// </summary>
		private void SetProduceMode()
		{
			topUIController.Close();

			// These posts are paired with the ones in SetNormalMode.
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.Background, 10003, null);
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, 20015, null);
		}

		/// <summary>
		/// 演出が終わったらUIを全体操作對象に戻す
		/// </summary>
		private void SetNormalMode( int drawingGachaType)
		{
			IsContinueDrawing = false;
			OpenTopUIComponent(drawingGachaType);
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.Background, 10002, null);
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, 20016, null);
		}

		private IEnumerator ShowMissingGachaDialog()
		{
			bool isClose = false;
			// The coroutine finishes only after the dialog's close callback fires.
			G.ShowCommonDialogMessage(G.stringsParamHolder.Param<string>(95564, 1), () => isClose = true);
			while(!isClose)
			{
				yield return null;
			}
		}

		private ApiErrorConfig.eSCREENID GetErrorScreenId(GachaInfo info)
		{
			// Non-stacked items map to UNSUPPORTED, stacked items other than the free stone map to
			// GACHA_FEATHER, and the free stone maps to GACHA_KNIGHT.
			if (!info.ConsumeItem.IsStackedItem )
			{
				return ApiErrorConfig.eSCREENID.UNSUPPORTED;	
			}

			if (info.ConsumeItem.Id != EtcItemData.Stone.IdForFree)
			{
				return ApiErrorConfig.eSCREENID.GACHA_FEATHER;
			}

			return ApiErrorConfig.eSCREENID.GACHA_KNIGHT;
		}

		private void SetupTabOrderTable()
		{
			// The position in this list defines tab order for GachaTabSortOrder.
			this.tabSortOrder = new List<int>()
			{
				Constants.GACHA_TYPE_NORMAL,
				Constants.GACHA_TYPE_EVENT_1,
				Constants.GACHA_TYPE_EVENT_2,
				Constants.GACHA_TYPE_EVENT_3,
				Constants.GACHA_TYPE_TUTORIAL,
				Constants.GACHA_TYPE_CAMPAIGN_1,
				Constants.GACHA_TYPE_CAMPAIGN_2,
				Constants.GACHA_TYPE_CAMPAIGN_3,
				Constants.GACHA_TYPE_MIX,
				Constants.GACHA_TYPE_KNIGHT,
				Constants.GACHA_TYPE_HEALER,
				Constants.GACHA_TYPE_HUNTER,
			};
		}

		private int GachaTabSortOrder(GachaInfo x, GachaInfo y)
		{
			// Gachas compare by index in tabSortOrder, so NORMAL at 0 against MIX at 8 gives -8
			// and NORMAL sorts first. An unlisted type gets -1 and sorts before every listed type.
			int a = tabSortOrder.FindIndex(item => item == x.GachaType);
			int b = tabSortOrder.FindIndex(item => item == y.GachaType);

			return a - b;
		}

		/// <summary>
		/// Waits for the list request, sorts the list and rebuilds the groups, then waits until
		/// every missing pickup has been fetched. onError runs on a request failure, and also after
		/// the system message is closed when the list is empty.
		/// </summary>
		public IEnumerator RequestActiveGachaList(Action onError)
		{
			bool isLoadingWait = true;
			bool isError  = false;

			this.RequestGachaList(
				list =>
				{
					list.Sort(this.GachaTabSortOrder);
					this.SetActiveGachaList(list);
					isLoadingWait = false;
					isError = false;
				},
				() =>
				{
					isLoadingWait = false;
					isError = true;
				}
			);
			while (isLoadingWait)
			{
				yield return null;
			}
			if (isError)
			{
				onError();
				yield break;
			}


			if (this.contentInfoList == null || this.contentInfoList.Count == 0)
			{
				bool closeWait = true;
				G.ShowSystemMessage(Tables.String.ConvertString(705), () => closeWait = false);
				while (closeWait)
				{
					yield return null;
				}

	            onError();
				yield break;
			}

			// Only types that pickupDataHolder does not yet hold are requested, so a reload after
			// a draw skips types already known.
			this.RequestGachaPickup(this.contentInfoList);
			while (!this.IsPickupGetDone)
			{
				yield return null;
			}
		}

		/// <summary>
		/// ガチャ情報リクエスト
		/// 全ガチャリスト取得
		/// </summary>
		private void RequestGachaList(Action<List<GachaInfo>> onComplete, Action onError)
		{
			ApiGachaList gachaList = new ApiGachaList();
			gachaList.Initialize(
				ApiErrorConfig.eSCREENID.GACHA_TOP,
				(data) =>
				{
					this.ApiGachaListComplete(data, onComplete);
				},
				(data, reaction) =>
				{
					onError();
				}
			);

			WebRequestManager.WebRequest(gachaList);
		}

		private void ApiGachaListComplete(ApiBase data, Action< List<GachaInfo> > onComplete)
		{
			ApiGachaList gachalist = data as ApiGachaList;
			// The server list is passed on unsorted; the caller in RequestActiveGachaList sorts
			// it.
			onComplete(gachalist.ApiResponse.Value.Gachas);
		}
		public bool IsPickupGetDone
		{
			get
			{
				return this.requestGachaTypeQueue.Count == 0;
			}
		}

		public void RequestGachaPickup(List<IGachaViewData> activeGachaList)
		{
			List<int> requestedGachaType = new List<int>();
		    foreach(var gacha in activeGachaList)
			{
				// Skips types already held and types already queued.
				if (!this.pickupDataHolder.IsExist(gacha.GachaType) && !requestedGachaType.Exists(item => item == gacha.GachaType)) 
				{
					requestedGachaType.Add(gacha.GachaType);
			    }
			}
			if (requestedGachaType.Count == 0)
			{
				return ;
			}

			if (requestedGachaType.Count  > 0)
			{
			    // Requests go out one at a time from this copy; the next is sent only from the
			    // current response's callback.
			    this.requestGachaTypeQueue = new List<int>(requestedGachaType);
			    this.CycleRequestGachaPickup();
			}
		}

		/// <summary>
		/// ガチャ排出情報リクエスト
		/// </summary>
		private void CycleRequestGachaPickup()
		{
			//仕様上ランダムでAPIが帰ってくるのでリクエストする順番にshiftする
			int gachaType = this.requestGachaTypeQueue[0];

			// Only the head type is requested, so each response can be matched to the queue head.
			GachaPickupRequest request = new GachaPickupRequest();
			request.GachaTypeNullable = gachaType;

			ApiGachaPickup pickup = new ApiGachaPickup(request);

			pickup.Initialize(ApiErrorConfig.eSCREENID.GACHA_TOP
			                  , new ApiCompleteCallback(this.OnCycleCompleteApiGachaPickup)
			                  , new ApiErrorCallback(this.OnErrorApiGachaPickup));
			WebRequestManager.WebRequest(pickup);
		}

		private void OnCycleCompleteApiGachaPickup(ApiBase data)
		{
			ApiGachaPickup pickupResponse = (ApiGachaPickup)data;
			List<PickupItem> pickupItems = pickupResponse.ApiResponse.Value.PickupItems;
		    // The pickups are stored under the head type, which is correct only because a single
		    // request is outstanding.
		    this.pickupDataHolder.AddPickupData(this.requestGachaTypeQueue[0], pickupItems);

			//キューから取り出す
		    this.requestGachaTypeQueue.RemoveAt(0);
			if (this.requestGachaTypeQueue.Count != 0)
			{
				CycleRequestGachaPickup();
			}
		}

		/// <summary>
		/// A failed type is dropped without pickup data, so the cycle still empties the queue and
		/// the wait loop in RequestActiveGachaList ends.
		/// </summary>
		void OnErrorApiGachaPickup(ApiBase data,  ApiErrorConfig.eACTION reaction)
		{
			//キューから取り出す
			this.requestGachaTypeQueue.RemoveAt(0);
			if (this.requestGachaTypeQueue.Count != 0)
			{
				CycleRequestGachaPickup();
			}
		}

		/// <summary>
		/// ガチャを実行
		/// </summary>
		private void DrawGacha(GachaInfo info, byte drawCount)
		{
			GachaLotRequest request = new GachaLotRequest();
			request.GachaId = info.Id;
			// Times carries drawCount, which is 1 for the single button and for a ten-draw entry.
			request.Times = drawCount;

			ApiGachaLot lot = new ApiGachaLot(request);
			lot.Initialize(
					ApiErrorConfig.eSCREENID.GACHA_FEATHER
			    , new ApiCompleteCallback(this.ApiGachaLotComplete)
			    , new ApiErrorCallback(this.ApiGachaLotError)
			);

			WebRequestManager.WebRequest(lot);
		}

		private void ApiGachaLotComplete(ApiBase data)
		{
			TriLogger.Log("ApiGacha Complete");
			ApiGachaLot lot = data as ApiGachaLot;
			GachaLotResponseData GachaResult = lot.ApiResponse.Value;

			// Stones and stacked items are replaced only when the response carries them.
			if (GachaResult.Stones != null)
			{
				G.UserInfo.stone = new global::UserInfo.StoneInfo(GachaResult.Stones);
			}

			if (GachaResult.CurrencyItem.StackedItem != null)
			{
				G.StackedItemInventory.UpdateInventory(lot.ApiResponse.Value.CurrencyItem.StackedItem);
			}

			G.UserInfo.AddItems(GachaResult.Result);
			List<ItemInfo> gottenItems = new List<ItemInfo>();
			// Every result's Items are flattened into one list for the direction, and results with
			// null Items add nothing.
			foreach(var item in GachaResult.Result)
			{
				if (item.Items != null)
				{
					foreach (var aItem in item.Items)
					{
						gottenItems.Add(new ItemInfo(aItem));
					}
				}
			}

			// The coroutine is started through dataloadManager, since this class does not derive
			// from MonoBehaviour.
			G.dataloadManager.StartCoroutine(PlayResult(gottenItems));
		}

		private void ApiGachaLotError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
		{
			// A non-fatal error restores the normal UI on the drawn tab, or on the first open tab
			// when no draw is recorded. After a fatal error the screen is left as it is.
			if (!WebRequestManager.IsFatalApiError(data.m_errorCode))
			{
				if (this.drawingGachaInfo != null)
				{
					SetNormalMode(this.drawingGachaInfo.GachaType);
				}
				else
				{
					SetNormalMode(GetFirstOpenGachaType());
				}	
			}	
		}
	}
}
