/*
 * Shows norm-mission results on the victory screen using three banners, each built from a prefab
 * under "node0" to "node2" and paired with a crown tween and a crown skip tween. Open fills each
 * banner from its mission, hides the unused ones, plays the OPEN tween and then starts Progress.
 * Progress first animates cleared missions one at a time, and a tap can cut this short. It then
 * sets every cleared or reward-received banner to its final state at once, waits 0.5 s and sets
 * IsDone.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Tables;

/// <summary>
/// 勝利画面上でノルマクリア演出を行うコンポーネント
/// </summary>
public class ArenaBattleResultNormaClearComponent : ArenaBattleResultProgressComponent
{
    enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    /// <summary>
    /// The three arrays are parallel: index i pairs a banner with its crown tween and crown skip
    /// tween, and the same index selects normMissions[i].
    /// </summary>
    static readonly string[] bannerNames = { "node0", "node1", "node2" };
    static readonly string[] crownAnimNames = { "tween2", "tween3", "tween4" };
    static readonly string[] crownSkipAnimNames = { "tween5", "tween6", "tween7" };

    List<MissionNormBannerComponent> banners = new List<MissionNormBannerComponent>();

    Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    List<Art_UIPlayTweens> crownAnim = new List<Art_UIPlayTweens>();
    List<Art_UIPlayTweens> crownSkip = new List<Art_UIPlayTweens>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "text0":
                UILabel t = obj.obj.GetComponent<UILabel>();
                // The label text comes from the string table by numeric id.
                t.text = String.ConvertString(328733);

                break;

            case "tween0":

                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());

                break;

            case "tween1":

                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());

                break;
        }
    }

    /// <summary>
    /// This runs after the list is set up, so FindByName can resolve all nine names. The order of
    /// banners follows the order of bannerNames.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        var list = CurrentGameObjectList;

        foreach (var name in bannerNames)
        {
            AttachBanner(list.FindByName(name));
        }

        foreach (var name in crownAnimNames)
        {
            crownAnim.Add(list.FindByName(name).GetComponent<Art_UIPlayTweens>());
        }

        foreach (var name in crownSkipAnimNames)
        {
            crownSkip.Add(list.FindByName(name).GetComponent<Art_UIPlayTweens>());
        }
    }

    void AttachBanner(GameObject target)
    {
        // Existing children are cleared so that each node holds exactly one banner.
        target.DestroyAllChildren();

        GameObject res = Resources.Load("UI/Battle/Component/pre_Grp_normaBanner") as GameObject;

        GameObject obj = GameObject.Instantiate(res);
        obj.transform.SetParentAndReset(target.transform);

        banners.Add(obj.AddComponent<MissionNormBannerComponent>());
    }

    /// <summary>
    /// 開く
    /// </summary>
    public override void Open(UIArenaBattleResultData uiResult)
    {
        OpenBanner(uiResult.ResultData);
        anim[eANIMATION.OPEN].Play(() => { StartCoroutine(Progress(uiResult.ResultData)); });
    }

    protected override Art_UIPlayTweens CloseAnimation { get { return anim[eANIMATION.CLOSE]; } }

    IEnumerator Progress(LANRIVEX.Task.ArenaResultData result)
    {
        OnTapValid();

        // まずは、クリア状況を見てバナー演出をガッツリ見せる
        for (int i = 0; i < banners.Count && i < result.normMissions.Count; ++i)
        {
            MissionNormBannerComponent banner = banners[i];

            // Only CLEARED missions get the full animation here, each followed by 0.5 s. With two
            // cleared missions this pass takes 1.0 s.
            if (result.normMissions[i].Status == LANRIVEX.Api.ActiveMasterMission.eSTATUS.CLEARED)
            {
                banner.PlayClearAnimation();

                crownAnim[i].Play();

				G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);

                yield return new WaitForSeconds(0.5f);
            }

            // The skip flag is checked after every banner, cleared or not. On a tap a sound plays
            // and the rest of the staged animation is dropped.
            if (IsSkip)
            {
				G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
                break;
            }
        }

        // 演出が終わっていないバナーを対象に、スキップ可能な演出を行う
        for (int i = 0; i < banners.Count; ++i)
        {
            MissionNormBannerComponent banner = banners[i];

            // Banners past the mission count were already hidden by OpenBanner.
            if (i >= result.normMissions.Count)
            {
                break;
            }

            // Both CLEARED and REWORD_RECEIVED snap to the final cleared state, including banners
            // already animated above. Banners with any other status are left untouched.
            switch (result.normMissions[i].Status)
            {
                case LANRIVEX.Api.ActiveMasterMission.eSTATUS.CLEARED:
                case LANRIVEX.Api.ActiveMasterMission.eSTATUS.REWORD_RECEIVED:

                    // 即座に見せる
                    banner.SetCleard();
                    crownSkip[i].Play();
                    break;
            }
        }

        // スキップする暇も与えない小休止
        yield return new WaitForSeconds(0.5f);

        IsDone = true;
    }

    /// <summary>
    /// Banner i opens with mission i while i is within range. With two missions, banners 0 and 1
    /// open and banner 2 is hidden.
    /// </summary>
    void OpenBanner(LANRIVEX.Task.ArenaResultData result)
    {
        for (int i=0; i<banners.Count; ++i)
        {
            MissionNormBannerComponent banner = banners[i];

            if (i < result.normMissions.Count)
            {
                banner.Open(result.normMissions[i]);
            }
            else
            {
                banner.Hide();
            }

        }
    }
}
