/*
 * Shows the arena-result step for gaining angel stones. SetupByGameObjectData puts localized text
 * on two labels and collects the open and close tween players from named children. Open plays the
 * open tween, and its completion callback starts a coroutine. The coroutine plays a sound effect,
 * calls OnTapValid, waits up to two seconds (less if IsSkip turns true) and then sets IsDone. The
 * base class reads CloseAnimation for the close tween.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Controller;
using UnityEngine;

public class ArenaBattleResultAngelStoneGetComponent : ArenaBattleResultProgressComponent
{
  private enum eANIMATION
  {
    OPEN, 
    CLOSE
  }

  private const float waitTime = 2f;

  /// <summary>
  /// Filled only from children named "tween0" and "tween1". Add throws if either name appears
  /// twice, and Open or CloseAnimation throw if their key was never added.
  /// </summary>
  private Dictionary<ArenaBattleResultAngelStoneGetComponent.eANIMATION, Art_UIPlayTweens> anim = new Dictionary<ArenaBattleResultAngelStoneGetComponent.eANIMATION, Art_UIPlayTweens>();

  protected override void SetupByGameObjectData(GameObjectData obj)
  {
    base.SetupByGameObjectData(obj);
    switch (obj.name)
    {
      case "label0":
      {
        UILabel component = obj.obj.GetComponent<UILabel>();
        component.text = LANRIVEX.Tables.String.ConvertString(328731u);
        break;
      }
      case "label1":
      {
        UILabel component2 = obj.obj.GetComponent<UILabel>();
        component2.text = LANRIVEX.Tables.String.ConvertString(394167u);
        break;
      }
      case "tween0":
        this.anim.Add(ArenaBattleResultAngelStoneGetComponent.eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
      case "tween1":
        this.anim.Add(ArenaBattleResultAngelStoneGetComponent.eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
        break;
    }
  }

  public override void Open(UIArenaBattleResultData resultData)
  {
    this.anim[ArenaBattleResultAngelStoneGetComponent.eANIMATION.OPEN].Play(delegate
    {
      this.StartCoroutine(this.Progress());
    });
  }

  protected override Art_UIPlayTweens CloseAnimation
  {
    get
    {
      return this.anim[ArenaBattleResultAngelStoneGetComponent.eANIMATION.CLOSE];
    }
  }

  private IEnumerator Progress()
  {
    G.audioManager.PlaySE(3001, eSOUNDPRIORITY.SYSTEM_SE);
    this.OnTapValid();
    float time = 2f;
    // The countdown subtracts frame time, so at 60 frames per second the loop runs about 120
    // frames. Once IsSkip is true, the next check exits.
    while (0f < time && !this.IsSkip)
    {
      time -= UnityEngine.Time.deltaTime;
      yield return null;
    }
    this.IsDone = true;
    yield break;
  }
}
