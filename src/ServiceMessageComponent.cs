/*
 * Shows a paged list of distributed messages, ten rows per page, with page and count labels,
 * paging buttons, an accept-all button and open and close tweens. Setup stores the message list,
 * updates the accept-all state and the header notice icon, and clamps the current page. It then
 * renders that page through ShowMessagesOnCurrentPage, which the paging handlers also call after
 * moving currentPage. Each row is a prefab carrying a ServiceMessageListItemComponent, and both
 * its accept callback and the accept-all button end in the OnRequestReceiveMessages delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServiceMessageComponent : GameObjectListComponentBase
{
    private const int messagesPerpage = 10;//メッセージ一覧が表示される数
    /// <summary>
    /// This counts pages that the skip buttons move, not messages.
    /// </summary>
    private const int intervalForFastSkipping = 10;//前後10ページ飛ばしする

    public enum eAnimationType : int
    {
        Open,//開く
        Close,//閉じる
    }

    /*メッセージ一覧を表示するスクロールView*/
    private UIScrollView messageListScrollView;
  
    /*ページング機能関連*/
    private UIGrid uiGrid;
    /// <summary>
    /// Zero-based page index; the page label shows it plus one.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// This is a page count, not the last index: 25 messages give 3, and no messages give 1.
    /// </summary>
    private int lastPage;

    private UIButton forwardBtn;
    private UIButton skipForwardBtn;
    private UIButton backBtn;
    private UIButton skipBackBtn;

    /* 全項目受取りボタン */
    private UIButton acceptAllBtn;
    private UISprite acceptAllBtnDisable;

    /* ページ表示用ラベル */
    private UILabel currentPageNumber;
    private UILabel totalPageNumber;

    /* 現在のメッセージ数 / 最大数ラベル */
    private UILabel currentMessageNumber;
    private UILabel maxMessageNumber;

    /* メッセージのPrefab */
    private GameObject _optionMessagePrefab;
    /// <summary>
    /// The row prefab is loaded on first use and cached for later pages.
    /// </summary>
    private GameObject OptionMessagePrefab
    {
        get
        {
            if (_optionMessagePrefab == null)
            {
                _optionMessagePrefab = Resources.Load("UI/Common/Component/pre_Grp_messageBanner") as GameObject;
            }
            return _optionMessagePrefab;
        }
    }

    /* アニメーション */
    private System.Collections.Generic.Dictionary<eAnimationType, Art_UIPlayTweens> m_animations = new System.Collections.Generic.Dictionary<eAnimationType, Art_UIPlayTweens>();

    /* メッセージデータのリスト */
    public List<LANRIVEX.Api.Message> m_messages = new List<LANRIVEX.Api.Message>();

    /// <summary>
    /// Holds the MessageItem objects of the rows currently shown; this same instance is handed out
    /// by the accept-all button and is cleared and refilled on every page render.
    /// </summary>
    private List<MessageItem> messagesOnCurrentpage = new List<MessageItem>();

    // ロード画面とのカットイン処理が撮れていなかったため、それ防止用のコリジョン
    /* スクロールビューの背景用コリジョン */
    private BoxCollider modalBgCollision;

    /* 表示状態 */
    public bool IsOpend { get; private set; }
    /* 閉じるボタンイベント */
    public Action OnClose { private get; set; }
    /* メッセージをまとめて受取るボタンイベント*/
    public Action<List<MessageItem>> OnRequestReceiveMessages;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        UILabel _label;

        switch (obj.name)
        {
            #region スイッチケース文
            case "Btn_acceptAll":
                {
                    acceptAllBtn = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(acceptAllBtn.onClick, OnAcceptAllButton);
                    break;
                }
            case "Btn_fore":
                {
                    forwardBtn = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(forwardBtn.onClick, OnForwardButton);
                    break;
                }
            case "Btn_foreSkip":
                {
                    skipForwardBtn = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(skipForwardBtn.onClick, OnForwardSkipButton);
                    break;
                }
            case "Btn_back":
                {
                    backBtn = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(backBtn.onClick, OnBackButton);
                    break;
                }
            case "Btn_backSkip":
                {
                    skipBackBtn = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(skipBackBtn.onClick, OnBackSkipButton);
                    break;
                }
            case "Lbl_now":
                {
                    currentPageNumber = obj.obj.GetComponent<UILabel>();
                    break;
                }
            case "Lbl_all":
                {
                    totalPageNumber = obj.obj.GetComponent<UILabel>();
                    break;
                }
            case "scroll_view":
                {
                    messageListScrollView = obj.obj.GetComponent<UIScrollView>();
                    // uiGrid is also set by the grid case, so whichever of the two objects is
                    // processed last decides where the rows go.
                    uiGrid = obj.obj.GetComponent<UIGrid>();
                    break;
                }

            case "scroll_bar":
                {
                    break;
                }
            case "Lbl_warning":
                {
                    obj.obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(85563u, 1);
                    break;
                }
            case "Btn_dis_acceptAll":
                {
                    acceptAllBtnDisable = obj.obj.GetComponent<UISprite>();
                    break;
                }
            case "collision":
                {
                    modalBgCollision = obj.obj.GetComponent<BoxCollider>();
                    break;
                }
            case "tween0":
                {
                    // Dictionary.Add throws if a second tween0 or tween1 object is processed.
                    m_animations.Add(eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
                    break;
                }
            case "tween1":
                {
                    m_animations.Add(eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
                    break;
                }
            case "grid":
                {
                    uiGrid = obj.obj.GetComponent<UIGrid>();
                    break;
                }
            case "text0":
                {
                    currentMessageNumber = obj.obj.GetComponent<UILabel>();
                    break;
                }
            case "text1":
                {
                    maxMessageNumber = obj.obj.GetComponent<UILabel>();
                    break;
                }
            case "text2":
                {
                    _label = obj.obj.GetComponent<UILabel>();
                    _label.text = LANRIVEX.Tables.String.ConvertString(327986u);
                    break;
                }
            #endregion
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        base.InitializeAfterSetupGameObjectList();
        var _thisGameObjectList = CurrentGameObjectList;
        // The close handler is bound to the object named button0, found by name once the object
        // list has been set up.
        GameObject _backGround = _thisGameObjectList.FindByName("button0");
        UIButton _button = _backGround.GetComponent<UIButton>();
        EventDelegate.Add(_button.onClick, OnClickCloseButton);
    }

    /* animation処理 */
    public void PlayAnimation(eAnimationType type)
    {
        m_animations[type].Play();
    }

    public void PlayAnimation(eAnimationType type, Action onComplete)
    {
        m_animations[type].Play(onComplete);
    }

    // 保存しているメッセージの表示を更新
    public void Setup(List<LANRIVEX.Api.Message> messages)
    {

        m_messages = messages;
        // The accept-all button is enabled only when at least one message exists, and the disabled
        // sprite is shown exactly when it is not.
        acceptAllBtn.isEnabled = !(MessageCount == 0);

        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.HeaderFooterTask, LANRIVEX.Task.HeaderFooterTask.MessageID_SetNoticeIcon, !(MessageCount == 0)); //「MessageComponent.Setup」は連続で呼ばれることがあるので、ここで UPDATEタスクに渡して、トップボタンの更新はUPDATEタスクに任せます

        acceptAllBtnDisable.gameObject.SetActive(!acceptAllBtn.isEnabled);

        // 現在のページを表示
        currentPage = Math.Min(currentPage, Math.Max(0, (MessageCount - 1) / messagesPerpage));
        ShowMessagesOnCurrentPage(messagesPerpage * currentPage, messagesPerpage * (currentPage+1));
    }

    /* メッセージ一覧を開く */
    public void Open()
    {
        IsOpend = true;
        PlayAnimation(eAnimationType.Open);
        NGUITools.SetActive(modalBgCollision.gameObject, true);
    }

    /* メッセージ一覧を閉じる */
    private void OnClickCloseButton()
    { 
        OnClose();
    }

    public void Close()
    {        
        // IsOpend turns false at once, but the background collider stays active until the close
        // tween reports completion.
        PlayAnimation(eAnimationType.Close, OnCloseAnimationFinished);
        IsOpend = false;
    }

    // アニメーションが終わった後の処理としてコリジョンをオフにしている
    private void OnCloseAnimationFinished()
    {
        NGUITools.SetActive(modalBgCollision.gameObject, false);
    }

    #region 受取り系関数
    /// <summary>
    /// 「メッシージを全て受取る」のイベント
    /// </summary>
    private void OnAcceptAllButton()
    {
        // The current page's list is passed, so only the rows now on screen are requested, not
        // every stored message.
        OnRequestReceiveMessages(messagesOnCurrentpage);
    }

    private void OnAcceptMessageItem(MessageItem message)
    {
        // A single row is wrapped in a one-element list so the same delegate serves both paths.
        OnRequestReceiveMessages(new List<MessageItem>{message});
    }
    #endregion

    #region ページ送り関数
    private void OnForwardButton()
    {
        // Forward and back move by one page and rely on ShowMessagesOnCurrentPage to disable the
        // buttons at either end.
        currentPage++;
        ShowMessagesOnCurrentPage(messagesPerpage * currentPage, messagesPerpage * (currentPage+1));
    }
    private void OnForwardSkipButton()
    {
        int _page = currentPage + intervalForFastSkipping;
        // Clamps to the last page index: with currentPage 0 and lastPage 3, 0 + 10 is reduced to
        // 2.
        int _lastPage = lastPage - 1;
        currentPage = _page <= _lastPage ? _page : _lastPage;
        ShowMessagesOnCurrentPage(messagesPerpage * currentPage, messagesPerpage * (currentPage+1));
    }
    private void OnBackButton()
    {
        currentPage--;
        ShowMessagesOnCurrentPage(messagesPerpage * currentPage, messagesPerpage * (currentPage+1));
    }
    private void OnBackSkipButton()
    {
        int _page = currentPage - intervalForFastSkipping;
        // Stops at the first page: from page 4, 4 - 10 is negative and becomes 0.
        currentPage = _page >= 0 ? _page : 0;
        ShowMessagesOnCurrentPage(messagesPerpage * currentPage, messagesPerpage * (currentPage+1));
    }
    #endregion

    /* 配布メッセージ数 */
    private int MessageCount
    {
        get { return m_messages.Count; }
    }

    /* メッセージリスト内の1項目を読み取り */
    private MessageItem Message(int index)
    {
        // A new MessageItem is created on each call; the render loop calls this once per row.
        return new MessageItem(m_messages[index]);
    }

    /* メッセージ一覧のUpdate。最初と次へ、前へ戻るボタン用。 */
    private void ShowMessagesOnCurrentPage(int startItem, int endItem)
    {
        // 最終ページ番号取得
        lastPage = (MessageCount == 0) ? 1 : (int)System.Math.Ceiling(MessageCount / (double)messagesPerpage);
        bool firstItemFlag = false;
        bool lastItemFlag = false;

        // メッセージが残り10件以下なら、終了indexをメッセージ数に合わせる。
        if (MessageCount <= endItem)
        {
            endItem = MessageCount;
            lastItemFlag = true;
        }
        // 開始indexが0以下なら、0に直す
        if (startItem <= 0)
        {
            startItem = 0;
            firstItemFlag = true;
        }

        // 最大ページに居たら、次へボタンを無効に
        forwardBtn.isEnabled = !lastItemFlag;
        // 最小ページに居たら、前へボタンを無効に
        backBtn.isEnabled = !firstItemFlag;
        // 最大ページに居たら、次へ10件スキップボタンを無効に
        skipForwardBtn.isEnabled = !lastItemFlag;
        // 最小ページに居たら、前へ10件スキップボタンを無効に
        skipBackBtn.isEnabled = !firstItemFlag;

        //一覧表示を初期化
        uiGrid.gameObject.DestroyAllChildren();
        //現在表示しているメッセージ一覧を保管する為のリスト
        
        if (messagesOnCurrentpage.Count > 0)
        {
            messagesOnCurrentpage.Clear();
        }

        //設定されているインデックス分リストを表示
        for (int i = startItem; i < endItem; i++)
        {
            // UIGridコンポーネントのgameObjectに、メッセージ項目Prefabを乗せる
            GameObject messageListItem = NGUITools.AddChild(uiGrid.gameObject, OptionMessagePrefab);

            // Each row gets its own list item component, wired to OnAcceptMessageItem and filled
            // from its MessageItem, and the same item is recorded for accept-all.
            MessageItem message = Message(i);
            // メッセージ項目Prefabにコンポーネントを乗せる
            ServiceMessageListItemComponent component = messageListItem.AddComponent<ServiceMessageListItemComponent>();

            // MessageListItemにある受取りボタン処理を登録
            component.OnAcceptMessageItem = OnAcceptMessageItem;

            //リスト表示用の値を追加してやる
            component.SetMessageInfo(message);
            // 現在ページで表示しているメッセージ一覧に追加
            messagesOnCurrentpage.Add(message);
        }

        //UIGridを回してメッセージ項目を整頓する
        uiGrid.enabled = true;

        //ページ切り替えの時は、前のページが残らないように必ずリセットしてから整頓する
        messageListScrollView.SetDragAmount(0f, 0f, true);
        // The scroll drag amount and position are reset before the grid repositions, so a new page
        // opens at its start rather than at the old scroll offset.
        messageListScrollView.ResetPosition();
        uiGrid.Reposition();

        // 表示するページや、整頓数の更新
        currentPageNumber.text = (currentPage + 1).ToString();
        totalPageNumber.text = lastPage.ToString();
        currentMessageNumber.text = MessageCount.ToString();
        maxMessageNumber.text = 200.ToString();
    }
}
