/*
 * Runs the guild screen: it attaches a GrpGuildComponent to the given node, then fills it either
 * with the player's own guild or with recommended guilds from the G models. From there it opens
 * sub-panels (create, search, applications, guild info, expulsion, master change, other guild)
 * through a UIManager that owns their GameObjects, and gives each panel callbacks that lead back
 * into this controller. Most server requests are wrapped in ShowLoading and HideLoading, which
 * share one static token so that overlapping requests show a single loading UI. The `mode` value
 * set while loading decides which lists the application panel fetches. The search, application and
 * other-guild panel fields are nulled when those panels close, and the refresh paths check them so
 * that only panels still open are updated. Initialize must run before Open; ReOpen is registered
 * with G.GuildModel and rebuilds every panel from scratch.
 */
using LANRIVEX.Api;
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using MsgPack;
using UniLinq;

public class GuildUIController : ICompanyUIController
{
    /// <summary>
    /// Set to NOTJOIN in UpdateUI or to MASTER or MEMBER in SetJoinGuild. OpenGuildRequestControl
    /// and UpdateGuildRequestControl read it to choose which list to request. Until the first load
    /// sets it, it holds the enum's default value.
    /// </summary>
    public eGuildMode mode { get; private set; }
    private GameObject nodeObject;
    private GrpGuildComponent guildComponent;
    private UIManager uiManager;
    /// <summary>
    /// Token returned by LoadingUITask.Show, where zero means no loading UI is showing. Because it
    /// is static, every controller instance shares the same loading UI.
    /// </summary>
    private static byte loadingUIFlag = 0;
    /// <summary>
    /// Non-null only while the application panel is open; its close tween sets it back to null, and
    /// JoinApplyCancel and OnCompleteInvitedApply test it before refreshing.
    /// </summary>
    private PnlGuildApplicationComponent guildRequestControlComponent;
    private PnlGuildSearchComponent guildSearchComponent;
    /// <summary>
    /// UIManager id of the expulsion panel. It is kept in a field because the callbacks built in
    /// Expulsion remove the panel later, outside OpenGuildMemberExpulsion.
    /// </summary>
    private ushort pnlGuildExpulsion;
    private PnlGuildExpulsionComponent guildExpulsionComponent;
    /// <summary>
    /// UIManager id of the master-change panel, which MasterChange's callbacks remove later, just
    /// as pnlGuildExpulsion is used for the expulsion panel.
    /// </summary>
    private ushort pnlGuildMasterChange;
    private PnlGuildMasterChangeComponent guildMasterChangeComponent;
    private PnlGuildOtherGuildComponent guildOtherGuildComponent;

    /// <summary>
    /// Character limits handed to the name, introduction and notice input fields of the make,
    /// search and info panels.
    /// </summary>
    private readonly int GUILD_NAME_CHARLIMIT = 8;
    private readonly int GUILD_INTRODUCTION_CHARLIMIT = 20;
    private readonly int GUILD_NOTICE_CHARLIMIT = 50;


    /// <summary>
    /// Adds the top-level component to the node and links it back to this controller. It then
    /// registers ReOpen with G.GuildModel so the model can rebuild this screen. Open and UpdateUI
    /// depend on guildComponent and uiManager, so this call must come first.
    /// </summary>
    public void Initialize(GameObject node)
    {
        nodeObject = node;
        guildComponent = nodeObject.AddComponent<GrpGuildComponent>();
        guildComponent.SetController(this);
        uiManager = new UIManager();

        G.GuildModel.SetResetFunction(ReOpen);
    }

    /// <summary>
    /// Shows the loading UI only when none is up, so nested requests do not stack it. For example,
    /// two ShowLoading calls followed by a single HideLoading remove it completely.
    /// </summary>
    public static void ShowLoading()
    {
        if (loadingUIFlag != 0)
        {
            return;
        }

        loadingUIFlag = LoadingUITask.Show();
    }

    /// <summary>
    /// Does nothing when no loading UI is showing, so completion paths may call it more than once.
    /// Resetting the token to zero lets the next ShowLoading open the loading UI again.
    /// </summary>
    public static void HideLoading()
    {
        if (loadingUIFlag == 0)
        {
            return;
        }

        LoadingUITask.Hide(loadingUIFlag);
        loadingUIFlag = 0;
    }

    public void ReOpen()
    {
        // Every panel owned by the old manager is cleaned up first. A fresh manager is created
        // before Open so that the new panels are not added to the discarded one.
        uiManager.cleanUp();
        uiManager = new UIManager();
        Open();
    }

    /// <summary>
    /// Wires the top-level buttons and then starts loading. The node only becomes visible once
    /// UpdateUI has its data.
    /// </summary>
    public void Open()
    {
        guildComponent.SetGuildCreateAction(OpenGuildCreate);
        guildComponent.PushSearch = OpenGuildSearch;
        guildComponent.PushRequestControl = OpenGuildRequestControl;
        guildComponent.SetRankingActive(false);
        UpdateUI();
    }

    /// <summary>
    /// Only hides the node; panels held by uiManager stay until OnClean or ReOpen.
    /// </summary>
    public void Close()
    {
        nodeObject.SetActive(false);
    }

    public void UpdateUI()
    {
        // The old list is cleared first so that stale entries are not shown while the request is
        // pending.
        guildComponent.CleanupList();

        if (G.UserInfo.IsGuild)
        {
            ShowLoading();
            G.GuildModel.UpdateCurrentAll(() =>
            {
                // SetJoinGuild sets mode to MASTER or MEMBER, so SetMode(mode) must come after it.
                // The loading UI is hidden only when the member list has finished filling.
                SetJoinGuild(G.GuildModel.Guild, () => HideLoading());
                guildComponent.SetAlertActive(G.GuildModel.IsAlertIcon());
                guildComponent.SetMode(mode);
                // The node is activated only after the data has arrived, so the first open never
                // shows an empty screen.
                if (!nodeObject.activeSelf)
                {
                    nodeObject.SetActive(true);
                }
            }, ApiErrorConfig.eSCREENID.GUILD_TOP);
        }
        else
        {
            // A player outside a guild has only one mode, so it can be set before the request
            // instead of inside the callback.
            mode = eGuildMode.NOTJOIN;
            ShowLoading();
            G.NotBelongGuild.CurrentAllUpdate(() =>
            {
                SetNotjoinGuildList(G.NotBelongGuild.RecommendGuilds, () => HideLoading());
                guildComponent.SetAlertActive(G.NotBelongGuild.IsAlertIcon());
                guildComponent.SetMode(mode);
                if (!nodeObject.activeSelf)
                {
                    nodeObject.SetActive(true);
                }
            }, ApiErrorConfig.eSCREENID.GUILD_TOP);
        }
    }

    /// <summary>
    /// Unregisters the reset function so that G.GuildModel no longer calls ReOpen on this
    /// controller after its panels are gone.
    /// </summary>
    public void OnClean()
    {
        uiManager.cleanUp();
        G.GuildModel.SetResetFunction(null);
    }

    /// <summary>
    /// Builds the guild-make panel. The create button sends the typed name to CreateGuild, and the
    /// close button plays the close tween and then removes the panel by the id captured here.
    /// </summary>
    private void OpenGuildCreate()
    {
        var id = uiManager.addPanel("UI/Common/Component/pre_Pnl_Guild_Make");
        var component = uiManager.getGameObject(id).AddComponent<PnlGuildMakeComponent>();
        component.SetUserName(G.UserInfo.username);
        component.SetupGuildNameInput(GUILD_NAME_CHARLIMIT, String.ConvertString(394251));
        component.SetInfo(String.ConvertString(394226));

        component.PushCreate = () =>
        {
            ShowLoading();
            G.GuildModel.CreateGuild(component.GetInputGuildName(), guild =>
            {
                // The new guild's Id is stored in G.UserInfo.GuildID before the dialog's OK button
                // calls UpdateUI to reload the top screen.
                G.UserInfo.GuildID = guild.Id;
                var data = new CommonModalWindowData();
                data.text = String.ConvertString(394227);
                var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
                {
                    CommonUITask.CloseModalDialog();
                    UpdateUI();
                });
                data.SetButton(ok);
                CommonUITask.OpenModalDialog(data);
                HideLoading();
                // The make panel is removed from uiManager only when its close tween finishes.
                component.PlayTween(PnlGuildMakeComponent.eAnimationType.CLOSE, () => uiManager.remove(id));
            }, errorcode =>
            {
                // On a duplicate-name error a dialog is shown and the make panel stays open, so
                // another name can be entered.
                if (errorcode == Constants.ERROR_CODE_DUPLICATE_GUILD_NAME)
                {
                    var data = new CommonModalWindowData();
                    data.text = String.ConvertString(394228);
                    CommonUITask.OpenModalDialog(data);
                    HideLoading();
                }
            }, ApiErrorConfig.eSCREENID.GUILD_MAKE);
        };
        component.PushClose = () => component.PlayTween(PnlGuildMakeComponent.eAnimationType.CLOSE, () => uiManager.remove(id));
        component.PlayTween(PnlGuildMakeComponent.eAnimationType.OPEN, null);
    }

    /// <summary>
    /// Asks for confirmation before rejecting an applicant; the message is the user name followed
    /// by a localized text. After success UpdateGuildRequestControl re-fetches the active tab, and
    /// it hides loading once the list is filled.
    /// </summary>
    public void ApplyRequestReject(string friendCode, string userName)
    {
        var modal_data = new CommonModalWindowData();
        var cancel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () =>
        {
            CommonUITask.CloseModalDialog();
        });
        var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
        {
            CommonUITask.CloseModalDialog();
            ShowLoading();

            G.GuildModel.RequestReject(friendCode, () =>
            {
                UpdateGuildRequestControl(guildRequestControlComponent);
            }, ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
        });
        modal_data.text = userName + String.ConvertString(394258);
        modal_data.SetButton(cancel, ok);
        CommonUITask.OpenModalDialog(modal_data);
    }

    /// <summary>
    /// Accepts the applicant without confirmation, then refreshes the application panel's active
    /// tab.
    /// </summary>
    public void ApplyRequestAccept(string friendCode, string userName)
    {
        G.GuildModel.RequestAccept(friendCode, () =>
        {
            UpdateGuildRequestControl(guildRequestControlComponent);
        }, ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
    }

    /// <summary>
    /// Tab handler for plain members. Only the REQUEST tab is handled, and it lists invited users,
    /// not requested ones.
    /// </summary>
    private void ChangeGuildMemberTab(PnlGuildApplicationComponent.eTab tab, PnlGuildApplicationComponent component)
    {
        switch (tab)
        {
            case PnlGuildApplicationComponent.eTab.REQUEST:
                ShowLoading();
                G.GuildModel.UpdateCurrentInvitedUsers(friends => component.UpdateUserList(GuildFriendBigBannerScrollComponent.eMode.INVITED, friends, () => HideLoading())
                    , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                break;
        }
    }

    /// <summary>
    /// Tab handler for the guild master. REQUEST lists users who applied to the guild, and
    /// INVITATION lists users the guild invited. Any other tab value sends no request.
    /// </summary>
    private void ChangeGuildMasterTab(PnlGuildApplicationComponent.eTab tab, PnlGuildApplicationComponent component)
    {
        switch (tab)
        {
            case PnlGuildApplicationComponent.eTab.REQUEST:
                ShowLoading();
                G.GuildModel.UpdateCurrentRequestedUsers(friends => component.UpdateUserList(GuildFriendBigBannerScrollComponent.eMode.REQUESTED, friends, () => HideLoading())
                    , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                break;
            case PnlGuildApplicationComponent.eTab.INVITATION:
                ShowLoading();
                G.GuildModel.UpdateCurrentInvitedUsers(friends => component.UpdateUserList(GuildFriendBigBannerScrollComponent.eMode.INVITED, friends, () => HideLoading())
                    , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                break;
        }
    }

    /// <summary>
    /// Tab handler for players outside a guild. REQUEST lists guilds the player applied to, and
    /// INVITATION lists guilds that invited the player.
    /// </summary>
    private void ChangeNotjoinGuildTab(PnlGuildApplicationComponent.eTab tab, PnlGuildApplicationComponent component)
    {
        switch (tab)
        {
            case PnlGuildApplicationComponent.eTab.REQUEST:
                ShowLoading();
                G.NotBelongGuild.UpdateCurrentRequestedGuilds(guilds => component.UpdateGuildList(guilds, () => HideLoading())
                    , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                break;
            case PnlGuildApplicationComponent.eTab.INVITATION:
                ShowLoading();
                G.NotBelongGuild.UpdateCurrentInvitedGuilds(guilds => component.UpdateGuildList(guilds, () => HideLoading())
                    , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                break;
        }
    }

    /// <summary>
    /// Opens the application panel. Loading is shown at the start and hidden when the first list
    /// has filled, which happens only after the open tween completes.
    /// </summary>
    private void OpenGuildRequestControl()
    {
        ShowLoading();
        var id = uiManager.addPanel("UI/Common/Component/pre_Pnl_Guild_Application");
        guildRequestControlComponent = uiManager.getGameObject(id).AddComponent<PnlGuildApplicationComponent>();
        guildRequestControlComponent.SetMode(mode, this);
        // On close the field is nulled so that later refresh paths skip this panel, and the top
        // screen is reloaded.
        guildRequestControlComponent.PushClose = () =>
        {
            guildRequestControlComponent.PlayTween(PnlGuildApplicationComponent.eAnimationType.CLOSE, () =>
            {
                uiManager.remove(id);
                guildRequestControlComponent = null;
                UpdateUI();
            });
        };

        // Picks the tab handler and the first list by mode. MASTER starts with requested users,
        // MEMBER with invited users, and NOTJOIN with the guilds the player applied to.
        switch (mode)
        {
            case eGuildMode.MASTER:
                guildRequestControlComponent.PushTab = tab => ChangeGuildMasterTab(tab, guildRequestControlComponent);
                guildRequestControlComponent.PlayTween(PnlGuildApplicationComponent.eAnimationType.OPEN, () => 
                G.GuildModel.UpdateCurrentRequestedUsers(friends => guildRequestControlComponent.UpdateUserList(GuildFriendBigBannerScrollComponent.eMode.REQUESTED, friends, () => HideLoading())
                    , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST));
                break;
            case eGuildMode.MEMBER:
                guildRequestControlComponent.PushTab = tab => ChangeGuildMemberTab(tab, guildRequestControlComponent);
                guildRequestControlComponent.PlayTween(PnlGuildApplicationComponent.eAnimationType.OPEN, () =>
                G.GuildModel.UpdateCurrentInvitedUsers(friends => guildRequestControlComponent.UpdateUserList(GuildFriendBigBannerScrollComponent.eMode.INVITED, friends, () => HideLoading())
                    , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST));
                break;
            case eGuildMode.NOTJOIN:
                guildRequestControlComponent.PushTab = tab => ChangeNotjoinGuildTab(tab, guildRequestControlComponent);
                guildRequestControlComponent.PlayTween(PnlGuildApplicationComponent.eAnimationType.OPEN, () =>
                G.NotBelongGuild.UpdateCurrentRequestedGuilds(guilds => guildRequestControlComponent.UpdateGuildList(guilds, () => HideLoading())
                    , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST));
                break;
        }
    }

    /// <summary>
    /// Re-fetches whichever list the panel currently shows. For example, MASTER with the INVITATION
    /// tab active calls UpdateCurrentInvitedUsers. MEMBER ignores the tab and always reloads
    /// invited users.
    /// </summary>
    private void UpdateGuildRequestControl(PnlGuildApplicationComponent component)
    {
        ShowLoading();
        switch (mode)
        {
            case eGuildMode.MASTER:
                switch (component.ActiveTab)
                {
                    case PnlGuildApplicationComponent.eTab.REQUEST:
                        G.GuildModel.UpdateCurrentRequestedUsers(friends => component.UpdateUserList(GuildFriendBigBannerScrollComponent.eMode.REQUESTED, friends, () => HideLoading())
                            , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                        break;
                    case PnlGuildApplicationComponent.eTab.INVITATION:
                        G.GuildModel.UpdateCurrentInvitedUsers(friends => component.UpdateUserList(GuildFriendBigBannerScrollComponent.eMode.INVITED, friends, () => HideLoading())
                               , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                        break;
                }
                break;
            case eGuildMode.MEMBER:
                G.GuildModel.UpdateCurrentInvitedUsers(friends => component.UpdateUserList(GuildFriendBigBannerScrollComponent.eMode.INVITED, friends, () => HideLoading())
                    , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                break;
            case eGuildMode.NOTJOIN:
                switch (component.ActiveTab)
                {
                    case PnlGuildApplicationComponent.eTab.REQUEST:
                        G.NotBelongGuild.UpdateCurrentRequestedGuilds(guilds => component.UpdateGuildList(guilds, () => HideLoading())
                            , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                        break;
                    case PnlGuildApplicationComponent.eTab.INVITATION:
                        G.NotBelongGuild.UpdateCurrentInvitedGuilds(guilds => component.UpdateGuildList(guilds, () => HideLoading())
                            , ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Opens the search panel. Each search clears the message and the old results before querying
    /// with the typed name and the recruitment and initiation settings.
    /// </summary>
    private void OpenGuildSearch()
    {
        var id = uiManager.addPanel("UI/Common/Component/pre_Pnl_Guild_Search");
        guildSearchComponent = uiManager.getGameObject(id).AddComponent<PnlGuildSearchComponent>();

        guildSearchComponent.SetController(this);
        guildSearchComponent.SetupGuildNameInput(GUILD_NAME_CHARLIMIT, String.ConvertString(394251));
        guildSearchComponent.SetSearchMessage(String.ConvertString(394231));

        guildSearchComponent.PushSearch = () =>
        {
            ShowLoading();

            guildSearchComponent.SetSearchMessage(string.Empty);
            guildSearchComponent.CleanupGuildList();
            G.GuildModel.SearchGuild(guildSearchComponent.GetGuildName(), guildSearchComponent.GetRecruitment(), guildSearchComponent.GetInitiation()
            , guildSummaries =>
            {
                // The player's own guild is dropped from the results. If the search returns guilds
                // 5 and 9 and G.UserInfo.GuildID is 9, only guild 5 is listed.
                var resultSummaries = guildSummaries.Where(a => a.Id != G.UserInfo.GuildID).ToList();

                // When nothing remains after filtering, loading is hidden and a dialog is shown
                // instead of an empty list.
                if(resultSummaries.Count <= 0)
                {
                    HideLoading();
                    var data = new CommonModalWindowData();
                    var cancel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () =>
                        CommonUITask.CloseModalDialog());
                    data.text = String.ConvertString(394257);
                    data.SetButton(cancel);

                    CommonUITask.OpenModalDialog(data);
                }
                else
                {
                    guildSearchComponent.UpdateGuildList(resultSummaries, () => HideLoading());
                }

            }, ApiErrorConfig.eSCREENID.GUILD_FIND);
        };

        // The field is nulled after the close tween, so join and cancel refreshes stop re-running
        // the search.
        guildSearchComponent.PushClose = () => guildSearchComponent.PlayTween(PnlGuildSearchComponent.eAnimationType.CLOSE,
             () =>
             {
                 uiManager.remove(id);
                 guildSearchComponent = null;
             });

        guildSearchComponent.PlayTween(PnlGuildSearchComponent.eAnimationType.OPEN, null);
    }

    /// <summary>
    /// Re-runs the search with the inputs the panel still holds, using the same filtering and
    /// empty-result dialog as PushSearch. It is called after a join request or a cancel so the
    /// results reflect the new state.
    /// </summary>
    private void UpdateGuildSearch(PnlGuildSearchComponent component)
    {
        ShowLoading();

        component.SetSearchMessage(string.Empty);
        component.CleanupGuildList();
        G.GuildModel.SearchGuild(component.GetGuildName(), component.GetRecruitment(), component.GetInitiation()
        , guildSummaries =>
        {
            var resultSummaries = guildSummaries.Where(a => a.Id != G.UserInfo.GuildID).ToList();

            if (resultSummaries.Count <= 0)
            {
                HideLoading();
                var data = new CommonModalWindowData();
                var cancel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () =>
                    CommonUITask.CloseModalDialog());
                data.text = String.ConvertString(394257);
                data.SetButton(cancel);

                CommonUITask.OpenModalDialog(data);
            }
            else
            {
                component.UpdateGuildList(resultSummaries, () => HideLoading());
            }

        }, ApiErrorConfig.eSCREENID.GUILD_FIND);
    }

    /// <summary>
    /// Compares the five editable values of the guild as loaded with the values in the panel. If
    /// any one differs, all five are sent and UpdateUI reloads the screen. For example, if only the
    /// notice is edited, doUpdate becomes true and the unchanged name is sent again. If nothing
    /// changed, no request is made.
    /// </summary>
    private void UpdateGuildInfo(Guild guild, PnlGuildInfoComponent component)
    {
        bool doUpdate = false;

        if(guild.Name != component.GetGuildName())
        {
            doUpdate = true;
        }

        if (guild.Information != component.GetGuildNotice())
        {
            doUpdate = true;
        }

        if (guild.Introduction != component.GetGuildIntroduction())
        {
            doUpdate = true;
        }

        if (guild.Initiation != component.GetInitiation())
        {
            doUpdate = true;
        }

        if (guild.Recruitment != component.GetRecruitment())
        {
            doUpdate = true;
        }
        if(doUpdate)
        {
            ShowLoading();
            G.GuildModel.UpdateGuildStatus(component.GetGuildName(), component.GetRecruitment(), component.GetInitiation(), component.GetGuildNotice(), component.GetGuildIntroduction()
            , () => UpdateUI()
            , ApiErrorConfig.eSCREENID.GUILD_GUILDPROFILE);
        }
    }

    /// <summary>
    /// Asks the master to confirm before LeaveGuild. After success the info panel plays its close
    /// tween, and UpdateUI then reloads the screen in not-joined mode.
    /// </summary>
    private void MasterWithDraw(PnlGuildInfoComponent component)
    {
        var data = new CommonModalWindowData();
        var cancel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () =>
            CommonUITask.CloseModalDialog());
        var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
        {
            CommonUITask.CloseModalDialog();
            ShowLoading();
            G.GuildModel.LeaveGuild(() => component.PlayTween(PnlGuildInfoComponent.eAnimationType.CLOSE,
            () => UpdateUI()), ApiErrorConfig.eSCREENID.GUILD_INFO);
        });
        data.text = String.ConvertString(394243);
        data.SetButton(cancel, ok);

        CommonUITask.OpenModalDialog(data);
    }

    /// <summary>
    /// Same confirm-then-leave flow as MasterWithDraw, but with the member's confirmation text.
    /// </summary>
    private void MemberWithDraw(PnlGuildInfoComponent component)
    {
        var data = new CommonModalWindowData();
        var cancel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CommonUITask.CloseModalDialog());
        var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
        {
            CommonUITask.CloseModalDialog();
            ShowLoading();
            G.GuildModel.LeaveGuild(() => component.PlayTween(PnlGuildInfoComponent.eAnimationType.CLOSE, () =>
            UpdateUI()), ApiErrorConfig.eSCREENID.GUILD_INFO);
        });
        data.text = String.ConvertString(394239);
        data.SetButton(cancel, ok);

        CommonUITask.OpenModalDialog(data);
    }

    /// <summary>
    /// Opens the expulsion list. The player's own entry, matched by FriendCode, is left out so the
    /// master cannot pick themselves. Loading is hidden once the list is filled.
    /// </summary>
    private void OpenGuildMemberExpulsion(Guild guild)
    {
        ShowLoading();
        pnlGuildExpulsion = uiManager.addPanel("UI/Common/Component/pre_Pnl_Guild_Expulsion");
        guildExpulsionComponent = uiManager.getGameObject(pnlGuildExpulsion).AddComponent<PnlGuildExpulsionComponent>();
        guildExpulsionComponent.SetController(this, GuildFriendBigBannerScrollComponent.eMode.EXPULSION);
        guildExpulsionComponent.PushClose = () =>
        {
            ShowLoading();
            guildExpulsionComponent.PlayTween(PnlGuildExpulsionComponent.eAnimationType.CLOSE, () =>
            {
                uiManager.remove(pnlGuildExpulsion);
            });
            // The guild is re-fetched while the close tween plays. The fresh copy is passed to
            // OpenGuildInfo, which hides loading when its open tween ends.
            G.GuildModel.UpdateCurrentGuild(data =>
            {
                OpenGuildInfo(data);
            }, ApiErrorConfig.eSCREENID.GUILD_INFO);
        };
        guildExpulsionComponent.UpdateMemberList(guild.Members.Where(a => a.FriendCode != G.UserInfo.FriendCode).ToList(), () => HideLoading());
        guildExpulsionComponent.SetInformation(String.ConvertString(394247));
        guildExpulsionComponent.PlayTween(PnlGuildExpulsionComponent.eAnimationType.OPEN, null);
    }

    /// <summary>
    /// Asks for confirmation and then purges the member. Both callbacks given to PurgeGuildMember
    /// close the expulsion panel and reopen the info panel with freshly fetched guild data. The
    /// message is the user name followed by a localized text.
    /// </summary>
    public void Expulsion(string friendCode, string userName)
    {
        var data = new CommonModalWindowData();
        var cancel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () =>
        {
            CommonUITask.CloseModalDialog();
        });
        var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
        {
            CommonUITask.CloseModalDialog();
            G.GuildModel.PurgeGuildMember(friendCode,
            () =>
            {
                ShowLoading();
                guildExpulsionComponent.PlayTween(PnlGuildExpulsionComponent.eAnimationType.CLOSE, () =>
                {
                    uiManager.remove(pnlGuildExpulsion);

                });
                G.GuildModel.UpdateCurrentGuild(complete =>
                {
                    OpenGuildInfo(complete);
                }, ApiErrorConfig.eSCREENID.GUILD_INFO);
            },
            () =>
            {
                ShowLoading();
                guildExpulsionComponent.PlayTween(PnlGuildExpulsionComponent.eAnimationType.CLOSE, () =>
                {
                    uiManager.remove(pnlGuildExpulsion);
                });
                G.GuildModel.UpdateCurrentGuild(error =>
                {
                    OpenGuildInfo(error);
                }, ApiErrorConfig.eSCREENID.GUILD_INFO);
            }, ApiErrorConfig.eSCREENID.GUILD_MEMBERLIST);
        });
        data.text = userName + String.ConvertString(394246);
        data.SetButton(cancel, ok);

        CommonUITask.OpenModalDialog(data);
    }

    /// <summary>
    /// Opens the list of members who can become master, again without the player's own entry.
    /// Closing it re-fetches the guild and returns to the info panel.
    /// </summary>
    public void OpenGuildMasterChange(Guild guild)
    {
        ShowLoading();
        pnlGuildMasterChange = uiManager.addPanel("UI/Common/Component/pre_Pnl_Guild_MasterChange");
        guildMasterChangeComponent = uiManager.getGameObject(pnlGuildMasterChange).AddComponent<PnlGuildMasterChangeComponent>();
        guildMasterChangeComponent.SetController(this, GuildFriendBigBannerScrollComponent.eMode.MASTERCHANGE);
        guildMasterChangeComponent.PushClose = () =>
        {
            ShowLoading();
            guildMasterChangeComponent.PlayTween(PnlGuildMasterChangeComponent.eAnimationType.CLOSE, () =>
            {
                uiManager.remove(pnlGuildMasterChange);
            });
            G.GuildModel.UpdateCurrentGuild(data =>
            {
                OpenGuildInfo(data);
            }, ApiErrorConfig.eSCREENID.GUILD_INFO);
        };
        guildMasterChangeComponent.UpdateMemberList(guild.Members.Where(a => a.FriendCode != G.UserInfo.FriendCode).ToList(), () => HideLoading());
        guildMasterChangeComponent.SetInformation(String.ConvertString(394250));
        guildMasterChangeComponent.PlayTween(PnlGuildMasterChangeComponent.eAnimationType.OPEN, null);
    }

    /// <summary>
    /// Asks for confirmation and then transfers ownership to the chosen member. Both callbacks
    /// close the master-change panel and reopen the info panel from a fresh fetch.
    /// </summary>
    public void MasterChange(string friendCode, string userName)
    {
        var data = new CommonModalWindowData();
        var cancel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () =>
        {
            CommonUITask.CloseModalDialog();
        });
        var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
        {
            CommonUITask.CloseModalDialog();
            G.GuildModel.ChangeGuildOwner(friendCode,
            () =>
            {
                ShowLoading();
                guildMasterChangeComponent.PlayTween(PnlGuildMasterChangeComponent.eAnimationType.CLOSE, () =>
                {
                    uiManager.remove(pnlGuildMasterChange);

                });
                G.GuildModel.UpdateCurrentGuild(complete =>
                {
                    OpenGuildInfo(complete);
                }, ApiErrorConfig.eSCREENID.GUILD_INFO);
            },
            () =>
            {
                ShowLoading();
                guildMasterChangeComponent.PlayTween(PnlGuildMasterChangeComponent.eAnimationType.CLOSE, () =>
                {
                    uiManager.remove(pnlGuildMasterChange);
                });
                G.GuildModel.UpdateCurrentGuild(error =>
                {
                    OpenGuildInfo(error);
                }, ApiErrorConfig.eSCREENID.GUILD_INFO);
            }, ApiErrorConfig.eSCREENID.GUILD_MEMBERLIST);
        });
        data.text = userName + String.ConvertString(394249);
        data.SetButton(cancel, ok);

        CommonUITask.OpenModalDialog(data);
    }

    /// <summary>
    /// Shows a single-button dialog with fixed text; the panel's detail button leads here.
    /// </summary>
    private void OpenGuildJoinBonus()
    {
        var data = new CommonModalWindowData();
        var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () => CommonUITask.CloseModalDialog());
        data.text = String.ConvertString(394242);
        data.SetButton(ok);

        CommonUITask.OpenModalDialog(data);
    }

    /// <summary>
    /// Builds the info panel for the given guild object and binds every action to that same object.
    /// Expulsion and master change first close and remove this panel, then open their own panel,
    /// which later reopens info with fresh data.
    /// </summary>
    private void OpenGuildInfo(Guild guild)
    {
        var id = uiManager.addPanel("UI/Common/Component/pre_Pnl_Guild_Info");
        var component = uiManager.getGameObject(id).AddComponent<PnlGuildInfoComponent>();
        component.Set(G.GuildModel.IsGuildMaster, guild);
        component.SetMasterGuildNameInput(GUILD_NAME_CHARLIMIT);
        component.SetMasterIntroductionInput(GUILD_INTRODUCTION_CHARLIMIT);
        component.SetMasterNoticeInput(GUILD_NOTICE_CHARLIMIT);
        component.SetMasterUpdateAction(() =>
        {
            UpdateGuildInfo(guild, component);
        });

        component.SetMasterWithDrawAction(() =>
        {
            MasterWithDraw(component);
        });
        component.SetMemberWithDrawAction(() =>
        {
            MemberWithDraw(component);
        });
        component.SetMasterExpulsionAction(() =>
        {
            component.PlayTween(PnlGuildInfoComponent.eAnimationType.CLOSE, () =>
            {
                uiManager.remove(id);
                OpenGuildMemberExpulsion(guild);
            });
        });
        component.SetMasterChangeAction(() =>
        {
            component.PlayTween(PnlGuildInfoComponent.eAnimationType.CLOSE, () =>
            {
                uiManager.remove(id);
                OpenGuildMasterChange(guild);
            });

        });
        component.PushDetail = () =>
        {
            OpenGuildJoinBonus();
        };
        // Closing removes the panel at once without a tween and reloads the top screen.
        component.PushClose = () =>
        {
            uiManager.remove(id);
            UpdateUI();
        };
        // The expulsion and master-change buttons appear only when the player owns the guild and
        // at least one other member exists. An owner alone, with Members.Count of 1, sees both
        // buttons hidden.
        if (guild.OwnerFriendCode == G.UserInfo.FriendCode && guild.Members.Count > 1)
        {
            component.SetExpulsionActive(true);
            component.SetMasterChangeActive(true);
        }
        else
        {
            component.SetExpulsionActive(false);
            component.SetMasterChangeActive(false);
        }
        // Hiding loading here ends the loading UI that callers such as the expulsion and
        // master-change close handlers showed.
        component.PlayTween(PnlGuildInfoComponent.eAnimationType.OPEN, () => HideLoading());
    }

    /// <summary>
    /// Sets mode from IsGuildMaster, then fills the top component. The info button captures this
    /// guild object, so the info panel shows the data from this load.
    /// </summary>
    private void SetJoinGuild(Guild guild, System.Action OnComplete)
    {
        if (G.GuildModel.IsGuildMaster)
        {
            mode = eGuildMode.MASTER;
        }
        else
        {
            mode = eGuildMode.MEMBER;
        }
        guildComponent.SetGuildInfo(guild);
        guildComponent.SetGuildInfoButton(() => OpenGuildInfo(guild));

        guildComponent.UpdateMemberList(guild.Members, OnComplete);
    }

    /// <summary>
    /// Fills the top list with summaries for a player outside a guild; OnComplete runs once the
    /// list is filled.
    /// </summary>
    private void SetNotjoinGuildList(List<GuildSummary> guildSummaries, System.Action OnComplete)
    {
        guildComponent.UpdateGuildList(guildSummaries, OnComplete);
    }

    /// <summary>
    /// Cancels a pending application. After success it refreshes each panel whose field is still
    /// non-null, turns off the other-guild panel's cancel button, and reloads the top screen.
    /// </summary>
    public void JoinApplyCancel(int guildID)
    {
        ShowLoading();
        G.NotBelongGuild.RequestCancel(guildID, () =>
        {
            if (guildRequestControlComponent != null)
            {
                UpdateGuildRequestControl(guildRequestControlComponent);
            }
            if (guildSearchComponent != null)
            {
                UpdateGuildSearch(guildSearchComponent);
            }
            if (guildOtherGuildComponent != null)
            {
                UpdateOtherGuildInfo(guildOtherGuildComponent, false);
            }
            UpdateUI();
        }, ApiErrorConfig.eSCREENID.GUILD_JOIN_RECOMMEND);
    }

    /// <summary>
    /// Closes the current dialog and reloads the top screen and any open search results. The error
    /// dialogs use it as their button handler.
    /// </summary>
    private void RequestJoinModalRefresh()
    {
        CommonUITask.CloseModalDialog();
        UpdateUI();
        if (guildSearchComponent != null)
        {
            UpdateGuildSearch(guildSearchComponent);
        }
    }

    /// <summary>
    /// Runs after RequestJoin succeeds. If G.UserInfo.IsGuild is then true, the OK button also
    /// closes the search and other-guild panels. Otherwise the application is pending, so the
    /// screens are refreshed and the other-guild panel shows its cancel button.
    /// </summary>
    void OnCompleteRequestJoin()
    {
        HideLoading();
        if (G.UserInfo.IsGuild)
        {
            var modaldata = new CommonModalWindowData();
            var okbutton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
            {
                CommonUITask.CloseModalDialog();
                UpdateUI();
                if (guildSearchComponent != null)
                {
                    guildSearchComponent.PushClose();
                }

                if (guildOtherGuildComponent != null)
                {
                    guildOtherGuildComponent.PushClose();
                }
            });
            modaldata.text = String.ConvertString(394259);
            modaldata.SetButton(okbutton);
            CommonUITask.OpenModalDialog(modaldata);
        }
        else
        {
            var modaldata = new CommonModalWindowData();
            var okbutton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
            {
                RequestJoinModalRefresh();

                if (guildOtherGuildComponent != null)
                {
                    UpdateOtherGuildInfo(guildOtherGuildComponent, true);
                }
            });
            modaldata.text = String.ConvertString(394236);
            modaldata.SetButton(okbutton);
            CommonUITask.OpenModalDialog(modaldata);
        }
    }

    /// <summary>
    /// A full guild gets its own message, and any other error code gets a generic one. Both buttons
    /// refresh through RequestJoinModalRefresh.
    /// </summary>
    void OnErrorRequestJoin(int errorcode)
    {
        HideLoading();
        if (errorcode == Constants.ERROR_CODE_GUILD_MEMBER_IS_FULL)
        {
            var modaldata = new CommonModalWindowData();
            var backbutton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, RequestJoinModalRefresh);
            modaldata.text = String.ConvertString(394232);
            modaldata.SetButton(backbutton);
            CommonUITask.OpenModalDialog(modaldata);
        }
        else
        {
            var modaldata = new CommonModalWindowData();
            var backbutton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, RequestJoinModalRefresh);
            modaldata.text = String.ConvertString(394262);
            modaldata.SetButton(backbutton);
            CommonUITask.OpenModalDialog(modaldata);
        }
    }

    /// <summary>
    /// A player already in a guild must confirm leaving first. The join request is sent only inside
    /// LeaveGuild's success callback, so it never goes out while the player still belongs to a
    /// guild.
    /// </summary>
    public void JoinApplyRequest(int guildID)
    {
        if (G.UserInfo.IsGuild)
        {
            var modaldata = new CommonModalWindowData();
            var cancel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () => CommonUITask.CloseModalDialog());
            var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
            {
                CommonUITask.CloseModalDialog();
                ShowLoading();
                G.GuildModel.LeaveGuild(() =>
                {
                    G.NotBelongGuild.RequestJoin(guildID, OnCompleteRequestJoin, OnErrorRequestJoin, ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
                }, ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
            });
            modaldata.text = String.ConvertString(394234);
            modaldata.SetButton(cancel, ok);
            CommonUITask.OpenModalDialog(modaldata);
        }
        else
        {
            G.NotBelongGuild.RequestJoin(guildID, OnCompleteRequestJoin, OnErrorRequestJoin, ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
        }
    }

    /// <summary>
    /// After an invitation is accepted, the OK button reloads the top screen and closes the search
    /// and application panels that are still open.
    /// </summary>
    void OnCompleteInvitedApply()
    {
        HideLoading();
        var modaldata = new CommonModalWindowData();
        var okbutton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
        {
            CommonUITask.CloseModalDialog();
            UpdateUI();
            if (guildSearchComponent != null)
            {
                guildSearchComponent.PushClose();
            }
            if (guildRequestControlComponent != null)
            {
                guildRequestControlComponent.PushClose();
            }
        });
        modaldata.text = String.ConvertString(394259);
        modaldata.SetButton(okbutton);
        CommonUITask.OpenModalDialog(modaldata);
    }

    /// <summary>
    /// Maps the error code to a message. Both request-is-full codes share one text. Every branch's
    /// button refreshes through RequestJoinModalRefresh.
    /// </summary>
    void OnErrorInvitedApply(int errorcode)
    {
        HideLoading();
        if (errorcode == Constants.ERROR_CODE_GUILD_MEMBER_IS_FULL)
        {
            var modaldata = new CommonModalWindowData();
            var backbutton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, RequestJoinModalRefresh);
            modaldata.text = String.ConvertString(394232);
            modaldata.SetButton(backbutton);
            CommonUITask.OpenModalDialog(modaldata);
        }
        else if (errorcode == Constants.ERROR_CODE_GUILD_MEMBERSHIP_REQUEST_IS_FULL
            || errorcode == Constants.ERROR_CODE_USER_MEMBERSHIP_REQUEST_IS_FULL)
        {
            var modaldata = new CommonModalWindowData();
            var backbutton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, RequestJoinModalRefresh);
            modaldata.text = String.ConvertString(394235);
            modaldata.SetButton(backbutton);
            CommonUITask.OpenModalDialog(modaldata);
        }
        else if (errorcode == Constants.ERROR_CODE_EXCEEDED_LIMIT_OF_DAY)
        {
            var modaldata = new CommonModalWindowData();
            var backbutton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, RequestJoinModalRefresh);
            modaldata.text = String.ConvertString(394237);
            modaldata.SetButton(backbutton);
            CommonUITask.OpenModalDialog(modaldata);
        }
        else
        {
            var modaldata = new CommonModalWindowData();
            var backbutton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, RequestJoinModalRefresh);
            modaldata.text = String.ConvertString(394238);
            modaldata.SetButton(backbutton);
            CommonUITask.OpenModalDialog(modaldata);
        }
    }

    /// <summary>
    /// Accepts the invitation from the given guild; loading is hidden in either completion handler.
    /// </summary>
    public void InvitedApply(int guildID)
    {
        ShowLoading();
        G.NotBelongGuild.InvitedAccept(guildID, OnCompleteInvitedApply, OnErrorInvitedApply, ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
    }

    /// <summary>
    /// Confirms before declining an invitation, with the guild name in front of the message, then
    /// refreshes the application panel's active tab.
    /// </summary>
    public void InvitedDenied(int guildID, string guildName)
    {
        var modal_data = new CommonModalWindowData();
        var cancel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.back, () =>
        {
            CommonUITask.CloseModalDialog();
        });
        var ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
        {
            CommonUITask.CloseModalDialog();
            ShowLoading();
            G.NotBelongGuild.InvitedReject(guildID, () =>
            {
                UpdateGuildRequestControl(guildRequestControlComponent);
            }, ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);
        });
        modal_data.text = guildName + String.ConvertString(394258);
        modal_data.SetButton(cancel, ok);
        CommonUITask.OpenModalDialog(modal_data);
    }

    /// <summary>
    /// Withdraws an invitation without confirmation, then refreshes the application panel's active
    /// tab.
    /// </summary>
    public void InvitedCancel(string friendCode, string userName)
    {
        G.GuildModel.InviteCancel(friendCode, () =>
        {
            UpdateGuildRequestControl(guildRequestControlComponent);
        }, ApiErrorConfig.eSCREENID.GUILD_APPLICANTLIST);

    }

    /// <summary>
    /// Opens another guild's detail panel. The cancel button is shown only to a player outside any
    /// guild who has already applied to this guild. The join and cancel actions are bound to
    /// guild.Id.
    /// </summary>
    private void OpenOtherGuildInfo(Guild guild)
    {
        var id = uiManager.addPanel("UI/Common/Component/pre_Pnl_Guild_OtherGuild_Info");

        guildOtherGuildComponent = uiManager.getGameObject(id).AddComponent<PnlGuildOtherGuildComponent>();
        guildOtherGuildComponent.SetController(this);
        guildOtherGuildComponent.SetGuildInfo(guild);
        if (!G.UserInfo.IsGuild)
        {
            if (G.NotBelongGuild.IsRequestedGuild(guild.Id))
            {
                guildOtherGuildComponent.SetCancelButton(true);
            }
            else
            {
                guildOtherGuildComponent.SetCancelButton(false);
            }
        }
        else
        {
            guildOtherGuildComponent.SetCancelButton(false);
        }
        
        guildOtherGuildComponent.PushJoinCancel = () => JoinApplyCancel(guild.Id);
        guildOtherGuildComponent.PushJoinApplyRequest = () => JoinApplyRequest(guild.Id);

        guildOtherGuildComponent.PushClose = () => guildOtherGuildComponent.PlayTween(PnlGuildOtherGuildComponent.eAnimationType.CLOSE,
            () =>
            {
                uiManager.remove(id);
                guildOtherGuildComponent = null;
            });

        guildOtherGuildComponent.PlayTween(PnlGuildOtherGuildComponent.eAnimationType.OPEN, () => HideLoading());
    }

    /// <summary>
    /// Sets the cancel button on the panel stored in guildOtherGuildComponent: true after a pending
    /// application, false after a cancel.
    /// </summary>
    private void UpdateOtherGuildInfo(PnlGuildOtherGuildComponent component, bool isCancel)
    {
        guildOtherGuildComponent.SetCancelButton(isCancel);
    }

    /// <summary>
    /// Fetches the guild by id and opens its detail panel; loading is hidden when that panel's open
    /// tween finishes.
    /// </summary>
    public void ShowGuildDetail(int guildID)
    {
        ShowLoading();
        G.GuildModel.GetOtherGuild(guildID, guild =>
        {
            OpenOtherGuildInfo(guild);
        }, ApiErrorConfig.eSCREENID.GUILD_TOP);
    }
}
