/*
 * Holds the player's blocked users in a reactive list and keeps it in step with the server through
 * BlockListApi. A fetch replaces the list, a block appends an entry and an unblock removes
 * entries. Each change happens only after the server reports success, and the caller's callback
 * runs afterwards.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class BlockListModel
{
    private BlockListApi blocklistApi;
    public BlockListModel(bool isDummy = false)
    {
        // Starts with an empty list, so subscribers and the Add and RemoveAll calls below never
        // see null before the first fetch.
        BlockingUsers = new ReactiveProperty<List<LANRIVEX.Api.Friend>>();
        BlockingUsers.Value = new List<LANRIVEX.Api.Friend>();
        blocklistApi = new BlockListApi();
    }

    public ReactiveProperty<List<LANRIVEX.Api.Friend>> BlockingUsers { get; private set; }

    public void UpdateBlockingUsers(System.Action<List<LANRIVEX.Api.Friend>> onComplete)
    {
        blocklistApi.ApiBlockedUserList((List<LANRIVEX.Api.Friend> users)=>
        {
            // SetValueAndForceNotify re-emits even when the reference is unchanged, so subscribers
            // hear about the new list in every case.
            BlockingUsers.Value	= users;

            //即時反映
            BlockingUsers.SetValueAndForceNotify(BlockingUsers.Value);

            if(onComplete != null){ onComplete(BlockingUsers.Value); }
        });
    }

    // ブロックが失敗してもListには反映しない。
    public void UserBlockUser(string friendcode, System.Action onComplete)
    {
        blocklistApi.ApiBlockBlocking(friendcode, ()=>
        {
            LANRIVEX.Api.Friend friend = new LANRIVEX.Api.Friend();
            friend.FriendCode = friendcode;
            // The new entry has only FriendCode set, repeated blocks are not checked for
            // duplicates, and changing the list in place raises no ReactiveProperty notification.
            BlockingUsers.Value.Add(friend);
            if(onComplete != null){ onComplete(); }
        });
    }

    public void UserUnBlockUser(string friendcode, System.Action onComplete)
    {
        blocklistApi.ApiRemoveBlocking(friendcode, ()=>
        {
            // Removes every entry with this code, duplicates included; the list reference is
            // unchanged, so the forced notify below is what alerts subscribers.
            BlockingUsers.Value.RemoveAll(user => user.FriendCode == friendcode);
            //即時反映
            BlockingUsers.SetValueAndForceNotify(BlockingUsers.Value);
            if(onComplete != null){ onComplete(); }
        });
    }
}
