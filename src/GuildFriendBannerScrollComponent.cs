/*
 * Builds the guild member list from Friend records with one GrpGuildFriendBannerComponent per
 * item. The master icon comes from the player's own guild model when the friend shares the
 * player's guild ID, and from the searched-guild data otherwise.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;

public class GuildFriendBannerScrollComponent : StandardSinglePrefabScrollListView<Friend>
{
    GameObject guildFriendBannerPrefab;
    GuildUIController guildController;

    public void Initialize(UIGrid grid, UIScrollView scrollview)
    {
        guildFriendBannerPrefab = GrpGuildFriendBannerComponent.Prefab;
        base.Initialize(grid, scrollview, guildFriendBannerPrefab);
    }

    public void SetController(GuildUIController controller)
    {
        guildController = controller;
    }

    public override void OnClonedPrefab(Friend friend, GameObject clone)
    {
        base.OnClonedPrefab(friend, clone);

        GrpGuildFriendBannerComponent banner = clone.AddComponent<GrpGuildFriendBannerComponent>();
        bool isMaster = false;

        // 自分のギルドか、申請中のメンバーか
        if (friend.GuildId == G.UserInfo.GuildID)
        {
            isMaster = G.GuildModel.IsMaster(friend.FriendCode);
        }
        else
        {
            isMaster = G.GuildModel.IsSearchGuildMaster(friend.GuildId, friend.FriendCode);
        }

        banner.SetData(friend, G.FriendModel.IsFriend(friend), friend.GuildId == G.UserInfo.GuildID, isMaster);
        // The banner with the player's own friend code is not clickable, so the player can't open
        // their own profile from it.
        if (friend.FriendCode == G.UserInfo.FriendCode)
        {
            banner.SetActiveDetail(false);
        }
        else
        {
            banner.SetActiveDetail(true);
        }
    }
}
