/*
 * Shows the clear or game-over result, with gold and experience counting up from zero and a level
 * gauge that fills through each level gained. Open builds one progress segment per level, from the
 * before level to the after level. After the open tween, a coroutine steps the gold and experience
 * enumerators side by side each frame. Gold is timed to finish with the gauge, and a level-up
 * plays as each segment completes. A skip jumps both counters to their final values, and a one
 * second hold follows before IsDone is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX;

public class BattleResultStageClearComponent : BattleResultProgressComponent
{
    /// <summary>
    /// Seconds the gauge takes to fill one whole level, whatever that level's experience size.
    /// </summary>
    const float gaugeSpeed = 1.2f;

    UILabel goldLabel;
    UILabel expLabel;
    UISprite gaugeSprite;
    UILabel lvLabel;
    UILabel levelupInfoLabel;
    GameObject clearLogoObject;
    GameObject gameOverLogoObject;
    Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    /// <summary>
    /// One entry per level shown on the gauge; more than one entry means a level was gained.
    /// </summary>
    List<ExpProgressData> expProgressDatas = new List<ExpProgressData>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "text0":
                {
                    UILabel label = obj.obj.GetComponent<UILabel>();
                    label.text = LANRIVEX.Tables.String.ConvertString(328732u);
                }
                break;
            case "label0":
                goldLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "label1":
                expLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "gage0":
                gaugeSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "label2":
                lvLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "label3":
                levelupInfoLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                anim.Add(eANIMATION.LEVELUP, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween3":
                anim.Add(eANIMATION.OPEN_LEVELUPINFO, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween4":
                anim.Add(eANIMATION.CLOSE_LEVELUPINFO, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "node0":
                clearLogoObject = obj.obj;
                break;
            case "node1":
                gameOverLogoObject = obj.obj;
                break;
        }
    }

    /// <summary>
    /// Segments are built before the tween starts, so Progress can use them as soon as it runs.
    /// </summary>
    public override void Open(LANRIVEX.Controller.UIBattleResultData uiResult)
    {
        var result = uiResult.Result;
        InitializeGauge(result);
        expLabel.text = "0";
        goldLabel.text = "0";
        lvLabel.text = result.m_before.m_level.ToString();
        clearLogoObject.SetActive(uiResult.Result.m_win);
        gameOverLogoObject.SetActive(!uiResult.Result.m_win);
        this.MakeSlicedExpData(result);
        anim[eANIMATION.OPEN].Play(() =>
        {
            StartCoroutine(Progress(result));
        });
    }

    /// <summary>
    /// Fill is exp over the level's requirement: 300 of 1000 gives 0.3.
    /// </summary>
    void InitializeGauge(ResultData result)
    {
        var user = UserBaseData.Get(result.m_before.m_level);
        gaugeSprite.fillAmount =
            (float)result.m_before.m_exp /
            (float)user.user_next_level_exp;
    }

    protected override Art_UIPlayTweens CloseAnimation
    {
        get { return anim[eANIMATION.CLOSE]; }
    }

    bool IsLevelup()
    {
        return 1 < expProgressDatas.Count;
    }

    /// <summary>
    /// The first segment starts at the before exp, the last ends at the after exp, and the others
    /// run from 0 to full. For before level 5 at 300 and after level 7 at 50, needing 1000, 1200
    /// and 1500, this gives (5, 300, 1000), (6, 0, 1200) and (7, 0, 50), each with its level's
    /// requirement as next.
    /// </summary>
    void MakeSlicedExpData(ResultData result)
    {
        for (byte level = result.m_before.m_level; level <= result.m_after.m_level; level++)
        {
            var user = UserBaseData.Get(level);

            uint start = 0;
            if (result.m_before.m_level == level)
            {
                start = result.m_before.m_exp;
            }
            uint goal = user.user_next_level_exp;
            if (result.m_after.m_level == level)
            {
                goal = result.m_after.m_exp;
            };
            uint next = user.user_next_level_exp;

            expProgressDatas.Add(new ExpProgressData(level, start, goal, next));
        }
    }

    /// <summary>
    /// Both enumerators are stepped by hand in this one loop, so gold and experience advance on the
    /// same frames; each is dropped once it finishes.
    /// </summary>
    IEnumerator Progress(ResultData result)
    {
        this.OnTapValid();
        var enumGold = this.GoldProgress(result);
        var enumExp = this.ExpProgress(result);

        while (enumExp != null || enumGold != null)
        {
            if (enumGold != null && !enumGold.MoveNext())
                enumGold = null;

            if (enumExp != null && !enumExp.MoveNext())
                enumExp = null;

            yield return null;
        }
        
        // Cleared so the skip that cut the count-up does not also end the hold.
        IsSkip = false;
        float endWaitTime = 1f;
        while (0f < endWaitTime && !IsSkip)
        {
            endWaitTime -= Time.deltaTime;
            yield return null;
        }
        IsDone = true;
    }

    IEnumerator ExpProgress(ResultData result)
    {
        float showGettingExp = 0;
        int index = 0;
        for (index = 0; index < expProgressDatas.Count; index++)
        {
            var data = expProgressDatas[index];
            // The rate is next over gaugeSpeed, so every bar fills in gaugeSpeed seconds: with
            // next 1000 that is about 833 per second, and 300 to 1000 takes about 0.84 seconds.
            float addExp = (float)data.next / gaugeSpeed;
            float progressExp = data.start;

            while (progressExp < data.goal && !IsSkip)
            {
                float deltaAddExp = addExp * Time.deltaTime;
                // The last step is clamped so progress lands exactly on the goal.
                if (data.goal < progressExp + deltaAddExp)
                    deltaAddExp = data.goal - progressExp;
                
                progressExp += deltaAddExp;
                // showGettingExp is the gained total shown across all segments.
                showGettingExp += deltaAddExp;

                expLabel.text = ((uint)showGettingExp).ToString("#,0");
                gaugeSprite.fillAmount = (float)progressExp / data.next;
                yield return null;
            }

            if (IsSkip)
                break;

            // レベル表示更新
            if (index != expProgressDatas.Count - 1)
            {
                // Finishing any segment except the last means the next level was reached.
                PlayLevelup((byte)(data.level + 1));
            }
        }

        ExpProgressData end = expProgressDatas[expProgressDatas.Count - 1];
        // index is short of Count only when a skip broke the loop; with more than one segment, the
        // label then jumps to the final level.
        if (index != expProgressDatas.Count && 1 < expProgressDatas.Count)
        {
            PlayLevelup(end.level);
        }

        // 状態リセット
        gaugeSprite.fillAmount = (float)end.goal / end.next;
        // Set from the result's total so the label matches exactly, whatever the float steps added
        // up to.
        expLabel.text = result.m_exp.ToString("#,0");

        // レベルアップ情報表示
        if (IsLevelup())
        {
            ShowGrowInformation(result);
        }
    }

    /// <summary>
    /// Gold is spread evenly over the time the gauge takes, so both finish together. If that time
    /// is 0, the loop never runs and the label shows the final amount at once.
    /// </summary>
    IEnumerator GoldProgress(ResultData result)
    {
        float totalTime = GetTotalProgressTime();
        float addGold = (float)result.m_gold / totalTime;
        float showGettingGold = 0;

        while (0 < totalTime && !IsSkip)
        {
            float deltaGold = addGold * Time.deltaTime;
            if (result.m_gold < showGettingGold + deltaGold)
                deltaGold = result.m_gold - showGettingGold;

            showGettingGold += deltaGold;
            goldLabel.text = ((uint)showGettingGold).ToString("#,0");
            totalTime -= Time.deltaTime;

            yield return null;
        }

        goldLabel.text = result.m_gold.ToString("#,0");
    }

    /// <summary>
    /// Matches ExpProgress's timing: each middle segment is a full bar of gaugeSpeed, the first
    /// adds its unfilled share and the last adds its filled share. For the example segments this is
    /// 1.2 + 0.7 × 1.2 + 50/1500 × 1.2, about 2.08 seconds. With one segment, middleCount is
    /// negative and only the first share counts; segments with next 0 add nothing.
    /// </summary>
    float GetTotalProgressTime()
    {
        int middleCount = expProgressDatas.Count - 2;
        float totalProgressTime = 0f;
        if (0 < middleCount)
        {
            totalProgressTime = gaugeSpeed * middleCount;
        }

        var initData = expProgressDatas[0];
        var endData = expProgressDatas[expProgressDatas.Count - 1];

        if (initData.next != 0)
        {
            var startDif = (float)(initData.goal - initData.start) / initData.next;
            totalProgressTime += gaugeSpeed * startDif;
        }

        if (initData.level != endData.level && (0 < endData.next))
        {
            var endDif = (float)endData.goal / endData.next;
            totalProgressTime += endDif * gaugeSpeed;
        }

        return totalProgressTime;
    }

    /// <summary>
    /// The tween is started without a callback, so counting carries on while it plays.
    /// </summary>
    void PlayLevelup(byte showLevel)
    {
        G.audioManager.PlaySE(1004, eSOUNDPRIORITY.SYSTEM_SE);
        lvLabel.text = showLevel.ToString();
        anim[eANIMATION.LEVELUP].Play();
    }

    /// <summary>
    /// Joins the before and after level and the before and after max stamina with table strings,
    /// then plays the info tween.
    /// </summary>
    void ShowGrowInformation(ResultData result)
    {
        var sb = new StringBuilder();
        sb.Append(result.m_before.m_level.ToString());
        sb.Append(G.stringsParamHolder.Param<string>((uint)eText.BattleResult_000, 1));
        sb.Append(result.m_after.m_level.ToString());
        sb.Append(G.stringsParamHolder.Param<string>((uint)eText.BattleResult_001, 1));
        sb.Append("\n");
        sb.Append(G.stringsParamHolder.Param<string>((uint)eText.BattleResult_004, 1));
        sb.Append("\n");

        var before = UserBaseData.Get(result.m_before.m_level);
        var after = UserBaseData.Get(result.m_after.m_level);

        sb.Append(G.stringsParamHolder.Param<string>((uint)eText.BattleResult_002, 1));
        sb.Append(before.max_stamina.ToString());
        sb.Append(G.stringsParamHolder.Param<string>((uint)eText.BattleResult_000, 1));
        sb.Append(after.max_stamina.ToString());
        sb.Append(G.stringsParamHolder.Param<string>((uint)eText.BattleResult_003, 1));

        levelupInfoLabel.text = sb.ToString();

        anim[eANIMATION.OPEN_LEVELUPINFO].Play();
    }

    enum eANIMATION
    {
        OPEN,
        CLOSE,
        LEVELUP,
        OPEN_LEVELUPINFO,
        CLOSE_LEVELUPINFO,
    }

    /// <summary>
    /// start and goal bound the gauge within one level; next is that level's requirement and is
    /// used as the fill denominator.
    /// </summary>
    class ExpProgressData
    {
        public byte level;
        public uint start;
        public uint goal;
        public uint next;

        public ExpProgressData(byte level, uint start, uint goal, uint next)
        {
            this.level = level;
            this.start = start;
            this.goal = goal;
            this.next = next;
        }
    }
}
