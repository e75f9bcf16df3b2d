using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Api;

namespace LANRIVEX.Task
{
	public class StoreTask : TaskBase
	{
		#region message
		public const ushort MessageID_OpenNormalStoreDialog = 10000;
		public const ushort MessageID_CloseNormalStoreDialog = 10001;
		public const ushort MessageID_OpenLimitedStoreDialog = 10002;
		public const ushort MessageID_CloseLimitedStoreDialog = 10003;
		public const ushort MessageID_PopupSpecialStore = 10004;
		public const ushort MessageID_UpdateStoreLineup = 10005;
		public const ushort MessageID_ActiveStoreAlert = 10006;
		public const ushort MessageID_ActiveNormalStoreAlert = 10007;
		public const ushort MessageID_StopListUpdate = 10008;
		#endregion

		private UIManager m_UIManager;

		private StoreController storeControl;
		private StoreItemHolder storeDataHolder;

		private int ServiceMessageCount;

		public StoreTask() : base(TaskType.StoreTask)
		{
			m_UIManager = new UIManager();

			storeControl = new StoreController();
			storeDataHolder = new StoreItemHolder();

			storeControl.OnPushTab = SwitchUITab;
			storeControl.OnPushBuy = BuyItem;
			storeControl.OnPushAgeCheck = CheckUserAge;
		}

		public override void OnAddTask()
		{
			TriLogger.LogD("OnAddTask");
		}

		public override void OnInitialize()
		{
			TriLogger.LogD("OnInitialize");

			storeControl.MakeUI(m_UIManager);
		}

		public override void OnRelease()
		{
			m_UIManager.cleanUp();
			storeControl.OnRelease();
			storeDataHolder.OnRelease();

			base.OnRelease();
		}

		#region on user action callback
		private void BuyItem(StoreItemData target)
		{
			if (target.MasterProductItem != null)
				Buy(target.MasterProductItem);
			else
				Buy(target.MasterExchangeItem);
		}

		private void Buy(Product product)
		{
			// Every bonus item is delivered as one mailbox message, so the purchase is refused
			// when the current count plus the bonus count would pass MESSAGE_MAXIMUM. With a
			// maximum of 100, 98 messages and 3 bonus items, 101 is over the limit and the dialog
			// opens.
			if (Constants.MESSAGE_MAXIMUM < ServiceMessageCount + product.BonusItems.Count)
			{
				OpenMessageOverfrowDialog();
				return;
			}

			// 所持石超過の場合
			if (G.UserInfo.stone.IsOverfrowPurchaseStone(product.Charged))
			{
				G.ShowCommonDialogMessage(global::LANRIVEX.Tables.String.ConvertString(393720), null);
				return;
			}

			byte loadingFlag = LoadingUITask.Show();

			// The loading indicator is hidden only inside the completion callback, so it stays up
			// until the purchase reports success or failure.
			BuyRoutine routine = new BuyRoutine(product, (bool isSuccess) => 
				{
					refreshProducts(product, isSuccess);
					LoadingUITask.Hide(loadingFlag);
				});
			routine.Run();			
		}

		/// <summary>
		/// On success the lineup is reloaded only after the OK dialog is closed. On failure it is
		/// reloaded at once, so sold-out or changed items show either way.
		/// </summary>
		private void refreshProducts(Product product, bool isSuccess)
		{
			if (isSuccess)
			{
				string message = global::LANRIVEX.Tables.String.Format(393817, product.Name);
				CommonUITask.ShowOkDialog(
					LANRIVEX.Tables.String.ConvertString(393829),
					message, 
					() =>
					{
						storeDataHolder.UpdateSingleProducts(product.StoreCategory,
							() => { SwitchUITab(StoreUIUtil.ProductCategoryToStoreType(product.StoreCategory)); });
					}
				);
			}
			else
			{
				storeDataHolder.UpdateSingleProducts(product.StoreCategory,
					() => { SwitchUITab(StoreUIUtil.ProductCategoryToStoreType(product.StoreCategory)); });
			}
		}

		private void Buy(ExchangeStoreLineup exchange)
		{
			// An exchange adds one message, so 1 is added to the current count.
			if (Constants.MESSAGE_MAXIMUM < ServiceMessageCount + 1)
			{
				OpenMessageOverfrowDialog();
				return;
			}

			byte loadingFlag = LoadingUITask.Show();

			BuyExchangeRoutine routine = new BuyExchangeRoutine(exchange, (bool isSuccess) => 
				{
					refreshExchange(exchange, isSuccess);
					LoadingUITask.Hide(loadingFlag);
				});
			routine.Run();
		}

		/// <summary>
		/// The detail dialog is closed before any result dialog so both are never shown at once.
		/// </summary>
		private void refreshExchange(ExchangeStoreLineup exchange, bool isSuccess)
		{
			storeControl.CloseDetailDialog();

			if (isSuccess)
			{
				string message = exchange.Item.ItemName + LANRIVEX.Tables.String.ConvertString(393830);
				CommonUITask.ShowOkDialog(
					LANRIVEX.Tables.String.ConvertString(393829),
					message,
					()=>
					{
						storeDataHolder.UpdateSingleExchange(exchange.StoreCategory,
							() => { SwitchUITab(StoreUIUtil.ExchangeCategoryToStoreType(exchange.StoreCategory)); });
					}
				);
			}
			else
			{
				storeDataHolder.UpdateSingleExchange(exchange.StoreCategory,
					() => { SwitchUITab(StoreUIUtil.ExchangeCategoryToStoreType(exchange.StoreCategory)); });
			}
		}

		private void CheckUserAge()
		{
			TriLogger.LogD("Age button");

			// try check birthday
			LinkPurchase.RequestBirthDate((LinkErrorHandle.ResultCode result, int year, int month) =>
				{
					TriLogger.LogD("---- bitrhdate:" + result + "," + year + "," + month);

					// ERROR_UNKNOWN also shows the year and month the call returned.
					if (result == LinkErrorHandle.ResultCode.SUCCESS || result == LinkErrorHandle.ResultCode.ERROR_UNKNOWN)
					{
						CommonUITask.ShowBackDialog(global::LANRIVEX.Tables.String.Format(393850, year, month));
					}
					else if (result == LinkErrorHandle.ResultCode.ERROR_BIRTHDATE_NOT_REGISTERED)
					{
						// show age
						LinkPurchase.CheckAgeAvailable((LinkErrorHandle.ResultCode ageResult) =>
							{
								// try check birthday immediately
								TriLogger.LogD("===== age result:" + result);
								// A cancelled age check ends the flow with no message.
								if (ageResult == LinkErrorHandle.ResultCode.CANCELED) return;

								LinkPurchase.RequestBirthDate((LinkErrorHandle.ResultCode resultNew, int yearNew, int monthNew) =>
									{
										if (resultNew == LinkErrorHandle.ResultCode.SUCCESS || result == LinkErrorHandle.ResultCode.ERROR_UNKNOWN)
										{
											CommonUITask.ShowBackDialog(global::LANRIVEX.Tables.String.Format(393850, yearNew, monthNew));
										}
									});
							});
					}
					else if (result == LinkErrorHandle.ResultCode.ERROR_NETWORK)
					{
						G.ShowSystemMessage(global::LANRIVEX.Tables.String.ConvertString(2));
					}
					else if (result == LinkErrorHandle.ResultCode.ERROR_SERVER)
					{
						G.ShowSystemMessage(global::LANRIVEX.Tables.String.ConvertString(3));
					}
					else
					{
						G.ShowSystemMessage(global::LANRIVEX.Tables.String.ConvertString(8));
					}
				});
		}

		/// <summary>
		/// The read time is stored before the tab is shown, so its items count as seen from now and
		/// no longer raise the unread alert.
		/// </summary>
		private void SwitchUITab(eSTORE_TYPE tab)
		{
			// 時間ベース変更
			storeDataHolder.UpdateReadTime(tab);

			if (storeDataHolder.ExistsItem(tab))
			{
				// A tab with no entry or an empty list is shown with null instead of an empty
				// list.
				storeControl.SwitchTab(tab, storeDataHolder.values[tab]);
			}
			else
			{
				storeControl.SwitchTab(tab, null);
			}
		}
		#endregion

		#region Message handling
		public override object HandleMessage(Message message)
		{
			switch (message.ID)
			{
				case MessageID_OpenNormalStoreDialog:
					{
						byte lodingFlag = LoadingUITask.Show();

						G.dataloadManager.StartCoroutine(
							StoreInitialize(()=>
							{
								storeDataHolder.UpdateForNormalStore(()=>
								{
									TriLogger.LogD("============= storeDataHolder.UpdateForNormalStore end.");
									G.dataloadManager.StartCoroutine(UpdateServiceMessageCount(()=>
									{
										TriLogger.LogD("============= UpdateServiceMessageCount end.");
										LoadingUITask.Hide(lodingFlag);
										storeControl.OpenNormalStore(message.param as System.Action, storeDataHolder.ExistsItem, storeDataHolder.IsExitsUnreadItem);
									}));
								});
							})
						);
					}
					break;
				case MessageID_CloseNormalStoreDialog:
					storeControl.CloseStoreTop();
					break;
				case MessageID_OpenLimitedStoreDialog:
					{
						G.dataloadManager.StartCoroutine(
							StoreInitialize(() =>
							{
								// The limited store opens only when at least one lineup exists,
								// and only its first entry is shown. Otherwise nothing opens and
								// param's callback is never passed on.
								if (storeDataHolder.values.ContainsKey(eSTORE_TYPE.LIMITED) && 0 < storeDataHolder.values[eSTORE_TYPE.LIMITED].Count)
								{
									G.dataloadManager.StartCoroutine(UpdateServiceMessageCount(() => 
									{
										storeControl.OpenLimitedStore(message.param as System.Action, storeDataHolder.values[eSTORE_TYPE.LIMITED][0]);
									}));
								}
							})
						);
					}
					break;
				case MessageID_CloseLimitedStoreDialog:
					storeControl.CloseLimitedStore();
					break;
				case MessageID_PopupSpecialStore:
					{
						byte lodingFlag = LoadingUITask.Show();

						CommonSpecialStoreData storeData = message.param as CommonSpecialStoreData;

						G.dataloadManager.StartCoroutine(
							StoreInitialize(()=>
							{
								storeDataHolder.Update(storeData.Type, ()=>
								{
									G.dataloadManager.StartCoroutine(UpdateServiceMessageCount(()=>
									{
										LoadingUITask.Hide(lodingFlag);
										storeControl.OpenSpecialStore(storeData.Type, storeData.OnClose);
									}));
								});
							})
						);
					}
					break;
				case MessageID_UpdateStoreLineup:
					storeDataHolder.UpdateForQuestTaskInitialize((System.Action)message.param);
					break;
				case MessageID_ActiveStoreAlert:
					// Reports only whether a lineup key exists for that store type. A key holding
					// an empty list still counts.
					return storeDataHolder.values.ContainsKey((eSTORE_TYPE)(int)message.param);
				case MessageID_ActiveNormalStoreAlert:
					return storeDataHolder.IsExitsUnreadNormalStoreItems();
				case MessageID_StopListUpdate:
					storeDataHolder.Stop();
					break;
			}
			return null;
		}
		#endregion

		private class StoreItemHolder
		{
			public Dictionary<eSTORE_TYPE, List<StoreItemData>> values = new Dictionary<eSTORE_TYPE, List<StoreItemData>>();

			private bool isReceiveWaiting = false;

			private event System.Action OnFinished;

			private IEnumerator routine;

			private List<int> lastReadTimes = new List<int>();

			public StoreItemHolder()
			{
				LoadLastReadTimes();
			}
			
			public bool ExistsItem(eSTORE_TYPE type)
			{
				return (values.ContainsKey(type) && values[type].Count > 0);
			}
			
			/// <summary>
			/// Callers arriving while a load is already running only add their callback to
			/// OnFinished and share that load's result.
			/// </summary>
			public void UpdateForQuestTaskInitialize(System.Action onFinished)
			{
				OnFinished += onFinished;
				if (routine != null) return;

				routine = RequestAllExchangeStoreLineups(true);
				G.dataloadManager.StartCoroutine(routine);
			}
			
			public void UpdateForNormalStore(System.Action onFinished)
			{
				OnFinished += onFinished;
				if (routine != null) return;

				routine = RequestAllExchangeStoreLineups(false);
				G.dataloadManager.StartCoroutine(routine);
			}

			/// <summary>
			/// リスト情報取得.
			/// </summary>
			/// <param name="type">Type.</param>
			/// <param name="onFinished">On finished.</param>
			public void Update(eSTORE_TYPE type, System.Action onFinished)
			{
				if(StoreUIUtil.IsConsumeRealMoney(type))
				{
					UpdateSingleProducts(StoreUIUtil.StoreTypeToProductCategory(type), onFinished);
				}
				else
				{
					UpdateSingleExchange(StoreUIUtil.StoreTypeToExchangeCategory(type), onFinished);
				}
			}

			/// <summary>
			/// Empties or creates the tab list before the request, so the tab shows empty rather
			/// than stale items while loading.
			/// </summary>
			public void UpdateSingleProducts(int category, System.Action onFinished)
			{
				eSTORE_TYPE type = StoreUIUtil.ProductCategoryToStoreType(category);
				if (values.ContainsKey(type))
				{
					values[type].Clear();
				}
				else 
				{
					values.Add(type, new List<StoreItemData>());
				}

				values[StoreUIUtil.ProductCategoryToStoreType(category)].Clear();

				ListRoutine routine = new ListRoutine((list) => UpdateSingleProductItems(list, onFinished), category);
				routine.Run();
			}

			public void UpdateSingleExchange(int category, System.Action onFinished)
			{
				eSTORE_TYPE type = StoreUIUtil.ExchangeCategoryToStoreType(category);
				if(values.ContainsKey(type))
				{
					values[type].Clear();
				}
				else 
				{
					values.Add(type, new List<StoreItemData>());
				}

				ListExchangeRoutine routine = new ListExchangeRoutine((list) => UpdateSingleExchange(list, onFinished), category);
				routine.Run();
			}

			public void Stop()
			{
				if (routine != null)
				{
					G.dataloadManager.StopCoroutine(routine);
					routine = null;
				}
				OnFinished = null;
			}
			
			public void OnRelease()
			{
				if (routine != null)
				{
					G.dataloadManager.StopCoroutine(routine);
					routine = null;
				}
				OnFinished = null;
			}

			/// <summary>
			/// Clears every tab, then loads exchange lineups before products, one after the other.
			/// Callers queued on OnFinished all run once both loads end, and routine is reset so
			/// the next request starts a fresh load.
			/// </summary>
			private IEnumerator RequestAllExchangeStoreLineups(bool isGameProductsOnly)
			{
				values.Clear();
				isReceiveWaiting = true;

				ListExchangeRoutine routineExchange = new ListExchangeRoutine(UpdateExchangeItems);
				routineExchange.Run();

				// The flag is cleared by UpdateExchangeItems when the lineup arrives; the loop
				// polls once per frame until then.
				while (isReceiveWaiting)
				{
					yield return null;
				}
				
				if (isGameProductsOnly)
				{
					yield return G.dataloadManager.StartCoroutine(ListRoutine.RequestGameProducts(UpdateProductItems));
				}
				else
				{
					isReceiveWaiting = true;

					ListRoutine routineProduct = new ListRoutine(UpdateProductItems);
					routineProduct.Run();

					while (isReceiveWaiting)
					{
						yield return null;
					}
				}
				
				OnFinished();
				OnFinished = null;
				
				// The routine field is set to null after stopping so later UpdateFor... calls
				// start a new load instead of only queuing a callback.
				G.dataloadManager.StopCoroutine(routine);
				routine = null;
			}

			private void UpdateSingleProductItems(List<Product> list, System.Action onFinished)
			{
				UpdateProductItems(list);
				onFinished();
			}

			private void UpdateSingleExchange(List<ExchangeStoreLineup> list, System.Action onFinished)
			{
				UpdateExchangeItems(list);
				onFinished();
			}

			/// <summary>
			/// Items are placed by the tab their category maps to, so one response can fill several
			/// tabs. It also clears isReceiveWaiting, which releases the waiting loop in
			/// RequestAllExchangeStoreLineups.
			/// </summary>
			private void UpdateProductItems(List<Product> list)
			{
				foreach (Product product in list)
				{
					eSTORE_TYPE type = StoreUIUtil.ProductCategoryToStoreType(product.StoreCategory);

					List<StoreItemData> targetList;
					if(!values.TryGetValue(type, out targetList))
					{
						values.Add(type, new List<StoreItemData>());
						values.TryGetValue(type, out targetList);
					}
					targetList.Add(new StoreItemData(product));
				}

				isReceiveWaiting = false;
			}

			private void UpdateExchangeItems(List<ExchangeStoreLineup> list)
			{
				foreach (ExchangeStoreLineup wrapper in list)
				{
					List<StoreItemData> targetList = null;

					eSTORE_TYPE type = StoreUIUtil.ExchangeCategoryToStoreType(wrapper.StoreCategory);

					if(!values.TryGetValue(type, out targetList))
					{
						values.Add(type, new List<StoreItemData>());
						values.TryGetValue(type, out targetList);
					}
					targetList.Add(new StoreItemData(wrapper));
				}

				isReceiveWaiting = false;
			}
			
			private void LoadLastReadTimes()
			{
				lastReadTimes = StoreUIUtil.LoadLastReadTimes();
			}

			/// <summary>
			/// Tabs missing from StoreTabItems have no read-time slot and are skipped.
			/// lastReadTimes is indexed by position in StoreTabItems, so both must keep the same
			/// order and length.
			/// </summary>
			public void UpdateReadTime(eSTORE_TYPE type)
			{
				int index = StoreUIUtil.StoreTabItems.FindIndex(
					item => item == type);

				if (index == -1)
					return;

				// The time is stored in Unix seconds cast to int.
				lastReadTimes[index] = (int)DateTimeExtensions.DateTimeToUnixTime(G.gameDateTime.Now);
				StoreUIUtil.SaveLastReadTime(index, lastReadTimes[index]);
			}

			/// <summary>
			/// 未読情報のチェック.
			/// </summary>
			/// <returns><c>true</c>, if exits unread item was ised, <c>false</c> otherwise.</returns>
			/// <param name="type">Type.</param>
			public bool IsExitsUnreadItem(eSTORE_TYPE type)
			{
				int index = StoreUIUtil.StoreTabItems.FindIndex(
					item => item == type);
				if (index == -1)
				{
					return false;
				}

				// ここで、現在のtypeのlistをチェック
				if (!values.ContainsKey(type) || values[type].Count == 0)
				{
					return false;
				}
				List<StoreItemData> data = values[type];
				
				foreach (StoreItemData item in data)
				{
					if (!item.IsAlertTarget(lastReadTimes[index]))
					{
						continue;
					}
					return true;
				}

				return false;
			}
			
			public bool IsExitsUnreadNormalStoreItems()
			{
				// ストアに 未読アイコン対象ファイルをチェック
				for (int i = 0; i < StoreUIUtil.StoreTabItems.Count; i++)
				{
					if (IsExitsUnreadItem(StoreUIUtil.StoreTabItems[i]))
					{
						return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Purchase setup and restore must finish before any lineup request. Outside the editor one
		/// extra frame passes before onFinish runs.
		/// </summary>
		private IEnumerator StoreInitialize(System.Action onFinish)
		{
			List<string> restoreFailedItems = null;
			yield return G.dataloadManager.StartCoroutine(PurchaseInitialize((List<string> list) =>
			{
				restoreFailedItems = list;
			}));

			if (G.IsEditor() == false)
			{
				yield return null;
			}

			onFinish();
		}

		/// <summary>
		/// Refreshes ServiceMessageCount from the server. The Buy checks rely on it, so every
		/// store-opening path runs this before showing the store.
		/// </summary>
		private IEnumerator UpdateServiceMessageCount(System.Action onFinish)
		{
			bool isLoading = true;

			ApiInventoryMessages apiInventoryMessages = new ApiInventoryMessages();
			apiInventoryMessages.Initialize(Tables.ApiErrorConfig.eSCREENID.STORE_TOP, 
			(ApiBase data) =>
			{
				isLoading = false;
				ServiceMessageCount = ((ApiInventoryMessages)data).ApiResponse.Value.Messages.Count;
			}, 
			delegate (ApiBase data, Tables.ApiErrorConfig.eACTION reaction)
			{
				isLoading = false;
				// On API failure the count is set to the maximum, so any later purchase that would
				// add a message hits the mailbox-full dialog.
				ServiceMessageCount = Constants.MESSAGE_MAXIMUM;
			});

			WebRequestManager.WebRequest(apiInventoryMessages);

			while (isLoading)
			{
				yield return null;
			}

			onFinish();
		}

		// 課金アイテムの初期化実行.
		private IEnumerator PurchaseInitialize(System.Action<List<string>> onFinished)
		{
			if (G.IsEditor())
			{
				onFinished(new List<string>()); 
				yield break;
			}

			TriLogger.LogD("============= PurchaseInitialize Start.");

			// The purchase wrappers post their results and wait on the LINK system object.
			LinkSystem.Initialize();
			LinkPurchase.PurchaseInitialize(global::LANRIVEX.Tables.String.ConvertString(66173));

			// もし、リストア実施中なら待つ.
			string message = string.Empty;
			LinkErrorHandle.ResultCode result = LinkErrorHandle.ResultCode.ERROR_NO_NEED_TO_RESTORE;
			List<string> restoreSucceed = new List<string>();
			List<string> restoreFailed = new List<string>();
			// WaitFor resumes once done() runs inside the restore callback. The device activity
			// indicator covers the wait.
			yield return WaitUtil.WaitFor((System.Action done)=>
				{
					UnityEngine.Handheld.SetActivityIndicatorStyle(UnityEngine.AndroidActivityIndicatorStyle.Large);
					UnityEngine.Handheld.StartActivityIndicator();

					LinkPurchase.RestoreProducts((LinkErrorHandle.ResultCode code, string detail,
						string[] restoreSucceededPurchases, string[] restoreFailedPurchase) =>
						{
							UnityEngine.Handheld.StopActivityIndicator();

							TriLogger.LogD("---: end restore:" + code.ToString());

							result = code;
							if (result == LinkErrorHandle.ResultCode.RESTORE_FINISHED)
							{
								if (restoreSucceededPurchases != null &&restoreSucceededPurchases.Length > 0)
								{
									message += "SUCCEEDED\n";
									message += "restoreSucceededPurchases\n";
									for (int ix = 0; ix < restoreSucceededPurchases.Length; ix++)
									{
										message += (restoreSucceededPurchases[ix] + "\n");
										restoreSucceed.Add(restoreSucceededPurchases[ix]);
									}
								}
								if (restoreFailedPurchase != null && restoreFailedPurchase.Length > 0)
								{
									message += "restoreFailedPurchase\n";
									for (int ix = 0; ix < restoreFailedPurchase.Length; ix++)
									{
										message += (restoreFailedPurchase[ix] + "\n");
										restoreFailed.Add(restoreFailedPurchase[ix]);
									}
									TriLogger.LogError(message);
								}
							}
							else
							{
								message = "FAILED. Error = " + result.ToString();
								TriLogger.LogError(message);
							}
							// デバッグ用の情報
							LinkSystem.Log(message);

							done();
						});

					
				});

			// Any result other than a finished restore or "no need to restore" reports an empty
			// failure list, not the partial lists.
			if (result != LinkErrorHandle.ResultCode.RESTORE_FINISHED &&
			    result != LinkErrorHandle.ResultCode.ERROR_NO_NEED_TO_RESTORE)
			{
				// failed
				onFinished(new List<string>()); 
				yield break;
			}

			// 戻りパラメータ
			onFinished(restoreFailed);	

			TriLogger.LogD("============= PurchaseInitialize End.");
		}

		private void OpenMessageOverfrowDialog()
		{
			CommonModalWindowData windowData = new CommonModalWindowData();
			windowData.text = global::LANRIVEX.Tables.String.ConvertString(393846);
			CommonModalWindowData.ButtonSetting button0 = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () =>
				{
					CommonUITask.CloseModalDialog();
				});
				
			CommonModalWindowData.ButtonSetting button1 = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.serviceMessage, () =>
				{
					CommonUITask.CloseModalDialog(() => 
					{ 
						// Message 10200 to HeaderTask is sent only after the modal has fully
						// closed.
						G.taskScheduler.SendMessage(TaskType.QuestTask, (ushort)10200, null);
					});
				});

			windowData.SetButton(button0, button1);
			CommonUITask.OpenModalDialog(windowData);
		}
	}
}
