/*
 * Shows the arena record panel. Setup wires three ranking summaries, the close button, open and
 * close tweens and a collision blocker from the named children. After that,
 * InitializeAfterSetupGameObjectList builds one honor-count row per rank picked for
 * ArenaUIUtil.MaxRankingHonor, placing the first under pos0 and the rest in grid0, each keyed by
 * rank in recordItemList. Setup then fills the three summaries and every row from one ArenaRecord,
 * so it has to run after that initialisation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LANRIVEX.Controller;
using System.Collections;

public class ArenaRecordComponent : GameObjectListComponentBase
{

    UIRanking rankingNow;
    UIRanking rankingPast;
    UIRanking rankingRecordHigh;

    /// <summary>
    /// Keyed by rank and filled only by InitializeAfterSetupGameObjectList. Setup looks up every
    /// rank in showArenaRanks here.
    /// </summary>
    System.Collections.Generic.Dictionary<int, UIRecord> recordItemList = new System.Collections.Generic.Dictionary<int, UIRecord>();
    System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens> anim = new System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens>();
    /// <summary>
    /// Rank order used both to build the rows and to fill them; index 0 is the row placed apart
    /// under pos0.
    /// </summary>
    List<byte> showArenaRanks = new List<byte>();

    UIScrollView scrollView;
    GameObject recodeLegendRoot;
    UIGrid lineGrid;

    GameObject uiCollision;
    public Action OnPushClose;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            // The two header labels are filled once, at setup, from string-table ids rather than
            // from record data.
            case "text0":
                UILabel rankingLabel = obj.obj.GetComponent<UILabel>();
                rankingLabel.text = LANRIVEX.Tables.String.ConvertString(331691);
                break;
            case "text1":
                UILabel arenaRateLabel = obj.obj.GetComponent<UILabel>();
                arenaRateLabel.text = LANRIVEX.Tables.String.ConvertString(331692);
                break;
            case "list0":
                rankingNow = new UIRanking(obj.obj.GetComponent<Art_GameObjectList>());

                break;
            case "list1":
                rankingPast = new UIRanking(obj.obj.GetComponent<Art_GameObjectList>());

                break;
            case "list2":
                rankingRecordHigh = new UIRanking(obj.obj.GetComponent<Art_GameObjectList>());

                break;

            case "scrollview":
                scrollView = obj.obj.GetComponent<UIScrollView>();

                break;

            case "grid1":
                lineGrid = obj.obj.GetComponent<UIGrid>();
                break;

            case "button0":
                UIButton closeButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(closeButton.onClick, PushClose);
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "collision":
                uiCollision = obj.obj;
                break;
        }

    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // Prefab shared by every honor row, loaded by Resources path; if nothing is found there,
        // the as-cast gives null.
        var rankIconObj = Resources.Load("UI/Common/Component/pre_Grp_arenaRankIconCount") as GameObject;

        var gameObjectListObj = CurrentGameObjectList.FindByName("pos0");
        var normalRecordGrid = CurrentGameObjectList.FindByName("grid0").GetComponent<UIGrid>();
        //objの子オブジェクトがあるなら初期化
        gameObjectListObj.DestroyAllChildren();
        normalRecordGrid.gameObject.DestroyAllChildren();
        // Clearing the map along with the children lets the rows be rebuilt without duplicate keys
        // in Dictionary.Add.
        recordItemList.Clear();

        showArenaRanks = LANRIVEX.Tables.ArenaRankData.PickupUpperRankList(ArenaUIUtil.MaxRankingHonor);

        // Only the first rank goes under pos0. The list must be non-empty or index 0 throws, and a
        // repeated rank would throw on Add.
        recordItemList.Add(showArenaRanks[0], UIRecord.AttachRecord(showArenaRanks[0], rankIconObj, gameObjectListObj.transform));
        for (int i = 1; i < showArenaRanks.Count; i++)
        {
            recordItemList.Add(showArenaRanks[i], UIRecord.AttachRecord(showArenaRanks[i], rankIconObj, normalRecordGrid.transform));
        }

        // The grid is laid out one frame later, through the coroutine, after the new rows have
        // been added under it.
        StartCoroutine(reposition(normalRecordGrid));
    }

    IEnumerator reposition(UIGrid normalRecordGrid)
    {
        yield return null;
        normalRecordGrid.Reposition();
    }


    public void Setup(LANRIVEX.Controller.ArenaRecord arenaRecordData)
    {
        rankingNow.Setup(arenaRecordData.ActiveHistory);
        rankingPast.Setup(arenaRecordData.LastHistory);
        rankingRecordHigh.Setup(arenaRecordData.HiestHistory);

        for (int i = 0; i < showArenaRanks.Count; i++)
        {
            byte rank = showArenaRanks[i];
            // A rank missing from RankingHonorCount shows 0, rather than keeping the row's
            // previous count.
            if (arenaRecordData.RankingHonorCount.ContainsKey(rank))
            {
                recordItemList[rank].Setup(arenaRecordData.RankingHonorCount[rank]);
            }
            else
            {
                recordItemList[rank].Setup(0);
            }
        }
    }

    /// <summary>
    /// Raises the blocker before the opening tween. Close instead drops it at once and hands
    /// onTweenEnd to the tween as its completion callback.
    /// </summary>
    public void Open()
    {
        uiCollision.SetActive(true);
        anim[eANIMATION.OPEN].Play();
    }

    public void Close(Action onTweenEnd)
    {
        uiCollision.SetActive(false);
        anim[eANIMATION.CLOSE].Play(onTweenEnd);
    }

    void PushClose()
    {
        if (OnPushClose != null)
        {
            OnPushClose();
        }
    }

    private enum eANIMATION : byte
    {
        OPEN,
        CLOSE
    }

    class UIRanking
    {
        UISprite rankIconSprite;
        UILabel rankingLabel;
        UILabel arenaRateLabel;
        UILabel winningRateLabel;
        UILabel winningCountLabel;

        public UIRanking(Art_GameObjectList objList)
        {
            rankIconSprite = objList.FindByName("icon0").GetComponent<UISprite>();
            rankingLabel = objList.FindByName("text0").GetComponent<UILabel>();
            arenaRateLabel = objList.FindByName("text1").GetComponent<UILabel>();
            winningRateLabel = objList.FindByName("text2").GetComponent<UILabel>();
            winningCountLabel = objList.FindByName("text3").GetComponent<UILabel>();
        }

        public void Setup(int rank, uint ranking, uint arenaRate, int win, int lose)
        {
        }

        public void Setup(LANRIVEX.Api.ArenaHistory history)
        {
            // A null history counts as not assisted. In both cases the summary shows placeholders:
            // dashes, a hidden rank icon and a win count of 0 out of 0.
            bool assisted = history != null && history.IsAssisted;
            rankIconSprite.gameObject.SetActive(assisted);

            if (assisted == false)
            {
                rankingLabel.text = "-";
                arenaRateLabel.text = "-";
                winningRateLabel.text = "-";
                winningCountLabel.text = LANRIVEX.Tables.String.Format(331690, 0, 0);
                return;
            }

            rankIconSprite.spriteName = string.Format("ico_arena_rank_{0}", history.Rank.ToString("D2"));
            // The ranking label stays a dash even when data is present.
            rankingLabel.text = "-";
            arenaRateLabel.text = history.Rate.ToString("#,0");
            winningRateLabel.text = LANRIVEX.Tables.String.Format(331701, history.WinningRate.Value);
            winningCountLabel.text = LANRIVEX.Tables.String.Format(331690, history.Win, history.TotalBattleCount);
        }
    }

    class UIRecord
    {
        private GameObject gameObject;
        private UISprite rankIconSprite;
        private UILabel countLabel;

        private UIRecord(Art_GameObjectList objList)
        {
            gameObject = objList.gameObject;

            rankIconSprite = objList.FindByName("icon0").GetComponent<UISprite>();
            countLabel = objList.FindByName("text0").GetComponent<UILabel>();
        }

        /// <summary>
        /// The constructor is private, so this is the only way to create a UIRecord. It
        /// instantiates the prefab, parents it under parent, wraps its object list and sets the
        /// rank icon once; the count is set later through Setup.
        /// </summary>
        public static UIRecord AttachRecord(byte rank, GameObject recordPrefab, Transform parent)
        {
            var newObj = UnityEngine.Object.Instantiate(recordPrefab);
            newObj.transform.SetParentAndReset(parent);
            var uiRecord = new UIRecord(newObj.GetComponent<Art_GameObjectList>());
            uiRecord.SetIcon(rank);
            return uiRecord;
        }

        void SetIcon(byte rank)
        {
            rankIconSprite.spriteName = string.Format("ico_arena_rank_{0}", rank.ToString("D2"));
        }

        public void Setup(int count)
        {
            countLabel.text = count.ToString();
        }
    }
}
