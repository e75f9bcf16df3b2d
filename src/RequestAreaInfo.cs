/// <summary>
/// エリア情報リクエスト
/// </summary>
public class RequestAreaInfo
{
    #region 内部プロパティ
    /// <summary>
    /// Completion and error callbacks are held until the area info response arrives; either may be
    /// null, and the handler then skips it.
    /// </summary>
    private System.Action _OnComplete;
    private System.Action<LANRIVEX.Api.ApiBase> _OnError;
    #endregion 内部プロパティ

    #region プロパティ
    /// <summary>
    /// 戦闘が開始されているなら情報が入る
    /// </summary>
    public LANRIVEX.Api.BattleStartBoss BattleInProgress { get; private set; }

    /// <summary>
    /// アリーナ戦闘が開始されているなら情報が入る
    /// </summary>
    public LANRIVEX.Api.QueueInfo ArenaBattleInProgress { get; private set; }

    #endregion プロパティ

    #region メソッド
    /// <summary>
    /// Builds an ApiAreaInfo, binds this object's handlers, stores the caller's callbacks and sends
    /// the request; the callbacks are stored before WebRequest, so they are in place by the time a
    /// handler can run.
    /// </summary>
    public RequestAreaInfo(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId, System.Action OnCompleteCallback, System.Action<LANRIVEX.Api.ApiBase> onError)
    {
        var api = new LANRIVEX.Api.ApiAreaInfo();

        api.Initialize(screenId, ApiAreaInfoComplete, ApiAreaInfoError);

        this._OnComplete = OnCompleteCallback;
        this._OnError = onError;

        WebRequestManager.WebRequest(api);
    }
    #endregion メソッド

    #region イベントハンドラ
    private void ApiAreaInfoComplete(LANRIVEX.Api.ApiBase data)
    {
        var api = (LANRIVEX.Api.ApiAreaInfo)data;

        LANRIVEX.Api.AreaInfoResponseData rs = api.ApiResponse.Value;

        // Copies the server profile into the shared G.UserInfo, narrowing to the types it uses:
        // ushort for level and stamina, uint for gold, exp and update time.
        G.UserInfo.username = rs.UserInfo.Name;
        G.UserInfo.level = (ushort)rs.UserInfo.Level;
        G.UserInfo.gold = (uint)rs.UserInfo.Gold;

        G.UserInfo.stone = new UserInfo.StoneInfo(rs.UserInfo.Stones);

        // Looks up the level table by the level written just above, so this must follow that
        // assignment; max stamina and next-level exp come from the table, not from the response.
        var param = LANRIVEX.Tables.UserBaseData.Get((byte)G.UserInfo.level);
        G.UserInfo.maxStamina = param.max_stamina;
        G.UserInfo.stamina = (ushort)rs.UserInfo.Stamina.Value;
        G.UserInfo.staminaLastUpdateTime = (uint)rs.UserInfo.Stamina.UpdatedAt;

        G.UserInfo.exp = (uint)rs.UserInfo.Exp;
        G.UserInfo.nextExp = param.user_next_level_exp;
        G.UserInfo.leaderJobCode = ((byte)rs.UserInfo.LeaderJobCode).GetClassCode();

        G.UserInfo.ItemLimits.Item = rs.UserInfo.ItemLimitCount;
        G.UserInfo.GuildID = rs.UserInfo.GuildId;

        //ランク情報
        G.UserInfo.ArenaRate = rs.UserInfo.ArenaRate;
        G.UserInfo.ArenaRank = rs.UserInfo.ArenaRank;

        // A property is written only when the response reports that battle, so on a fresh instance
        // it stays null if none is in progress.
        if (rs.BattleInProgress != null)
        { 
            BattleInProgress = rs.BattleInProgress;
        }

        if (rs.ArenaInProgress != null)
        {
            ArenaBattleInProgress = rs.ArenaInProgress;
        }

        //各機能の開放可否情報を取得
        G.RestrictionFeature.Initialize(rs.Features);

        if (this._OnComplete != null)
        {
            this._OnComplete();
        }
    }

    /// <summary>
    /// The error reaction is dropped and the caller receives only the api object.
    /// </summary>
    private void ApiAreaInfoError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        if (this._OnError != null)
        {
            this._OnError(api);
        }
    }
    #endregion イベントハンドラ
}
