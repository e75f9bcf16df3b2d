/*
 * Runs the commands stored under m_key in the stage's damage info, after a 1.5 second delay, and
 * then waits for the characters to finish acting. Each command goes to the unit named by its
 * caster id, and m_isExec makes sure the commands fire only once.
 */
using UnityEngine;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX;
using LANRIVEX.Units;
using UniLinq;
namespace LANRIVEX.Phase
{
  public class Taunt : PhaseBase
  {
    private float m_waitTime;
    private bool m_isExec;
    /// <summary>
    /// Every method skips its work when the damage info has no commands under this key, and
    /// IsFinished then reports the phase finished.
    /// </summary>
    private byte m_key = 3;
    public void Awake()
    {
      TriLogger.Log("Taunt:Awake:" + G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key));
      if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
      {
        return;
      }
      m_isExec = false;
      m_waitTime = 1.5f;
    }
    public void LateUpdate()
    {
      if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
      {
        return;
      }
      // The timer keeps running down after the commands fire; only m_isExec stops them from firing
      // again.
      m_waitTime -= Time.deltaTime;
      if (m_waitTime <= 0 && !m_isExec)
      {
        foreach (LANRIVEX.Task.Command com in G.g_stageTask.m_DamageInfo.m_commands[m_key])
        {
          G.g_stageTask.m_units[com.m_casterid].UseCommand(com);
        }
        m_isExec = true;
      }
    }
    public bool IsFinished()
    {
      if (!G.g_stageTask.m_DamageInfo.m_commands.ContainsKey(m_key))
        return true;
      // The phase cannot finish before the delay ends and the commands fire. After that, any
      // living character still in action keeps it open.
      if (m_waitTime > 0 && !m_isExec)
        return false;
      foreach (PlayerController player in G.g_stageTask.m_players.Values)
      {
        foreach (PlayerModel pm in player.characters.Values)
        {
          if (pm.IsDead())
            continue;
          if (pm.IsAction())
            return false;
        }
      }
      return true;
    }
  }
}
