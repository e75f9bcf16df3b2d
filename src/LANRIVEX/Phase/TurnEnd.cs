/*
 * Switches to the attack camera and stores the offline controller's turn-end result as the stage's
 * damage info. It also readies the local player's weapons. On finishing, it shows the HP/buff
 * gauges for the player's own characters and hides all target lines.
 */
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using UniLinq;
namespace LANRIVEX.Phase
{
  public class TurnEnd : PhaseBase
  {
    private float waitTime;
    public void Awake()
    {
      G.g_stageTask.CameraChange(eCAMERAINDEX.ATTACK);
      G.g_stageTask.m_DamageInfo = G.g_stageTask.m_offlineBattleController.ExecTurnEnd();
      G.g_stageTask.m_players[G.g_stageTask.m_myLane].WeaponReady();
      // A zero timer lets IsFinished succeed on its first check.
      waitTime = 0.0f;
    }
    public void LateUpdate()
    {
      waitTime -= Time.deltaTime;
    }
    public bool IsFinished()
    {
      if (waitTime <= 0.0f)
      {
        var chars = G.g_stageTask.GetMyPlayerController().characters.Keys.ToList();
        G.g_stageTask.PlayerHpBuffGauge.SetActive(chars, true);
        G.g_stageTask.TargetLine.SetAllActive(false);             // すべてのターゲットラインを非表示へ
        return true;
      }
      return false;
    }
  }
}
