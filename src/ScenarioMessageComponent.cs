/*
 * Drives a scenario dialogue box made of a speaker name with its background, a message typed out
 * character by character, a next icon and a skip button. SetMessage resets the request flags and
 * starts the ShowingMessage coroutine. That coroutine may play the pop tween, types the text, then
 * waits for RequestNextMessage or an auto-mode timeout before setting IsDone. OnTapScreen and
 * OnSkip steer it through the shared flags, and ClearMessage plays the remove tween and empties
 * both labels.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class ScenarioMessageComponent : GameObjectListComponentBase
{
    private const float CharacterPopSpeed = 0.05f;
    private const float Auto_MessageEndWaitTime = 2.0f;

    private UILabel talkName;
    private UISprite nameBG;
    private UILabel message;
    private GameObject nextIcon;
    private UIButton skipButton;

    /// <summary>
    /// Filled from the tween0 and tween1 objects; the coroutines index it directly, so both entries
    /// must exist before any message is shown or cleared.
    /// </summary>
    private System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens> messageAction = new System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens>();

    private enum eANIMATION : byte
    {
        REMOVE_MESSAGE,//メッセージを消す
        POP_MESSAGE,//メッセージが表示される
    }

    public bool RequestMessageSkip { private get; set; }//メッセージのスキップリクエスト
    public bool RequestNextMessage { private get; set; }//次の文章に行くリクエスト

    private bool IsMessageDone { get; set; }//メッセージが表示し終わったか？

    public bool IsDone { get; private set; } //メッセージ表示し終わったか＆次の文章にいくリクエストが来ているか

    public bool IsAutoMessage { get; set; }//オートメッセージ

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            #region スイッチケース文
            case "text0":
                {
                    talkName = obj.obj.GetComponent<UILabel>();
                    talkName.text = string.Empty;
                    break;
                }
            case "text1":
                {
                    message = obj.obj.GetComponent<UILabel>();
                    message.text = string.Empty;
                    break;
                }
            //※icon0の説明
            //メッセージパーツの左下にある次へアイコン
            case "icon0":
                {
                    nextIcon = obj.obj;
                    nextIcon.SetActive(false);
                    break;
                }
            case "button0":
                {
                    skipButton = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(skipButton.onClick, OnSkip);
                    break;
                }
            //※icon1の説明
            //名前の背景
            case "icon1":
                {
                    nameBG = obj.obj.GetComponent<UISprite>();
                    nameBG.enabled = false;
                    break;
                }
            case "tween0":
                {
                    messageAction.Add(eANIMATION.POP_MESSAGE, obj.obj.GetComponent<Art_UIPlayTweens>());
                    break;
                }
            case "tween1":
                {
                    messageAction.Add(eANIMATION.REMOVE_MESSAGE, obj.obj.GetComponent<Art_UIPlayTweens>());
                    break;
                }
            #endregion
        }
    }

    public void SetBattleScenarioMode(bool isActive)
    {
        // In battle scenario mode the skip button is hidden, so OnSkip cannot be reached from it.
        skipButton.gameObject.SetActive(!isActive);
    }

    /// <summary>
    /// メッセージ表示
    /// </summary>
    public void SetMessage(string talkName, string message)
    {
        // The flags are cleared before the coroutine starts so a tap left over from the previous
        // message does not skip or advance the new one.
        RequestMessageSkip = false;
        RequestNextMessage = false;
        IsMessageDone = false;
        nextIcon.SetActive(false);
        IsDone = false;
        this.message.text = string.Empty;
        StartCoroutine(ShowingMessage(talkName, message));
    }

    /// <summary>
    /// メッセージ消去処理
    /// </summary>
    public IEnumerator ClearMessage()
    {
        // When both labels are already empty the remove tween is not played and the coroutine ends
        // at once.
        if (string.IsNullOrEmpty(message.text) && string.IsNullOrEmpty(talkName.text))
        {
            yield break;
        }
        bool isAnimationEnd = false;
        messageAction[eANIMATION.REMOVE_MESSAGE].OnAnimationComplete = () =>
        {
            isAnimationEnd = true;
        };
        messageAction[eANIMATION.REMOVE_MESSAGE].Play();
        while (!isAnimationEnd)
        {
            yield return null;
        }

        message.text = string.Empty;
        // An empty name also disables the name background, so the next non-empty name counts as a
        // change even if it matches the last one, and the pop tween replays.
        SetName(string.Empty);
        yield break;
    }

    /// <summary>
    /// メッセージ表示処理
    /// </summary>
    private IEnumerator ShowingMessage(string talkName, string message)
    {
        //名前が変わったかどうかを判定する
        bool isNameChange = SetName(talkName);
        if (isNameChange)
            yield return StartCoroutine(PlayMessagePopAnimation());

        // Without a speaker the whole text appears at once and is marked done; with a speaker it
        // is typed out.
        if (string.IsNullOrEmpty(talkName))
        {
            this.message.text = message;
            IsMessageDone = true;
        }
        else
        {
            yield return StartCoroutine(ShowingMessageInOrder(message));
        }
        nextIcon.SetActive(true);
        // In auto mode each frame's deltaTime is subtracted from two seconds and the wait stops
        // once the value drops below zero, about 120 frames at 60 frames per second; a tap still
        // ends it early.
        float waitTime = Auto_MessageEndWaitTime;
        while (!RequestNextMessage)
        {
            if (IsAutoMessage)
            {
                if (waitTime < 0)
                {
                    break;
                }
                waitTime -= Time.deltaTime;
                yield return null;
            }
            else
            {
                yield return null;
            }
        }
        IsDone = true;
        yield break;
    }

    /// <summary>
    /// 名前の表示をおこなう
    /// </summary>
    private bool SetName(string talkName)
    {
        bool isNameChange = false;
        if (string.IsNullOrEmpty(talkName))
        {
            this.talkName.text = string.Empty;
            this.nameBG.enabled = false;
            isNameChange = true;
        }
        else
        {
            // A non-empty name counts as a change when it differs from the current label text or
            // when the background was hidden.
            isNameChange = (this.talkName.text.CompareTo(talkName) != 0) || !nameBG.enabled;
            this.talkName.text = talkName;
            nameBG.enabled = true;
        }
        return isNameChange;
    }

    /// <summary>
    /// 会話が発生したときにする
    /// </summary>
    private IEnumerator PlayMessagePopAnimation()
    {
        bool animationEnd = false;
        messageAction[eANIMATION.POP_MESSAGE].OnAnimationComplete = () =>
        {
            animationEnd = true;
        };
        messageAction[eANIMATION.POP_MESSAGE].Play();
        while (!animationEnd)
        {
            yield return null;
        }
        yield break;
    }
    
    /// <summary>
    /// 順番にメッセージを表示していく
    /// </summary>
    private IEnumerator ShowingMessageInOrder(string baseMessage)
    {
        IsMessageDone = false;
        StringBuilder sb = new StringBuilder(baseMessage.Length);
        //文章分ループさせる
        for (int i = 0; i < baseMessage.Length; i++)
        {
            // 文字列を配置してメッセージの表示
            sb.Append(baseMessage.Substring(i, 1));                
            message.text = sb.ToString();
            // Each character waits 0.05 seconds, so a 40-character message takes about 2 seconds
            // to type out.
            yield return new WaitForSeconds(CharacterPopSpeed);
            //文章をスキップする
            if (RequestMessageSkip)
            {
                break;
            }
        }
        IsMessageDone = true;
        message.text = baseMessage;
        yield break;
    }

    /// <summary>
    /// 画面をtap
    /// </summary>
    public void OnTapScreen()
    {
        // A tap while typing only asks for the rest of the text; a tap after the text is complete
        // advances to the next message.
        if (!(IsMessageDone))//文章が全部出ていない場合
        {
            RequestMessageSkip = true;//スキップリクエストがtrue
            return;
        }
        RequestNextMessage = true;//次の文章にリクエストtrue
    }

    /// <summary>
    /// スキップボタンを押した時
    /// </summary>
    private void OnSkip()
    {
        // Besides notifying the scenario task, all three flags are set so a running typing loop
        // stops and the waiting loop ends on its next check.
        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ScenarioTask, LANRIVEX.Task.ScenarioTask.MessageID_SkipSenario, null);
        RequestNextMessage = true;//次の文章にリクエストtrue
        RequestMessageSkip = true;//スキップリクエストがtrue
        IsMessageDone = true;//メッセージの文章が出た状態
    }
}
