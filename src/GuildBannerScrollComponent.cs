/*
 * Builds the guild search list. Each GuildSummary gets a big banner whose action mode depends on
 * the player's guild status and whose callbacks go to GuildUIController, with a small summary
 * banner nested inside it. SetController must be called before items are cloned, because
 * OnClonedPrefab reads the controller's methods.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;

public class GuildBannerScrollComponent : StandardSinglePrefabScrollListView<GuildSummary>
{
    GameObject guildBigBannerPrefab;
    GameObject guildBannerPrefab;
    GuildUIController guildController;

    public void Initialize(UIGrid grid, UIScrollView scrollview)
    {
        guildBigBannerPrefab = Resources.Load("UI/Common/Component/pre_Grp_guild_banner_b") as GameObject;
        guildBannerPrefab = Resources.Load("UI/Common/Component/pre_Grp_guild_banner") as GameObject;
        // Only the big banner is the list item prefab; the small one is instantiated for each item
        // in OnClonedPrefab.
        base.Initialize(grid, scrollview, guildBigBannerPrefab);
    }

    public void SetController(GuildUIController controller)
    {
        guildController = controller;
    }

    public override void OnClonedPrefab(GuildSummary guildSummary, GameObject clone)
    {
        base.OnClonedPrefab(guildSummary, clone);

        GrpGuildBigBannerComponent bigBanner = clone.AddComponent<GrpGuildBigBannerComponent>();
        // For a player outside any guild the request check runs first, so a guild that is both
        // requested and inviting shows WITHDRAW; a player already in a guild always gets
        // JOINREQUEST.
        if (!G.UserInfo.IsGuild)
        {
            if (G.NotBelongGuild.IsRequestedGuild(guildSummary.Id))
            {
                bigBanner.SetMode(GrpGuildBigBannerComponent.eMode.WITHDRAW);
            }
            else if (G.NotBelongGuild.IsInvitedGuild(guildSummary.Id))
            {
                bigBanner.SetMode(GrpGuildBigBannerComponent.eMode.JOIN_OR_DENIED);
            }
            else
            {
                bigBanner.SetMode(GrpGuildBigBannerComponent.eMode.JOINREQUEST);
            }
        }
        else
        {
            bigBanner.SetMode(GrpGuildBigBannerComponent.eMode.JOINREQUEST);
        }
        bigBanner.guildID = guildSummary.Id;
        bigBanner.guildName = guildSummary.Name;
        bigBanner.PushJoinApplyRequest = guildController.JoinApplyRequest;
        bigBanner.PushJoinApplyCancel = guildController.JoinApplyCancel;
        bigBanner.PushInvitedApply = guildController.InvitedApply;
        bigBanner.PushInvitedDenied = guildController.InvitedDenied;

        GameObject smallBannerClone = Instantiate(guildBannerPrefab) as GameObject;
        // The small banner is parented under the big banner's own banner transform and reset
        // there.
        smallBannerClone.transform.SetParentAndReset(bigBanner.GetBannerTransform());

        GrpGuildBannerComponent smallBanner = smallBannerClone.AddComponent<GrpGuildBannerComponent>();
        smallBanner.SetGuildInfo(guildSummary);
        smallBanner.PushGuildDetail = guildController.ShowGuildDetail;
    }
}
