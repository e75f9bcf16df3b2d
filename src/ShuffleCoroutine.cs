/*
 * Runs the skill-shuffle animation as a coroutine on this MonoBehaviour. First every button is set
 * to TOSS, 0.1 s apart, and the coroutine waits until all of them stop tweening; then the buttons
 * are refreshed from the player. Next each button plays a sound effect and is set to BIRTH, again
 * 0.1 s apart, and after a second wait the button states are updated. Depending on NowTweenState,
 * either the command buttons or the skill details are enabled, and finally end is called if it is
 * set.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 概要：スキルシャッフルの再生等に使用
/// 作成日：2016/03
/// </summary>
public class ShuffleCoroutine : MonoBehaviour
{
    //end関数
    public System.Action end;

    public void PlayTween(LANRIVEX.Controller.CommandInputController commands
    ,LANRIVEX.Controller.PlayerController player
    , System.Action end = null)
    {
        // end is kept in a field, so a second PlayTween before the first finishes replaces the
        // callback that both coroutines will call.
        this.end = end;
        StartCoroutine(PlaySkillShuffleTween(commands, player));
    }

    /// <summary>
    /// Yields one frame at a time while the button the loop reaches is still tweening, so it polls
    /// until every button has stopped.
    /// </summary>
    IEnumerator CheckTweenEnd(LANRIVEX.Controller.CommandInputController commands)
    {
        foreach (var id in commands.m_Buttons.Keys)
        {
            foreach (var button in commands.m_Buttons[id].Values)
            {
                // Buttons are checked in order, and a button that starts tweening again after it
                // has been passed is not rechecked.
                while (button.IsTween)
                {
                    yield return null;
                }
            }
        }
    }

    IEnumerator PlaySkillShuffleTween(LANRIVEX.Controller.CommandInputController commands, LANRIVEX.Controller.PlayerController player)
    {
        foreach (var id in commands.m_Buttons.Keys)
        {
            foreach (var button in commands.m_Buttons[id].Values)
            {
                button.SetState(LANRIVEX.Controller.CommandButton.eBUTTONSTATE.TOSS);
                // WaitForSeconds uses scaled game time to space the buttons' toss animations 0.1 s
                // apart.
                yield return new WaitForSeconds(0.1f);
            }
        }
        // Yielding the started coroutine pauses here until every button has finished its toss
        // tween.
        yield return StartCoroutine(CheckTweenEnd(commands));
        // The buttons are refreshed from the player between the two phases, while they are tossed
        // out, so the BIRTH phase shows the new contents.
        commands.UpdateButton(player);
        foreach (var id in commands.m_Buttons.Keys)
        {
            foreach (var button in commands.m_Buttons[id].Values)
            {
                // The sound effect plays once per button as that button reappears.
                G.audioManager.PlaySE(2005, eSOUNDPRIORITY.SYSTEM_SE);

                button.SetState(LANRIVEX.Controller.CommandButton.eBUTTONSTATE.BIRTH);
                yield return new WaitForSeconds(0.1f);
            }
        }
        yield return StartCoroutine(CheckTweenEnd(commands));
        commands.UpdateButtonState(player);
        // In the UP state the details are disabled, the command buttons are enabled and the
        // suggestion is updated; otherwise only the details are enabled.
        if(commands.NowTweenState == LANRIVEX.Controller.CommandInputController.eSKILLCOMMAND_TWEEN.UP)
        {
            commands.SetSkillDetailAllEnable(false);
            commands.SetCommandButtonAllEnable(true);
            commands.UpdateSuggest();
        } else
        {
            commands.SetSkillDetailAllEnable(true);
        }
        if (end != null)
        {
            end();
        }
    }
}
