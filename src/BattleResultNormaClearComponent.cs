/*
 * Shows up to three mission banners after a battle and plays a crown animation for each mission
 * cleared in this battle, then shows every cleared or reward-received mission in its final state.
 * Banners, crown tweens and crown skip tweens are built in the same order from fixed name arrays,
 * so index i in each list belongs to the same slot and to mission i. Open fills the banners, plays
 * the open tween, and starts Progress only after that tween ends; Progress sets IsDone when it
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Controller;

public class BattleResultNormaClearComponent : BattleResultProgressComponent
{
  #region override

  protected override void SetupByGameObjectData(GameObjectData obj)
  {
    base.SetupByGameObjectData(obj);
    switch (obj.name)
    {
      case "text0":
        var label = obj.obj.GetComponent<UILabel>();
        label.text = String.ConvertString(328733);
        break;
      case "tween0"://アニメ（デバッグ）
        anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
      case "tween1"://アニメ（デバッグ）
        anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
    }
  }

  /// <summary>
  /// The three arrays are read in parallel; changing the length of one without the others breaks
  /// the index match that Progress relies on.
  /// </summary>
  static readonly string[] bannerNames = new string[]{ "node0", "node1", "node2" };
  static readonly string[] crownAnimNames = new string[]{ "tween2", "tween3", "tween4" };
  static readonly string[] crownSkipAnimNames = new string[]{ "tween5", "tween6", "tween7" };

  protected override void InitializeAfterSetupGameObjectList()
  {
    var list = CurrentGameObjectList;

    foreach(var s in bannerNames)
    {
        AttachBanner(list.FindByName(s));
    }
    foreach(var s in crownAnimNames)
    {
        crownAnim.Add(list.FindByName(s).GetComponent<Art_UIPlayTweens>());
    }
    foreach(var s in crownSkipAnimNames)
    {
        crownSkip.Add(list.FindByName(s).GetComponent<Art_UIPlayTweens>());
    }
  }

  private void AttachBanner(GameObject target)
  {
    // The slot is cleared before the prefab is loaded and instantiated, so it ends up holding only
    // the banner added to banners.
    target.DestroyAllChildren();

    var bannerPrefab = Resources.Load("UI/Battle/Component/pre_Grp_normaBanner") as GameObject;
    var missionBanner = Object.Instantiate(bannerPrefab) as GameObject;
    missionBanner.transform.SetParentAndReset(target.transform);
    banners.Add(missionBanner.AddComponent<MissionNormBannerComponent>());
  }

  public override void Open(UIBattleResultData uiResult)
  {
    OpenBanner(uiResult.Result);
    anim[eANIMATION.OPEN].Play(() => StartCoroutine(Progress(uiResult.Result)));
  }

  private enum eANIMATION
  {
    OPEN,
    CLOSE
  }

  #endregion

  #region Banner

  List<MissionNormBannerComponent> banners = new List<MissionNormBannerComponent>();

  /// <summary>
  /// バナーを開く。
  /// ここでクリア状態などの演出しないよ。
  /// </summary>
  private void OpenBanner(ResultData result)
  {
    // Banners beyond the mission count are hidden: with two missions, banners 0 and 1 open and
    // banner 2 is hidden.
    for(var i = 0; i < banners.Count; i++)
    {
      var banner = banners[i];
      if(result.m_normMissions.Count > i)
      {
        banner.Open(result.m_normMissions[i]);
      }
      else
      {
        banner.Hide();
      }
    }
  }

  #endregion // Banner

  #region Progress

  /// <summary>
  /// 今回クリアしたミッションをアニメで表示。
  /// それが終わったら、達成済みミッションを表示。
  /// </summary>
  IEnumerator Progress(ResultData result)
  {
    // Taps count as skips only from here on, so a tap during the open tween is ignored.
    OnTapValid();

    // Example: with statuses CLEARED, REWORD_RECEIVED, CLEARED, banners 0 and 2 animate with a 0.5
    // s wait each; a skip seen after banner 0 breaks out before banner 2 animates.
    for(int i = 0; i < banners.Count && i < result.m_normMissions.Count; i++)
    {
      var banner = banners[i];

      if(result.m_normMissions[i].Status == ActiveMasterMission.eSTATUS.CLEARED)
      {
        banner.PlayClearAnimation();
        crownAnim[i].Play();
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
        yield return new WaitForSeconds(0.5f);
      }

      // Checked after each banner, including banners that were not animated.
      if(IsSkip)
      {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
        break;
      }
    }

    // Runs whether or not the first loop was skipped, so every cleared or reward-received banner
    // ends in the cleared state; banners that were already animated also get their skip crown
    // tween.
    for(int i = 0; i < banners.Count; i++)
    {
      var banner = banners[i];
      if(i >= result.m_normMissions.Count)
      {
        continue;
      }

      var status = result.m_normMissions[i].Status;
      if(status == ActiveMasterMission.eSTATUS.CLEARED || status == ActiveMasterMission.eSTATUS.REWORD_RECEIVED)
      {
        banner.SetCleard();
        crownSkip[i].Play();
      }
    }

    yield return new WaitForSeconds(0.5f);
    IsDone = true;
  }

  protected override Art_UIPlayTweens CloseAnimation
  {
    get
    {
      return anim[eANIMATION.CLOSE];
    }
  }

  #endregion // Progress

  #region Property

  Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
  List<Art_UIPlayTweens> crownAnim = new List<Art_UIPlayTweens>();
  List<Art_UIPlayTweens> crownSkip = new List<Art_UIPlayTweens>();

  #endregion
}
