/*
 * Drives the invite button on a player profile. Awake disables the button and routes clicks to
 * InviteUser once a profile is set, and SetProfile decides whether inviting is allowed. Initialize
 * must supply the invited and cannot-invite nodes before SetProfile runs. After a click the button
 * stays disabled; OK on the success dialog turns on the invited node, and the failure dialog only
 * closes.
 */
using System;
using UniLinq;
using UnityEngine;
using UniRx;
using LANRIVEX;
using LANRIVEX.Api;


[RequireComponent(typeof(UIButton))]
public class GuildOperationButtonComponent : MonoBehaviour
{
    private UserProfile currentProfile;
    private UIButton button;
    private GameObject invitedNode;
    private GameObject cantNode;

    private void Awake()
    {
        button = GetComponent<UIButton>();
        button.isEnabled = false;

        button.ClickAsObservable()
        .Subscribe(_ =>
        {
            if (currentProfile != null)
            {
                OnOperationButton();
            }
        })
        .AddTo(this);
    }

    public void Initialize(GameObject invited, GameObject cant)
    {
        invitedNode = invited;
        cantNode = cant;
    }

    /// <summary>
    /// Checks run in order and the first match wins: the player is not in a guild, the target is
    /// already in a guild, the guild is full, the target is already invited, or the invite list is
    /// full. Only the already-invited case shows the invited node; the others show the cannot node.
    /// The counts add one for the next person, so with a maximum of 30, having 29 members already
    /// blocks invites.
    /// </summary>
    public void SetProfile(UserProfile profile)
    {
        currentProfile = profile;
        if(!G.UserInfo.IsGuild)
        {
            cantNode.SetActive(true);
            invitedNode.SetActive(false);
            button.isEnabled = false;
            return;
        }
        if (currentProfile.GuildId != 0)
        {
            cantNode.SetActive(true);
            invitedNode.SetActive(false);
            button.isEnabled = false;
            return;
        }
        if (G.GuildModel.MemberFriendCodes.Count + 1 >= Constants.GUILD_MEMBER_MAXIMUM)
        {
            cantNode.SetActive(true);
            invitedNode.SetActive(false);
            button.isEnabled = false;
            return;
        }
        if (G.GuildModel.InvitedUsers.Any(invited => invited.FriendCode == profile.FriendCode))
        {
            cantNode.SetActive(false);
            invitedNode.SetActive(true);
            button.isEnabled = false;
            return;
        }
        if (G.GuildModel.InvitedUsers.Count + 1 >= Constants.GUILD_MEMBER_MAXIMUM)
        {
            cantNode.SetActive(true);
            invitedNode.SetActive(false);
            button.isEnabled = false;
            return;
        }
        cantNode.SetActive(false);
        invitedNode.SetActive(false);
        button.isEnabled = true;
    }

    /// <summary>
    /// 招待完了してそのボタンを押せなくする処理
    /// </summary>
    private void OnComplete()
    {
        var msg = new LANRIVEX.Task.CommonModalWindowData();
        var buttonData = new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.ok, () => {
            invitedNode.SetActive(true);
            LANRIVEX.Task.CommonUITask.CloseModalDialog();
        });

        msg.text = LANRIVEX.Tables.String.ConvertString(394260);
        msg.SetButton(buttonData);
        LANRIVEX.Task.CommonUITask.OpenModalDialog(msg);
    }

    private void OnErrorInvite(int errorcode)
    {
        var msg = new LANRIVEX.Task.CommonModalWindowData();
        var buttonData = new LANRIVEX.Task.CommonModalWindowData.ButtonSetting(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.back, () => {
            LANRIVEX.Task.CommonUITask.CloseModalDialog();
        });

        msg.text = LANRIVEX.Tables.String.ConvertString(394261);
        msg.SetButton(buttonData);
        LANRIVEX.Task.CommonUITask.OpenModalDialog(msg);
    }

    /// <summary>
    /// 招待処理の連打ストッパー
    /// </summary>
    private void OnOperationButton()
    {
        G.GuildModel.InviteUser(currentProfile.FriendCode,
                OnComplete,
                OnErrorInvite,
                LANRIVEX.Tables.ApiErrorConfig.eSCREENID.LOBBY_PLAYERDETAIL);
        // Disabling right after the request is sent keeps repeated taps from sending duplicate
        // invites; only another SetProfile call can enable it again.
        button.isEnabled = false;
    }
}
