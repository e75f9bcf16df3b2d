/*
 * On start, advances the stage's turn info and readies the next turn, then reports the phase
 * finished immediately.
 */
using LANRIVEX.Task;
using LANRIVEX;
namespace LANRIVEX.Phase
{
  public class UpdateNextTurnInfo : PhaseBase
  {
    public void Awake()
    {
      G.g_stageTask.UpdateNextTurnInfo();
      G.g_stageTask.UpdateNextTurnReady();
    }
    public void LateUpdate()
    {
    }
    // ｜終了条件のチェック
    public bool IsFinished()
    {
      return true;
    }
  }
}
