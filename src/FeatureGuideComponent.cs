/*
 * Runs a paged image guide: Awake wires the back, next and close buttons and two tweens from the
 * object list and adds a disabled full-screen collider. Open resets paging, plays the open tween
 * and starts a coroutine that loads the numbered guide images one after another, then shows the
 * first page and sets the buttons. Back and next move showIndex and refresh image and buttons
 * together. Close plays the close tween and, when it ends, sends a message to the FeatureGuideTask
 * through the task scheduler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;

public class FeatureGuideComponent : GameObjectListComponentBase
{
    /// <summary>
    /// アニメーション種類
    /// </summary>
    private enum eANIMATION
    {
        /// <summary>開く</summary>
        OPEN = 0,

        /// <summary>閉じる</summary>
        CLOSE = 1
    }

    /// <summary>バックボタン</summary>
    private UIButton backButton;

    /// <summary>次項目ボタン</summary>
    private UIButton nextButton;

    /// <summary>閉じるボタン</summary>
    private UIButton closeButton;

    /// <summary>ガイド画像</summary>
    private UITexture guideTexture;

    /// <summary>アニメーション一覧</summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> animations
        = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    /// <summary>担当のガイド画像一覧</summary>
    private List<Texture> guideTextures = new List<Texture>();

    /// <summary>表示する番号</summary>
    private int showIndex;

    /// <summary>最終ページに到達した</summary>
    private bool accessedLastPage;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "button2":// 戻るボタン
                backButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(backButton.onClick, OnBack);
                break;
            case "button1":// 次項目ボタン
                nextButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(nextButton.onClick, OnNext);
                break;
            case "button0":// 閉じる
                closeButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(closeButton.onClick, OnClose);
                break;
            case "icon0":// ガイド画像
                guideTexture = obj.obj.GetComponent<UITexture>();
                break;
            case "tween0":
                animations.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                animations.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The collider is twice the screen width and height with no depth, so NGUI raycasts hit
        // this object across the whole screen; it stays disabled except between Open and OnClose.
        var collider = gameObject.AddComponent<BoxCollider>();
        collider.size = new Vector3(Screen.width * 2.0f, Screen.height * 2.0f, 0.0f);
        collider.enabled = false;
    }

    /// <summary>担当のガイドを開く</summary>
    public void Open(FeatureGuideTask.eGUIDEID guideId)
    {
        // Each step here resets state left by a previous opening, because the same component is
        // reused for every guide.
        GetComponent<BoxCollider>().enabled = true;
        PlayAnimation(eANIMATION.OPEN, null);
        showIndex = 0;
        accessedLastPage = false;
        guideTexture.enabled = false;
        // All buttons stay disabled until the coroutine has loaded the images and
        // UpdateButtonState runs.
        InitializeButtonState();
        StartCoroutine(InitializeGuideTexture(guideId));
    }

    /// <summary>
    /// アニメーション再生
    /// </summary>
    private void PlayAnimation(eANIMATION type, Action OnAnimationEnd)
    {
        // The callback is replaced on every play, so passing null clears a handler left from an
        // earlier play; a tween type missing from the dictionary makes the indexer throw.
        animations[type].OnAnimationComplete = OnAnimationEnd;
        animations[type].Play();
    }

    /// <summary>閉じる</summary>
    public void OnClose()
    {
        // Disabled before the close tween starts, so the screen stops taking input during the
        // animation.
        GetComponent<BoxCollider>().enabled = false;
        PlayAnimation(eANIMATION.CLOSE, OnCloseAnimationEnd);
    }

    /// <summary>
    /// 閉じるアニメーション終了コールバック
    /// </summary>
    private void OnCloseAnimationEnd()
    {
        G.taskScheduler.SendMessage(TaskType.FeatureGuideTask, 10000, null);
    }

    /// <summary>戻す</summary>
    private void OnBack()
    {
        // Only reachable when the back button is enabled, which UpdateButtonState allows only when
        // showIndex is above zero.
        showIndex--;
        SetGuideTexture();
        UpdateButtonState();
    }

    /// <summary>次項目進める</summary>
    private void OnNext()
    {
        showIndex++;
        SetGuideTexture();
        UpdateButtonState();
    }

    /// <summary>ガイド画像初期化</summary>
    private IEnumerator InitializeGuideTexture(FeatureGuideTask.eGUIDEID guideId)
    {
        // Waits for all images to load before showing page showIndex, which Open has set to 0.
        yield return StartCoroutine(LoadGuideTextures(guideId));
        SetGuideTexture();
        UpdateButtonState();
    }

    /// <summary>ガイド画像ロード</summary>
    private IEnumerator LoadGuideTextures(FeatureGuideTask.eGUIDEID guideId)
    {
        guideTextures.Clear();
        // Guide id is zero-padded to three digits and the page number is not, so guide 5 page 1
        // loads "GuideImages/guidepop005_1".
        var guideTextureFormat = "GuideImages/guidepop{0:d3}_{1}";
        var index = 1;
        while (true)
        {
            var loadPath = string.Format(guideTextureFormat, (int)guideId, index);
            var tex = G.dataloadManager.LoadAsTexture(loadPath);
            // Loading stops at the first missing page number, so pages must be numbered from 1
            // without gaps; one frame is yielded after each loaded image.
            if (tex != null)
            {
                guideTextures.Add(tex);
                index++;
                yield return null;
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// ガイド画像 表示変更.
    /// </summary>
    private void SetGuideTexture()
    {
        // With no images the texture stays hidden, as Open left it.
        if (guideTextures.Count == 0)
        {
            return;
        }
        guideTexture.enabled = true;
        guideTexture.mainTexture = guideTextures[showIndex];
    }

    /// <summary>
    /// ボタン状態初期化
    /// </summary>
    private void InitializeButtonState()
    {
        backButton.isEnabled = false;
        nextButton.isEnabled = false;
        closeButton.isEnabled = false;
    }

    /// <summary>ボタン状態変更</summary>
    private void UpdateButtonState()
    {
        if (guideTextures.Count != 0)
        {
            // With 3 pages and showIndex 2: back is enabled, next is disabled because 2 + 1 equals
            // 3, and the last-page flag and close button both turn on.
            backButton.isEnabled = showIndex != 0;
            nextButton.isEnabled = showIndex + 1 != guideTextures.Count;
            if (!accessedLastPage)
            {
                accessedLastPage = showIndex + 1 == guideTextures.Count;
                closeButton.isEnabled = accessedLastPage;
            }
        }
        else
        {
            // With no images there is nothing to page through, so only close is enabled.
            backButton.isEnabled = false;
            nextButton.isEnabled = false;
            closeButton.isEnabled = true;
        }
    }
}
