/*
 * Runs the shared UI layer as a scheduler task. OnAddTask creates a UIManager, OnInitialize loads
 * one prefab panel through it and attaches a CommonUIComponent, and OnRelease cleans the manager
 * up, so the three must run in that order. HandleMessage switches on the message ID and calls the
 * matching open or close method of that component, casting the message param to the type each
 * method takes. The static helpers post those IDs to TaskType.CommonUI and build dialog data whose
 * buttons close the modal and hand the caller's action to the close message, so the action goes
 * through the close path instead of running on the click.
 */
namespace LANRIVEX.Task
{
    using LANRIVEX.Api;
    using LANRIVEX.Tables;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    public class CommonUITask : TaskBase
    {
        /// <summary>
        /// Created in OnAddTask; OnInitialize adds the panel through it and OnRelease calls its
        /// cleanUp.
        /// </summary>
        private UIManager uiManager;
        /// <summary>
        /// Handle returned by addPanel, used only to fetch the panel's transform.
        /// </summary>
        private ushort commonUiId;
        /// <summary>
        /// Every case in HandleMessage acts on this component, so no message may be handled before
        /// OnInitialize has set it.
        /// </summary>
        private CommonUIComponent commonUIView;
        /// <summary>
        /// Message IDs this task uses; open and close messages for one view come in consecutive
        /// pairs, such as 10010 and 10011. The static helpers post these same constants, so a
        /// changed number changes both sides together.
        /// </summary>
        public const ushort MessageID_CloseAll = 10000;
        public const ushort MessageID_OpenItemDetail = 10010;
        public const ushort MessageID_CloseItemDetail = 10011;
        public const ushort MessageID_ShowModalDialog = 10020;
        public const ushort MessageID_CloseModalDialog = 10021;
        public const ushort MessageID_OpenSkillDetail = 10024;
        public const ushort MessageID_CloseSkillDetail = 10025;
        public const ushort MessageID_OpenSocketDetail = 10026;
        public const ushort MessageID_CloseSocketDetail = 10027;
        public const ushort MessageID_OpenModalStoneDialog = 10028;
        public const ushort MessageID_CloseModalStoneDialog = 10029;
        public const ushort MessageID_ShowSystemDialog = 10030;
        public const ushort MessageID_CloseSystemDialog = 10031;
        public const ushort MessageID_OpenWebViewDialog = 10032;
        public const ushort MessageID_CloseWebViewDialog = 10033;
        public const ushort MessageID_OpenFullSizeWebViewDialog = 10034;
        public const ushort MessageID_CloseFullSizeWebViewDialog = 10035;
        public const ushort MessageID_OpenMaintenanceDialog = 10036;
        public const ushort MessageID_CloseMaintenanceDialog = 10037;
        /// <summary>
        /// 10100 carries an Action that HandleMessage simply invokes, so other code can run work
        /// inside this task's message handling.
        /// </summary>
        public const ushort MessageID_MainThread = 10100;
        public const ushort MessageID_UpdateCommonUI = 10101;

        /// <summary>
        /// Registers under TaskType.CommonUI, the task type every static helper below posts to.
        /// </summary>
        public CommonUITask() : base(TaskType.CommonUI)
        {
        }

        public override void OnAddTask()
        {
            base.OnAddTask();
            this.uiManager = new UIManager();
        }

        public override void OnInitialize()
        {
            base.OnInitialize();
            // Loads the prefab at ItemDetailPrefabPath as a panel and keeps its ID; this needs the
            // uiManager created in OnAddTask.
            this.commonUiId = this.uiManager.addPanel(this.ItemDetailPrefabPath);
            Transform transform = this.uiManager.getTransform(this.commonUiId);
            // The component is added here instead of being taken from the prefab, so each
            // initialization attaches a fresh CommonUIComponent to the new panel.
            this.commonUIView = transform.gameObject.AddComponent<CommonUIComponent>();
        }

        public override void OnRelease()
        {
            base.OnRelease();
            this.uiManager.cleanUp();
        }

        /// <summary>
        /// Dispatches on message.ID and always returns null; an ID with no case, such as 10101, is
        /// ignored. Each case casts message.param to the exact type its target expects, so a sender
        /// must pass that type, and any other type throws InvalidCastException.
        /// </summary>
        public override object HandleMessage(Message message)
        {
            switch (message.ID)
            {
                case MessageID_CloseAll:
                    this.commonUIView.CloseItemDetail();
                    break;

                case MessageID_OpenItemDetail:
                    this.commonUIView.OpenItemDetail((ItemInfo) message.param);
                    break;

                case MessageID_CloseItemDetail:
                    this.commonUIView.CloseItemDetail();
                    break;

                case MessageID_ShowModalDialog:
                    this.commonUIView.OpenCommonModalWindow((CommonModalWindowData) message.param);
                    break;

                case MessageID_CloseModalDialog:
                    // The param is the optional Action given to CloseModalDialog; null is a valid
                    // value here and comes from the parameterless overload.
                    this.commonUIView.CloseCommonModalWindow((Action) message.param);
                    break;

                case MessageID_ShowSystemDialog:
                    this.commonUIView.OpenSystemModalWindow((CommonModalWindowData) message.param);
                    break;

                case MessageID_CloseSystemDialog:
                    this.commonUIView.CloseSystemModalWindow((Action) message.param);
                    break;

                case MessageID_OpenWebViewDialog:
                {
                    // Both web view cases resolve the address with GetURL from the dialog's mode
                    // and pass the dialog's OnClosed callback through unchanged.
                    CommonWebViewDialogData data2 = (CommonWebViewDialogData) message.param;
                    this.commonUIView.OpenNormalWebView(data2.Mode, this.GetURL(data2), data2.OnClosed);
                    break;
                }
                case MessageID_CloseWebViewDialog:
                    this.commonUIView.CloseNormalWebView();
                    break;

                case MessageID_OpenFullSizeWebViewDialog:
                {
                    CommonWebViewDialogData data = (CommonWebViewDialogData) message.param;
                    this.commonUIView.OpenFullSizeWebView(data.Mode, this.GetURL(data), data.OnClosed);
                    break;
                }
                case MessageID_CloseFullSizeWebViewDialog:
                    this.commonUIView.CloseFullSizeWebView();
                    break;

                case MessageID_OpenMaintenanceDialog:
                {
                    string url = (string) message.param;
                    // Maintenance reuses the full-size web view with the given URL and no close
                    // callback, so CloseMaintenanceDialog and CloseFullSizeWebViewDialog close the
                    // same view.
                    this.commonUIView.OpenFullSizeWebView(eWEBVIEW_MODE.Maintenance, url, null);
                    break;
                }
                case MessageID_CloseMaintenanceDialog:
                    this.commonUIView.CloseFullSizeWebView();
                    break;

                case MessageID_OpenSkillDetail:
                {
                    // Only the skill and level fields of the window data are forwarded.
                    SkillDetailWindowData data3 = (SkillDetailWindowData) message.param;
                    this.commonUIView.OpenSkillDetail(data3.skill, data3.level);
                    break;
                }
                case MessageID_CloseSkillDetail:
                    this.commonUIView.CloseSkillDetail();
                    break;

                // The param must be a non-null Action; it runs synchronously inside HandleMessage.
                case MessageID_MainThread:
                    (message.param as Action)();
                    break;

                case MessageID_OpenSocketDetail:
                    // Socket detail takes the same ItemInfo type as item detail, but opens the
                    // jewel socket view.
                    this.commonUIView.OpenJewelSocketDetail((ItemInfo) message.param);
                    break;

                case MessageID_CloseSocketDetail:
                    this.commonUIView.CloseJewelSocketDetail();
                    break;

                case MessageID_OpenModalStoneDialog:
                    this.commonUIView.OpenCommonModalStoneWindow((CommonModalWindowData) message.param);
                    break;

                case MessageID_CloseModalStoneDialog:
                    this.commonUIView.CloseCommonModalStoneWindow();
                    break;
            }
            return null;
        }

        /// <summary>
        /// Builds the address from the base URL chosen by currentWebViewDomain plus a path looked
        /// up by a fixed key. EntryEnquete and Inquiry also append the user info query parameters
        /// from OptionTopComponent, and Arena uses the caller's URL as given. Any mode without a
        /// case returns an empty string.
        /// </summary>
        private string GetURL(CommonWebViewDialogData data)
        {
            eWEBVIEW_MODE mode = data.Mode;
            string str = string.Empty;
            switch (mode)
            {
                case eWEBVIEW_MODE.EventBetaBoss:
                    str = G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath["eventbetaboss"];
                    break;

                case eWEBVIEW_MODE.EntryEnquete:
                    str = G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath["entryenquete"] + OptionTopComponent.GetUserInfoQueryParams();
                    break;

                case eWEBVIEW_MODE.ServiceAgreement:
                    str = G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath["agreement"];
                    break;

                case eWEBVIEW_MODE.Legalissue:
                    str = G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath["legalissue"];
                    break;

                case eWEBVIEW_MODE.Inquiry:
                    str = G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath["contactform"] + OptionTopComponent.GetUserInfoQueryParams();
                    break;

                case eWEBVIEW_MODE.Help:
                    str = G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath["help"];
                    break;

                case eWEBVIEW_MODE.Infomation:
                    str = G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath["information"];
                    break;

                case eWEBVIEW_MODE.Arena:
                    // data.URL is read only here, so the url argument of the open helpers matters
                    // only in Arena mode.
                    str = data.URL;
                    break;
            }
            return str;
        }

        /// <summary>
        /// Posts the window data under MessageID_ShowModalDialog; every dialog-building helper
        /// below opens through this method.
        /// </summary>
        public static void OpenModalDialog(CommonModalWindowData data)
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_ShowModalDialog, data);
        }

        public static void CloseModalDialog()
        {
            CloseModalDialog(null);
        }

        /// <summary>
        /// onTweenEnd travels as the message param to CloseCommonModalWindow. The helpers below
        /// pass the caller's button action here, so it is handed to the close.
        /// </summary>
        public static void CloseModalDialog(Action onTweenEnd)
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_CloseModalDialog, onTweenEnd);
        }

        /// <summary>
        /// System dialogs use their own open and close messages, separate from the common modal,
        /// and take the same CommonModalWindowData.
        /// </summary>
        public static void OpenSystemDialog(CommonModalWindowData data)
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_ShowSystemDialog, data);
        }

        public static void CloseSystemDialog(Action onTweenEnd = null)
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_CloseSystemDialog, onTweenEnd);
        }

        /// <summary>
        /// Mode, callback and url are packed into one CommonWebViewDialogData for the handler; url
        /// is only used when mode is Arena.
        /// </summary>
        public static void OpenWebViewDialog(eWEBVIEW_MODE mode, Action onCloseCallback = null, string url = null)
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_OpenWebViewDialog, new CommonWebViewDialogData(mode, onCloseCallback, url));
        }

        public static void CloseWebViewDialog()
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_CloseWebViewDialog, null);
        }

        public static void OpenFullSizeWebViewDialog(eWEBVIEW_MODE mode, Action onCloseCallback = null, string url = null)
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_OpenFullSizeWebViewDialog, new CommonWebViewDialogData(mode, onCloseCallback, url));
        }

        public static void CloseFullSizeWebViewDialog()
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_CloseFullSizeWebViewDialog, null);
        }

        /// <summary>
        /// Unlike the other web view helpers, which derive the address from the mode, this takes a
        /// finished URL.
        /// </summary>
        public static void OpenMaintenanceDialog(string url)
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_OpenMaintenanceDialog, url);
        }

        public static void CloseMaintenanceDialog()
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_CloseMaintenanceDialog, null);
        }

        public static void OpenSkillDetail(SkillDetailWindowData data)
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_OpenSkillDetail, data);
        }

        public static void CloseSkillDetail()
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_CloseSkillDetail, null);
        }

        public static void OpenItemSocketDetail(ItemInfo data)
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_OpenSocketDetail, data);
        }

        public static void CloseItemSocketDetail()
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_CloseSocketDetail, null);
        }

        public static void OpenModalStoneDialog(CommonModalWindowData data)
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_OpenModalStoneDialog, data);
        }

        public static void CloseModalStoneDialog()
        {
            G.taskScheduler.PostMessage(TaskType.CommonUI, MessageID_CloseModalStoneDialog, null);
        }

        /// <summary>
        /// Message 10004 is interpreted by the store task, not by this task.
        /// </summary>
        public static void PopupSpecialStoreDialog(eSTORE_TYPE type, Action onClose)
        {
            G.taskScheduler.PostMessage(TaskType.StoreTask, 10004, new CommonSpecialStoreData(type, onClose));
        }

        /// <summary>
        /// Back passes onBack and OK passes onDecide to CloseModalDialog; either may be null.
        /// </summary>
        public static void ShowBackOkDialog(string text, Action onBack, Action onDecide)
        {
            CommonBackOkWindowData data = new CommonBackOkWindowData {
                text = text
            };
            data.onBack = delegate {
                CloseModalDialog(onBack);
            };
            data.onOk = delegate {
                CloseModalDialog(onDecide);
            };
            OpenModalDialog(data);
        }

        /// <summary>
        /// With isControllModalClose true and onTap set, OK runs onTap and leaves the dialog open,
        /// so onTap must close it itself. In every other case, OK closes the dialog and passes
        /// onTap along. Back always closes with no callback.
        /// </summary>
        public static void ShowBackOkDialog(string title, string text, Action onTap, bool isControllModalClose)
        {
            CommonModalWindowData data = new CommonModalWindowData();
            CommonModalWindowData.ButtonSetting button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, delegate {
                if (isControllModalClose && (onTap != null))
                {
                    onTap();
                }
                else
                {
                    CloseModalDialog(onTap);
                }
            });
            CommonModalWindowData.ButtonSetting setting2 = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, delegate {
                CloseModalDialog();
            });
            data.SetButton(setting2, button);
            data.text = text;
            data.title = title;
            OpenModalDialog(data);
        }

        /// <summary>
        /// Back closes and passes OnClose. Shop closes and then sends 10004 to the store task for
        /// the stone store, with OnClose carried inside the store data.
        /// </summary>
        public static void ShowStoneShortDialog(string text, Action OnClose)
        {
            CommonTwoButtonWindowData data = new CommonTwoButtonWindowData {
                text = text
            };
            CommonModalWindowData.ButtonSetting button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CloseModalDialog(OnClose));
            CommonModalWindowData.ButtonSetting setting2 = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.shop, () => CloseModalDialog(() => G.taskScheduler.SendMessage(TaskType.StoreTask, 10004, new CommonSpecialStoreData(eSTORE_TYPE.STONE, OnClose))));
            data.SetButton(button, setting2);
            OpenModalDialog(data);
        }

        public static void ShowOkDialog(string text)
        {
            // No title and no callback, so the OK button only closes the dialog.
            ShowOkDialog(string.Empty, text, null);
        }

        public static void ShowOkDialog(string title, string text, Action onOK)
        {
            CommonModalWindowData data = new CommonModalWindowData();
            CommonModalWindowData.ButtonSetting button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () => CloseModalDialog(onOK));
            data.SetButton(button);
            data.text = text;
            data.title = title;
            OpenModalDialog(data);
        }

        public static void ShowBackDialog(string msg)
        {
            ShowBackDialog(msg, null);
        }

        /// <summary>
        /// Unlike the other helpers, this one runs onBack first, during the click, and then posts
        /// the close with no callback.
        /// </summary>
        public static void ShowBackDialog(string msg, Action onBack)
        {
            CommonBackWindowData data = new CommonBackWindowData {
                title = string.Empty,
                text = msg
            };
            data.onBack = delegate {
                if (onBack != null)
                {
                    onBack();
                }
                CloseModalDialog();
            };
            OpenModalDialog(data);
        }

        /// <summary>
        /// The third button depends on IsItemExtendable. When true, it offers releasing slots for
        /// stones; when false, it offers the option the header and footer task handles through 10103. The text
        /// is picked by the same flag.
        /// </summary>
        public static void ShowItemOverflowDialog(TaskBase nowTask, Action OnClose)
        {
            CommonModalWindowData data = new CommonModalWindowData();
            // Back closes and passes OnClose; enhance closes and then sends 10101 to the header
            // and footer task without OnClose.
            CommonModalWindowData.ButtonSetting button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CloseModalDialog(OnClose));
            CommonModalWindowData.ButtonSetting setting2 = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.enhance, () => CloseModalDialog(() => G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, 10101, null)));
            CommonModalWindowData.ButtonSetting setting3 = !G.UserInfo.ItemLimits.IsItemExtendable ? new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.sale, () => CloseModalDialog(() => G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, 10103, null))) : new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.inventoryReleased, () => CloseModalDialog(() => OpenInventoryReleasedItemLimits(OnClose)));
            if (!G.UserInfo.ItemLimits.IsItemExtendable)
            {
                data.text = LANRIVEX.Tables.String.ConvertString(393718);
            }
            else
            {
                data.text = LANRIVEX.Tables.String.ConvertString(393736);
            }
            data.SetButton(button, setting2, setting3);
            OpenModalDialog(data);
        }

        /// <summary>
        /// The text shows the stone cost and the slot count from Constants. Back closes and passes
        /// OnClose. OK closes and then compares the stone total with the cost: a total below it
        /// opens the stone shortage dialog, and otherwise the release request is sent. OnClose is
        /// carried on both paths.
        /// </summary>
        public static void OpenInventoryReleasedItemLimits(Action OnClose)
        {
            CommonBackOkWindowData data = new CommonBackOkWindowData {
                text = LANRIVEX.Tables.String.Format(393737, new object[] { Constants.ITEM_LIMIT_STONE_USED_QUANTITY, Constants.ITEM_LIMIT_RELEASE_QUANTITY })
            };
            data.onBack = delegate {
                CloseModalDialog(OnClose);
            };
            data.onOk = delegate {
                CloseModalDialog(delegate {
                    // The check is strictly less-than: if the cost were 10, a total of 9 opens the
                    // shortage dialog and a total of 10 sends the request.
                    if (G.UserInfo.stone.GetTotalStone() < Constants.ITEM_LIMIT_STONE_USED_QUANTITY)
                    {
                        ShowStoneShortDialog(LANRIVEX.Tables.String.ConvertString(393738), OnClose);
                    }
                    else
                    {
                        RequestInventoryReleasedItemLimits(OnClose);
                    }
                });
            };
            OpenModalDialog(data);
        }

        /// <summary>
        /// Shows the loading UI and keeps its flag, so that the success callback and the error
        /// callback both hide that same loading instance before going on.
        /// </summary>
        private static void RequestInventoryReleasedItemLimits(Action OnClose)
        {
            byte loadingFlag = LoadingUITask.Show();
            ApiInventoryReleasedItemLimits www = new ApiInventoryReleasedItemLimits();
            www.Initialize(ApiErrorConfig.eSCREENID.INVENTORY_TOP, delegate (ApiBase data) {
                LoadingUITask.Hide(loadingFlag);
                ApiInventoryReleasedItemLimitsComplete(data, OnClose);
            }, delegate (ApiBase data, ApiErrorConfig.eACTION reaction) {
                LoadingUITask.Hide(loadingFlag);
                ApiInventoryReleasedItemLimitsError(data, reaction, OnClose);
            });
            WebRequestManager.WebRequest(www);
        }

        private static void ApiInventoryReleasedItemLimitsComplete(ApiBase data, Action OnClose)
        {
            ApiInventoryReleasedItemLimits limits = data as ApiInventoryReleasedItemLimits;
            // Replaces the stone info and the item limit with the server's values instead of
            // adjusting the local ones, then shows the result message with OnClose as its
            // callback.
            G.UserInfo.stone = new global::UserInfo.StoneInfo(limits.ApiResponse.Value.Stones);
            G.UserInfo.ItemLimits.Item = limits.ApiResponse.Value.ItemLimitCount;
            G.ShowCommonDialogMessage(LANRIVEX.Tables.String.Format(393739, new object[] { Constants.ITEM_LIMIT_RELEASE_QUANTITY }), OnClose);
        }

        /// <summary>
        /// On error only OnClose runs, if set; the response and the chosen error action are not
        /// read.
        /// </summary>
        private static void ApiInventoryReleasedItemLimitsError(ApiBase data, ApiErrorConfig.eACTION selecedAction, Action OnClose)
        {
            if (OnClose != null)
            {
                OnClose();
            }
        }

        /// <summary>
        /// Back closes and passes OnClose. The jewel button closes and then sends 10104 with the
        /// leader's job code to the header and footer task, without OnClose.
        /// </summary>
        public static void ShowJewelOverflowDialog(TaskBase nowTask, string text, Action OnClose)
        {
            CommonModalWindowData data = new CommonModalWindowData {
                text = text
            };
            CommonModalWindowData.ButtonSetting button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CloseModalDialog(OnClose));
            CommonModalWindowData.ButtonSetting setting2 = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.jewel, () => CloseModalDialog(() => G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, 10104, G.UserInfo.leaderJobCode)));
            data.SetButton(button, setting2);
            OpenModalDialog(data);
        }

        /// <summary>
        /// One back button that closes the dialog and passes OnClose; title and text are set
        /// directly.
        /// </summary>
        public static void ShowBackDialog(string title, string text, Action OnClose)
        {
            CommonModalWindowData data = new CommonModalWindowData();
            CommonModalWindowData.ButtonSetting button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CloseModalDialog(OnClose));
            data.SetButton(button);
            data.text = text;
            data.title = title;
            OpenModalDialog(data);
        }

        /// <summary>
        /// The text is the first parameter string, a blank line, one line per item name, a blank
        /// line, and then the second string. With names A and B it reads header, empty, A, B,
        /// empty, footer; an empty list leaves two blank lines between the strings.
        /// </summary>
        public static void ShowStackItemOverflowDialog(List<string> overflowItemNames, Action OnClose, Action OnDecide)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(G.stringsParamHolder.Param<string>(393721, 1));
            builder.Append("\n");
            foreach (string str in overflowItemNames)
            {
                builder.AppendLine(str);
            }
            builder.Append("\n");
            builder.AppendLine(G.stringsParamHolder.Param<string>(393722, 1));
            CommonBackOkWindowData data = new CommonBackOkWindowData {
                text = builder.ToString()
            };
            data.onBack = delegate {
                CloseModalDialog(OnClose);
            };
            data.onOk = delegate {
                CloseModalDialog(OnDecide);
            };
            OpenModalDialog(data);
        }

        public static void ShowMainSlotEmptyDialog(TaskBase nowTask, eCLASS showingClassCode, string text, Action OnDecide)
        {
            CommonModalWindowData data = new CommonModalWindowData {
                text = text
            };
            // Equip opens the main tab of character equip for the shown class through the header and footer task,
            // after the dialog closes. OnDecide does not run on this path.
            CommonModalWindowData.ButtonSetting button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.equip, delegate {
                CloseModalDialog(() => G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, 10100, new CharacterEquipTask.EntryArgs(CharacterEquipTopComponent.eTAB.MAIN, showingClassCode)));
            });
            // OK closes and passes OnDecide.
            CommonModalWindowData.ButtonSetting setting2 = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () => CloseModalDialog(OnDecide));
            data.SetButton(button, setting2);
            OpenModalDialog(data);
        }

        /// <summary>
        /// Path of the prefab that OnInitialize loads as the single panel whose CommonUIComponent
        /// serves every view in HandleMessage.
        /// </summary>
        private string ItemDetailPrefabPath
        {
            get
            {
                return "UI/Common/Component/pre_Pnl_CommonUI";
            }
        }
    }
}
