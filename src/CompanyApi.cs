/*
 * Fetches another player's profile for a Friend. From the response it builds a UserProfile
 * together with the leader's class, which it finds by matching friend.Leader.JobCode against each
 * eCLASS value.
 */
using System;

public class CompanyApi
{
    /// <summary>
    /// The error handler has an empty body, so on failure onComplete is never called.
    /// </summary>
    private static LANRIVEX.Api.ApiErrorCallback	OnErrorApiUserProfile	= (LANRIVEX.Api.ApiBase errorapi, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) => {};

    public void GetUserProfile(LANRIVEX.Api.Friend friend, Action<UserProfile> onComplete)
    {
        LANRIVEX.Api.UserProfileRequest request = new LANRIVEX.Api.UserProfileRequest();
        request.FriendCode = friend.FriendCode;
        LANRIVEX.Api.ApiUserProfile api = new LANRIVEX.Api.ApiUserProfile(request);
        api.Initialize(
            LANRIVEX.Tables.ApiErrorConfig.eSCREENID.FRIEND_PROFILE
            , (LANRIVEX.Api.ApiBase data) => { OnCompleteApiUserProfile((LANRIVEX.Api.ApiUserProfile)data, friend, onComplete); }
            , OnErrorApiUserProfile
        );
        WebRequestManager.WebRequest(api);
    }

    private void OnCompleteApiUserProfile(LANRIVEX.Api.ApiUserProfile api, LANRIVEX.Api.Friend friend, Action<UserProfile> onComplete)
    {
        var job = Enum.GetValues(typeof(LANRIVEX.Tables.eCLASS)) as LANRIVEX.Tables.eCLASS[];
        foreach (LANRIVEX.Tables.eCLASS e in job)
        {
            // The first enum member whose byte value equals JobCode wins; for example, JobCode 3
            // selects the member valued 3. With no match, or a null onComplete, nothing is
            // invoked.
            if ((byte)e == friend.Leader.JobCode && onComplete != null) {
                onComplete(new UserProfile(api, e));
                return;
            }
        }
    }
}
