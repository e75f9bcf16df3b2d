/*
 * Runs the option menu. On add it builds the top, profile and sound panels and tells the
 * header/footer task message 20020 with true. HandleMessage maps each message id to opening or
 * closing a panel, starting account linking, opening a web view for the current menu state, saving
 * the three volume levels, or updating the top component's menu state and animation flag. Closing
 * a child panel or the web view sets the state back to Top, while closing the top menu sets it to
 * Close. On release the panels are cleaned up, a save-sound message is posted, and 20020 is sent
 * again with false.
 */
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Utils;
using UnityEngine;

namespace LANRIVEX.Task
{
public class OptionTask : TaskBase
{
    #pragma warning disable 0429
    const string pnlOptionPath      = "UI/Common/Component/Pre_Pnl_Menu_top";
    const string pnlProfilePath     = "UI/Common/Component/Pre_Pnl_Menu_profile";
    const string pnlSoundPath       = "UI/Common/Component/Pre_Pnl_Menu_sound";
    const string pnlWebviewPath     = "UI/Common/Component/Pre_Pnl_Menu_webView";

    /// <summary>
    /// Message ids understood by HandleMessage; any other id is ignored.
    /// </summary>
    public const ushort MessageID_OpenTopMenu = 10001;
    public const ushort MessageID_OpenPresetChat = 10002;
    public const ushort MessageID_OpenProfile = 10003;
    public const ushort MessageID_OpenAccountRelation = 10004;
    public const ushort MessageID_OpenSound = 10005;

    public const ushort MessageID_OpenWebView = 10006;
    public const ushort MessageID_SaveSoundSettings = 10008;

    public const ushort MessageID_CloseTopMenu = 10020;
    public const ushort MessageID_CloseProfile = 10021;
    public const ushort MessageID_CloseSound = 10022;
    public const ushort MessageID_CloseWebView = 10024;
    public const ushort MessageID_ChangeIsAnimatedFlag = 10026;


    // UIマネージャー
    UIManager uiManager;

    // Panel
    ushort pnl_optionTop;
    ushort pnl_optionmenu;
    ushort pnl_optionProfile;
    ushort pnl_optionSound;

    // Component
    OptionTopComponent topComponent;
    OptionProfileComponent profileComponent;
    OptionSoundComponent soundComponent;

    bool BeforeReturnButtonStatus;              // オプションタスクに来る前の戻るボタンの状態


    /*======================================
     * ほとんどは生成(Method)で済ます。
     *======================================
     */

    public OptionTask()
            : base(TaskType.OptionTask) { }

    //Taskの登録
    public override void OnAddTask()
    {
        // The panels are created before the base registration runs.
        InitializeProfilePrefabs();
        
        base.OnAddTask();



    }

    //初期化
    public override void OnInitialize()
    {
        base.OnInitialize();


    }

    //終了
    public override void OnRelease()
    {
        uiManager.cleanUp();

        // Volume saving is posted to this task's own type rather than run directly here.
        G.taskScheduler.PostMessage(TaskType.OptionTask, MessageID_SaveSoundSettings, null);
        // Undoes the 20020 true sent when the panels were created.
        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, 20020, false);


        base.OnRelease();
    }


    private void InitializeProfilePrefabs()
    {
        uiManager = new UIManager();

        pnl_optionTop       = uiManager.addPanel(pnlOptionPath);
        topComponent        = uiManager.getTransform(pnl_optionTop).gameObject.AddComponent<OptionTopComponent>();

        pnl_optionProfile   = uiManager.addPanel(pnlProfilePath);
        profileComponent    = uiManager.getTransform(pnl_optionProfile).gameObject.AddComponent<OptionProfileComponent>();

        pnl_optionSound      = uiManager.addPanel(pnlSoundPath);
        soundComponent       = uiManager.getTransform(pnl_optionSound).gameObject.AddComponent<OptionSoundComponent>();

        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, 20020, true);
    }

    // 連携解除OR登録ボタン
    void OnAccountLinkButton()
    {
        Debug.Log("this is account link button");

        // The callback's second argument is the link token on success and error details otherwise.
        LinkAuth.RequestLinkAuthToken((linkResult, linkAuthTokenOrErrorDetails) => {
            // リンキング登録失敗
            if (linkResult != LinkErrorHandle.ResultCode.SUCCESS) {

				// On failure, message 20004 goes to the header/footer and the result code is shown
				// as "<code> ERROR".
				G.taskScheduler.PostMessage(
                    TaskType.HeaderFooterTask, 20004);
				G.ShowSystemMessage(string.Format("{0} ERROR", linkResult));

				return;

			} else {


				// On success the token is registered with the server first; the provider is
				// connected only in that request's completion callback.
				UserRegisterLinkRequest request = new UserRegisterLinkRequest();
				request.LinkAuthToken = linkAuthTokenOrErrorDetails;

				ApiUserRegisterLink api = new ApiUserRegisterLink(request);
				api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, onApiUserRegisterLinkComplete, null);
				WebRequestManager.WebRequest(api);
			}
		});
	}


	void onApiUserRegisterLinkComplete(ApiBase data)
	{
        // トークン登録が完了したのでUSERのPROVIDERとの紐づけ処理を実行する
        LinkAuth.ConnectLinkAuthTokenWithProvider();
    }

    // プリセットチャットボタン(ON)
    void OnPushOpenPresetChat()
    {
    }

    /// <summary>
    /// Only the four web-backed menu states map to a web view mode; any other state is logged and
    /// yields None.
    /// </summary>
    eWEBVIEW_MODE MenuStateToWebViewMode(OptionTopComponent.eCurrentMenuState currentMenuState)
    {
        switch(currentMenuState)
        {
            case OptionTopComponent.eCurrentMenuState.Infomation: return eWEBVIEW_MODE.Infomation;
            case OptionTopComponent.eCurrentMenuState.Help: return eWEBVIEW_MODE.Help;
            case OptionTopComponent.eCurrentMenuState.Inquiry: return eWEBVIEW_MODE.Inquiry;
            case OptionTopComponent.eCurrentMenuState.ServiceAgreement: return eWEBVIEW_MODE.ServiceAgreement;
            default:
                TriLogger.LogError("Option call WebView : type non supported : " + currentMenuState);
                return eWEBVIEW_MODE.None;
        }
    }

    void OnClosedWebView()
    {
        // Routed through HandleMessage so that closing the web view resets the menu state in the
        // same place as the other close messages.
        G.taskScheduler.SendMessage(TaskType.OptionTask, MessageID_CloseWebView, null);
    }

    public override object HandleMessage(Message message)
    {
        switch (message.ID)
        {
            case MessageID_OpenTopMenu:
                topComponent.Open();
                break;
            case MessageID_OpenPresetChat:
                OnPushOpenPresetChat();
                break;
            case MessageID_OpenProfile:
                profileComponent.Open();
                break;
            case MessageID_OpenAccountRelation:
                OnAccountLinkButton();
                break;
            case MessageID_OpenSound:
                soundComponent.Open();
                break;
            case MessageID_OpenWebView:
                // The mode comes from the top component's state at the moment the message is
                // handled.
                CommonUITask.OpenWebViewDialog(MenuStateToWebViewMode(topComponent.currentMenuState), OnClosedWebView);
                break;
            case MessageID_SaveSoundSettings:
                // Each volume is read from the audio manager and stored under its own key.
                TerminalStorageParamator.Save("BGMVolume", G.audioManager.GetVolume(eVOLUME.BGM));
                TerminalStorageParamator.Save("SEVolume", G.audioManager.GetVolume(eVOLUME.SE));
                TerminalStorageParamator.Save("VOICEVolume", G.audioManager.GetVolume(eVOLUME.VOICE));
                break;
            case MessageID_CloseTopMenu:
                topComponent.currentMenuState  = OptionTopComponent.eCurrentMenuState.Close;
                topComponent.Close();
                break;
            case MessageID_CloseProfile:
                topComponent.currentMenuState  = OptionTopComponent.eCurrentMenuState.Top;
                profileComponent.Close();
                break;
            case MessageID_CloseSound:
                topComponent.currentMenuState  = OptionTopComponent.eCurrentMenuState.Top;
                soundComponent.Close();
                break;
            case MessageID_CloseWebView:
                topComponent.currentMenuState = OptionTopComponent.eCurrentMenuState.Top;
                break;
            case MessageID_ChangeIsAnimatedFlag:
                // The message parameter must be a bool; any other type or null throws when it is
                // unboxed.
                topComponent.isAnimated = (bool)message.param;
                break;
            default: break;
        }
        return null;
    }

}
}
