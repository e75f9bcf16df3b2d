/*
 * Builds a lobby character that stands for another player and brings it up in two phases.
 * InstantiateNpc creates the GameObject and the PlayerModel, and Initialize stores the spawn data,
 * parents the object under the factory root and attaches a name plate. LateUpdate waits until the
 * model reaches the WAITING state, then runs ModelInitialize once. That coroutine shows the model,
 * moves the object under the shared static LobbyPlayersRoot at its spawn transform and reports the
 * FriendCode through the completion callback. The profile is refetched through the web API only
 * after 30 seconds have passed, and chat motions run as one coroutine at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using LANRIVEX;

/// <summary>
/// ロビー内で他プレイヤーとしてスポーンするNPCコンポーネント.
/// 他NPCは親コンポーネントから当インスタンスから操作する方針.
/// 固有のアニメーションは当インスタンス内で実装する.
/// </summary>
public class LobbyNpcComponent : MonoBehaviour
{
    /// <summary>
    /// モデルインスタンス.
    /// ロビー内でのAction_IdleやApply_ExteriorがPlayerModelの型指定となっているが, PlayerModelはPlayer固有の部分が少ない.
    /// </summary>
    public LANRIVEX.Units.PlayerModel Model { get; private set; }

    /// <summary>
    /// ロビー内スポーン時のポジションやスケールを表現するスポーン情報クラス
    /// </summary>
    private class SpawnLocation
    {
        public SpawnLocation(Vector3 position, Quaternion direction, Vector3 scale)
        {
            SpawnPositition = position;
            SpawnDirection = direction;
            SpawnScale = scale;
        }

        /// <summary>
        /// スポーンポジション
        /// </summary>
        public Vector3 SpawnPositition { get; private set; }

        /// <summary>
        /// スポーン方向
        /// </summary>
        public Quaternion SpawnDirection { get; private set; }

        /// <summary>
        /// スポーンスケール
        /// ※ AutoPlayerコンポーネントのScaleを考慮して設定
        /// </summary>
        public Vector3 SpawnScale { get; private set; }
    }

    /// <summary>
    /// フレンドコード
    /// 各NPC固有のID代わりとして使用する.
    /// </summary>
    public string FriendCode { get; private set; }

    /// <summary>
    /// ロビー内スポーン時の情報
    /// </summary>
    private SpawnLocation spawnLocation;

    /// <summary>
    /// ネームプレート.
    /// </summary>
    public GameObject NamePlate;

    /// <summary>
    /// NPCのプロフィール
    /// </summary>
    public UserProfile profile { get; private set; }

    // NPC自身の回転.
    public Vector3 standEulerRotation = Vector3.zero;
    
    /// <summary>
    /// プロフィール更新の最終時刻
    /// </summary>
    private DateTime lastProfileUpdateTime = new DateTime();

    /// <summary>
    /// カメラズームによる非表示フラグ.
    /// </summary>
    private bool isCameraZoomHide = false;

    /// <summary>
    ///  NPC生成コンプリートデリゲート.
    ///  各NPCの親クラスへ通知する.
    /// </summary>
    private Action<string> OnSpawnComplete { get; set; }

    private OutlineTextMesh nameTextMesh;

    /// <summary>
    /// Set at the first step of ModelInitialize, so LateUpdate starts that coroutine only once.
    /// </summary>
    private bool IsInitializeStart = false;

    /// <summary>
    /// Set when placement is done; only after that does LateUpdate drive the model again.
    /// </summary>
    private bool IsInitializeEnd = false;

    /// <summary>
    /// ロビー内スポーン時のNPCを生成して管理下コンポーネントをAttachする
    /// </summary>
    /// <param name="charaFactoryRoot"></param>
    /// <param name="friendcode"></param>
    /// <param name="exterior"></param>
    /// <param name="spawnPositition"></param>
    /// <param name="quaternion"></param>
    /// <param name="onSpawnComplete"></param>
    /// <returns></returns>
    public static LobbyNpcComponent InstantiateNpc(Transform charaFactoryRoot, string friendcode, Exterior exterior, Vector3 spawnPositition, Quaternion quaternion, Action<string> onSpawnComplete)
    {
        // The model receives OnModelBaseCreated as a callback, which parents the model's base
        // object under this NPC's transform.
        var npcObject = new GameObject("npc");
        var npc = npcObject.AddComponent<LobbyNpcComponent>();
        var model = new LANRIVEX.Units.PlayerModel(npc.OnModelBaseCreated, exterior);
        npc.Initialize(charaFactoryRoot, model, friendcode, spawnPositition, quaternion, exterior, onSpawnComplete);
        return npc;
    }

    void OnDestroy()
    {
        // Runs however the object is destroyed, including through Remove, so the model is released
        // along with this component.
        if (Model != null)
        {
            Model.Delete();
        }
    }

    /// <summary>
    /// 独自Initializeプロシージャ.
    /// </summary>
    /// <param name="charaFactoryRoot"></param>
    public void Initialize(Transform charaFactoryRoot, LANRIVEX.Units.PlayerModel model, string friendCode, 
        Vector3 spawnPositition, Quaternion quaternion, Exterior exterior, Action<string> onSpawnComplete)
    {
        FriendCode = friendCode;
        Model = model;
        // Until RequestProfile succeeds, the profile holds only the user name taken from the
        // exterior.
        profile = new UserProfile(exterior.userName);

        spawnLocation = new SpawnLocation(spawnPositition, quaternion, Vector3.one);

        // The NPC sits under the factory root only while the model loads; ModelInitialize later
        // moves it under LobbyPlayersRoot.
        transform.SetParentAndReset(charaFactoryRoot);
        OnSpawnComplete = onSpawnComplete;
        GameObject inputRowName = (GameObject)Resources.Load("System/ui_name3D");
        if (inputRowName != null)
        {
            NamePlate = (GameObject)Instantiate(inputRowName);
            if (NamePlate != null)
            {
#pragma warning disable 0618
                // Points the name plate's constraint at the object named "MainCamera", so that
                // object must exist when Initialize runs.
                NamePlate.GetComponentInChildren<Art_Constraint>().targetTransform = GameObject.Find("MainCamera").transform;
#pragma warning restore 0618
                // The plate becomes a child of this NPC, so it moves with it and is deactivated
                // whenever this GameObject is.
                NamePlate.transform.parent = this.transform;
                NamePlate.transform.position = this.transform.position;
                NamePlate.transform.localRotation = this.transform.localRotation;
                nameTextMesh = NamePlate.GetComponentInChildren<OutlineTextMesh>();
                nameTextMesh.text = exterior.userName;
            }
        }
    }

    private void OnModelBaseCreated(GameObject modelBaseObject)
    {
        modelBaseObject.transform.SetParentAndReset(this.transform);
    }

    public void UpdateUserName(string username)
    {
        nameTextMesh.text = username;
    }

    void LateUpdate()
    {
        // Before initialization starts, the model is updated while it is still loading; between
        // start and end it is left alone while the coroutine places it.
        if (!IsInitializeStart)
        {
            if (Model != null && Model.State != LANRIVEX.Units.eUNITSTATE.WAITING)
            {
                Model.LateUpdate();
            }
            else if (Model != null && Model.State == LANRIVEX.Units.eUNITSTATE.WAITING)
            {
                // A coroutine runs synchronously up to its first yield, so IsInitializeStart is
                // already true by the next frame and the coroutine is not started twice.
                StartCoroutine(ModelInitialize());
            }
        }
        else if (IsInitializeEnd)
        {
            Model.LateUpdate();
        }
    }

    private IEnumerator ModelInitialize()
    {
        IsInitializeStart = true;

        Model.UnitObject.transform.ResetLocalTransform();
        Model.SetShadow();
        Model.Show();
        Model.PlayLobbyIdle();

        // Waiting one fixed step lets the model become visible and idle before the object is moved
        // under LobbyPlayersRoot.
        yield return new WaitForFixedUpdate();

        // LobbyPlayersRoot is static and shared by every NPC, so it must be assigned before any
        // model reaches WAITING.
        this.transform.parent = LobbyPlayersRoot;
        this.transform.localPosition = spawnLocation.SpawnPositition;
        this.transform.localRotation = spawnLocation.SpawnDirection;
        // Spawn scale is always Vector3.one, because Initialize builds the SpawnLocation with that
        // value.
        this.transform.localScale = spawnLocation.SpawnScale;
        this.standEulerRotation = spawnLocation.SpawnDirection.eulerAngles;

        gameObject.layer = LayerMask.NameToLayer("Player");

        AttachComponent();

        // The completion callback fires only after the collider and layer are in place, and it
        // receives the FriendCode as the NPC's key.
        IsInitializeEnd = true;
        if (OnSpawnComplete != null)
        {
            OnSpawnComplete(FriendCode);
        }
    }

    public void Remove()
    {
        if (Model != null)
        {
            Model.Delete();
        }

        if (NamePlate != null)
        {
            Destroy(NamePlate);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// UNITYコンポーネントのAttach処理
    /// </summary>
    private void AttachComponent()
    {
        var collider = gameObject.AddComponent<CapsuleCollider>();
        collider.center = new Vector3(0.0f, 1.0f, 0.0f);
        collider.height = 2.0f;
    }

    /// <summary>
    /// カメラズーム挙動専用のキャラクター非表示処理
    /// NamePlateのみ非表示にしない
    /// </summary>
    /// <param name="targetZ"></param>
    public void SetCameraZoomHide(float targetZ)
    {
        // Hides the whole NPC only when it stands farther along world z than targetZ. The flag
        // records that this method did the hiding.
        if (transform.position.z > targetZ)
        {
            isCameraZoomHide = true;
            gameObject.SetActive(false);
        }
    }

    public void ResetCameraZoomHide()
    {
        // Reactivates the NPC only if SetCameraZoomHide hid it, so NPCs disabled by other means
        // stay hidden; the name plate is switched on in every case.
        if (isCameraZoomHide)
        {
            gameObject.SetActive(true);
            isCameraZoomHide = false;
        }

        NamePlate.SetActive(true);
    }

    /// <summary>
    /// プロフィール要求
    /// 自分自身も同様に更新する
    /// ただし、一定間隔のインターバルを挟む
    /// </summary>
    /// <param name="OnComplete"></param>
    /// <returns></returns>
    public IEnumerator RequestProfile(Action<LobbyNpcComponent> OnComplete)
    {
        var request = new LANRIVEX.Api.UserProfileRequest();
        request.FriendCode = FriendCode;
        // The first call always fetches, because lastProfileUpdateTime starts at the default
        // DateTime, which is far more than 30 seconds in the past.
        if (IsChangingProfile())
        {
            var api = new LANRIVEX.Api.ApiUserProfile(request);
            api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.LOBBY_PLAYERCLOSEUP, apibase =>
            {
                // 情報を取得するがNPCのレベルを不要なので, 古いレベルの情報を使用する
                profile = new UserProfile(apibase as LANRIVEX.Api.ApiUserProfile, Model.Param.ClassCode);
                OnComplete(this);
                return;
            }, OnProfileApiError);
            WebRequestManager.WebRequest(api);
            // The timestamp is taken when the request is sent, not when it answers. Any call
            // within the next 30 seconds takes the else branch even if no response has arrived
            // yet.
            lastProfileUpdateTime = G.gameDateTime.Now;
        }
        else
        {
            // While throttled, OnComplete runs at once with the cached profile instead of waiting
            // for the network.
            OnComplete(this);
            TriLogger.LogW("profile update pass");
        }
        yield break;
    }

    /// <summary>
    /// ３０秒以内は別のユーザーのプロフィールが表示されることがないように再取得しない.
    /// </summary>
    /// <returns></returns>
    private bool IsChangingProfile()
    {
        // Strictly more than 30 seconds is needed: at exactly 30.0 seconds this returns false and
        // the cached profile is reused.
        return ((G.gameDateTime.Now - lastProfileUpdateTime).TotalSeconds > 30);
    }

    /// <summary>
    /// http error handling
    /// no action
    /// </summary>
    /// <param name="api"></param>
    /// <param name="reaction"></param>
    private void OnProfileApiError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    { }

    private IEnumerator oneshotMotionProgress;
    /// <summary>
    /// チャット表示時のモーションを再生する
    /// </summary>
	public void PlayChatVisibleMotion(int motionId)
	{
        if (Model != null && Model.m_motion != null)
        {
            // Stopping the previous coroutine first keeps at most one one-shot motion driving the
            // model at a time.
            if (oneshotMotionProgress != null)
            {
                StopCoroutine(oneshotMotionProgress);
            }
            // motionId is cast straight to eUNITMOTION, so the caller must pass a value that
            // exists in that enum.
            oneshotMotionProgress = Model.PlayLobbyMotion((LANRIVEX.Units.eUNITMOTION)motionId);
            StartCoroutine(oneshotMotionProgress);
        }
	}

    public static Transform LobbyPlayersRoot;
}
