/*
 * Manages the whisper target selection panel. Setup binds labels, grid, scroll view, close and
 * refresh buttons and the open and close tweens by child name. Open and Close play those tweens
 * and toggle a collision object, and SetTargetPlayers fills a pool of row components. Row clicks
 * pass through PushTarget to OnPushTarget. Rows are created only when the list grows and are
 * hidden, never destroyed, when it shrinks.
 */
using UnityEngine;
using LANRIVEX.Task;
using System.Collections.Generic;
using System.Linq;

public class WhisperChatTargetListComponent : GameObjectListComponentBase
{
    private UIGrid listGrid;
    private UIScrollView scrollView;
    private GameObject uiCollision;

    public System.Action OnPushClose;
    public System.Action OnPushRefresh;
    public System.Action<string, string> OnPushTarget;

    /// <summary>
    /// Filled from "tween0" and "tween1"; Open and Close look these up, so both must be present.
    /// </summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    private List<WhisperChatTargetComponent> components = new List<WhisperChatTargetComponent>();

    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private void PushClose()
    {
        if (OnPushClose != null)
        {
            OnPushClose();
        }
    }

    private void PushRefresh()
    {
        if (OnPushRefresh != null)
        {
            OnPushRefresh();
        }
    }

    private void PushTarget(string friendCode, string playerName)
    {
        if (OnPushTarget != null)
        {
            OnPushTarget(friendCode, playerName);
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch(obj.name)
        {
            case "text0":
                var label = obj.obj.GetComponent<UILabel>();
                label.text = G.stringsParamHolder.Param<string>((uint)Initializer.StringsParam.ui_EVENT_COMM_001, 1);
                break;

            case "text1":
                var title = obj.obj.GetComponent<UILabel>();
                title.text = G.stringsParamHolder.Param<string>((uint)Initializer.StringsParam.ui_EVENT_COMM_002, 1);
                break;

            case "grid0":
                listGrid = obj.obj.GetComponent<UIGrid>();
                // Clears any children the grid already had, so only rows created by
                // SetTargetPlayers live under it.
                listGrid.gameObject.DestroyAllChildren();
                break;
            case "scrollview0":
                scrollView = obj.obj.GetComponent<UIScrollView>();
                break;
            case "collision":
                uiCollision = obj.obj;
                break;
            case "button0":
                var close = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(close.onClick, PushClose);
                break;
            case "button1":
                var refresh = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(refresh.onClick, PushRefresh);
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "scrollview1":
                break;
        }
    }

    public void Open(System.Action onTweenEnd)
    {
        // Every row is hidden before the open tween plays, and SetTargetPlayers shows rows again.
        Reset();
        // The collision object is active while the panel is open and inactive after Close.
        uiCollision.SetActive(true);
        anim[eANIMATION.OPEN].Play(onTweenEnd);
    }

    public void Close()
    {
        uiCollision.SetActive(false);
        anim[eANIMATION.CLOSE].Play();
    }

    public void SetTargetPlayers(List<WhisperPlayerData> players)
    {
        var prefab = Resources.Load("UI/Common/Component/pre_Grp_playerSelectOneLine") as GameObject;
        // Runs up to the larger of the player count and the pool size. With five pooled rows and
        // three players, rows 0-2 are filled and rows 3-4 hidden; with seven players, two new rows
        // are created.
        for (int n = 0; n < players.Count || n < components.Count; ++n)
        {
            if (components.Count <= n)
            {
                var instance = GameObject.Instantiate(prefab) as GameObject;
                instance.transform.SetParentAndReset(listGrid.transform);
                var component = instance.AddComponent<WhisperChatTargetComponent>();
                // Clicks on new rows are reported through PushTarget.
                component.OnPushSelect = this.PushTarget;
                components.Add(component);
            }

            if (n < players.Count)
            {
                components[n].Setup(players[n]);
            }
            else
            {
                components[n].Setup(null);
            }
        }
        // The scroll bar is reset to 0, and the grid is repositioned after rows are shown or
        // hidden.
        scrollView.verticalScrollBar.value = 0;
        listGrid.Reposition();
    }
    private void Reset()
    {
        foreach (var component in components)
        {
            component.Setup(null);
        }
    }
}
