/*
 * Sets up a turn and decides when it may begin. Awake fixes the auto flag, which is always off in
 * tutorials, adds a random skill to the local player, and computes the turns left. On the first
 * turn it refreshes the command UI at once. On later turns it starts AfterSecondTurnDirection,
 * which plays the deal rendition and sets EndDirection when it ends. IsFinished needs both the
 * timer to run out and EndDirection to be set.
 */
using UnityEngine;
using System.Collections;
using LANRIVEX.Task;
using LANRIVEX;
using LANRIVEX.Controller;
using System;
using LANRIVEX.Tables;
namespace LANRIVEX.Phase
{
  public class TurnStart : PhaseBase
  {
    private float waitTime;
    private bool isAuto;
    private byte leftturn;
    private bool EndDirection;
    public void Awake()
    {
      if(G.g_stageTask.m_stage.stage_type != eSTAGETYPE.TUTORIAL)
        isAuto = G.g_stageTask.m_isAuto;
      else
        isAuto = false;

      G.g_stageTask.m_players[G.g_stageTask.m_myLane].addRandSkill();

      G.audioManager.PlaySE( 2000, eSOUNDPRIORITY.BATTLE_SE );  // ターン開始SE

      // Turns left include the current turn: a limit of 10 on turn 8 gives 10 - 7 = 3. Math.Max
      // keeps the value at 0 once the limit is passed, before the byte cast.
      leftturn = (byte)Math.Max(0, G.g_stageTask.LimitTurn - (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn - 1));

      if (G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn == false)       // ２ターン目以降
      {
        //2回目以降は演出後にコマンドを表示
        G.dataloadManager.StartCoroutine(this.AfterSecondTurnDirection());
        if (isAuto == false)
        {
          // In manual play the timer also holds the phase for 2 seconds. In auto play only the
          // coroutine gates it.
          waitTime = 2.0f;
          EndDirection = false;
        }
        else
        {
          waitTime = 0.0f;
          EndDirection = false;
        }
      }
      else                                                              // 初ターン
      {
        //コマンドボタンの更新をする
        G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);

        //コマンドボタンを無効化する
        G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);

        //既に表示状態では無いならば、下に隠す動作を再生する
        if (G.g_stageTask.CommandInput.NowTweenState != CommandInputController.eSKILLCOMMAND_TWEEN.DOWN)
        {
          G.g_stageTask.CommandInput.PlaySkillCommandsTween(CommandInputController.eSKILLCOMMAND_TWEEN.DOWN);
        }

        //キャラクターのコマンドを初期化する
        foreach (var player in G.g_stageTask.m_players.Values)
        {
          player.clearCommands();
        }
        //現在ターンを更新する
        G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);

        // シャッフルリキャスト時間表示更新
        G.g_stageTask.BattleFooter.SetShuffleReloadTurn(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn);

        // The first turn has no rendition, so both finish conditions are met at once.
        waitTime = 0.0f;
        EndDirection = true;
      }
    }
    public void LateUpdate()
    {
      waitTime -= Time.deltaTime;
    }
    public bool IsFinished()
    {
      if (waitTime <= 0.0f && EndDirection)
      {
        // This reads the live m_isAuto rather than the isAuto value that Awake cached.
        if ( G.g_stageTask.m_isAuto == false && G.g_stageTask.m_stage.stage_type != eSTAGETYPE.TUTORIAL)
        {
          G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.OPEN);
        }
        // With the example above, 3 turns left is enough to play the limit-turn close tween.
        if (leftturn <= 3)
        {
          G.g_stageTask.BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.LIMITTURN_CLOSE);
        }
        G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
        return true;
      }
      return false;
    }

    //２ターン目以降の演出
    private System.Collections.IEnumerator AfterSecondTurnDirection()
    {
      // 制限ターン数
      if (!isAuto)
      {
        // The turns-left effect is shown only when auto mode is off.
        G.g_stageTask.PlayLimitTurnEffect(leftturn);
      }

      //コマンドボタンを無効化する
      G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);

      //コマンドボタンの更新をする
      G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);

      // Waits on the auto or the manual rendition. The button state is refreshed both before and
      // after this wait.
      if (isAuto)
      {
        // オートターン演出を行う
        yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.AfterSecondTurnDealRenditionForAuto());
      }
      else
      {
        // 演出を行う
        yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.AfterSecondTurnDealRendition());
      }

      //コマンドボタンの更新をする
      G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);

      //スキル詳細を有効化する
      G.g_stageTask.CommandInput.SetSkillDetailAllEnable(true);

      foreach (PlayerController player in G.g_stageTask.m_players.Values)
      {
        player.clearCommands();                       // 選択されているコマンドをクリア
      }

      // 現在ターンを更新する
      G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);

      // シャッフルリキャスト時間表示更新
      G.g_stageTask.BattleFooter.SetShuffleReloadTurn(G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn);

      // Lets IsFinished pass once the timer has also run out.
      EndDirection = true;

      yield break;
    }
  }
}
