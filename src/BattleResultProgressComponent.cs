/*
 * Shared base for battle result steps: taps are ignored until a subclass calls OnTapValid, after
 * which a tap only sets IsSkip for the subclass to poll. Close plays the subclass's close tween
 * and then removes the UI through UIManager.
 */
using System;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Api;
using LANRIVEX.Controller;

public abstract class BattleResultProgressComponent : GameObjectListComponentBase, LANRIVEX.Controller.IResultProgressComponent
{
  /// <summary>
  /// Progress が始まるまでタップを無効にする。
  /// </summary>
  private bool IsTapInvalid { get; set; }

  override protected void Awake()
  {
    // Set before base.Awake so taps are ignored from the moment the object wakes.
    IsTapInvalid = true;
    base.Awake();
  }

  protected void OnTapValid() { IsTapInvalid = false; }

  public void OnTap()
  {
    if(!IsTapInvalid) IsSkip = true;
  }

  protected bool IsSkip { get; set; }

  public bool IsDone { get; protected set; }
  public abstract void Open(UIBattleResultData resultData);
  public void Close()
  {
    // Relies on SetCloser having been called first; otherwise uiManager is still null when the
    // tween finishes.
    CloseAnimation.Play(OnUIRemove);
  }
  protected abstract Art_UIPlayTweens CloseAnimation { get; }

  private void OnUIRemove()
  {
    uiManager.remove(uiid);
  }

  public void SetCloser(ushort uiid, UIManager uiManager)
  {
    this.uiid = uiid;
    this.uiManager = uiManager;
  }

  private ushort uiid;
  private UIManager uiManager;
}
