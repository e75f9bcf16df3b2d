/*
 * Runs a battle cut-in that shows cloned player models at three lane stand positions. Setup
 * collects a logo object and the wipe-in and wipe-out tweens by child name. Once the list is
 * ready, lanes LEFT, CENTER and RIGHT are mapped to node0, node1 and node2. Entry clones a
 * player's model, places it under its lane's stand position on that position's layer, and starts a
 * coroutine that plays the fighting motion and readies the weapon after a lane-based delay. When
 * the wipe-out completes, every clone is destroyed and the lane map is emptied, so the same lanes
 * can be entered again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>
/// コンポーネント利用者のみが使用すること
/// （コンポーネント別ファイルの場合、クラスのスコープが小さくなるためこうしています。）
/// </summary>
public class BattleCutinComponent : GameObjectListComponentBase
{
    private enum eANIMATION : int
    {
        WIPEIN = 0,
        WIPEOUT,
    }

    /// <summary>
    /// Places a model under one lane's stand-position object and copies that object's layer onto
    /// the model hierarchy.
    /// </summary>
    private class CharacterDisplaySet
    {
        public GameObject StandPos { get; private set; }

        public CharacterDisplaySet(GameObject standpos)
        {
            this.StandPos = standpos;
        }

        public void Entry(GameObject model)
        {
            // The layer is copied onto the descendants first, because reparenting alone leaves
            // each child on the layer it already had.
            SetModelLayer(StandPos.layer, model);
            model.transform.SetParentAndReset(StandPos.transform);
        }

        private void SetModelLayer(int layer, GameObject model)
        {
            // 親のレイヤーと自分のレイヤーを合わせる
            model.layer = layer;
            // GetComponentsInChildren includes the root's own Transform and, with includeInactive
            // left false, skips inactive children, so those keep their old layer.
            var transforms = model.GetComponentsInChildren<Transform>();
            foreach (var t in transforms)
            {
                t.gameObject.layer = layer;
            }
        }
    }

    private const int MAX_CHARACTER = 3;

    private GameObject privaVanLogo;
    /// <summary>
    /// These three entries decide which lanes get a CharacterDisplaySet, so after initialization
    /// characters holds exactly LEFT, CENTER and RIGHT.
    /// </summary>
    private static readonly Dictionary<eUILANE, string> characterObjectNames = new Dictionary<eUILANE, string>()
    {
        { eUILANE.LEFT, "node0" },
        { eUILANE.CENTER, "node1" },
        { eUILANE.RIGHT, "node2" },
    };
    private Dictionary<eUILANE, CharacterDisplaySet> characters = new Dictionary<eUILANE, CharacterDisplaySet>();
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    /// <summary>
    /// Holds the clones on screen, one per lane. Entry uses Add, so a second Entry for a lane
    /// before the wipe-out completion clears this map throws.
    /// </summary>
    private Dictionary<eUILANE, GameObject> viewCharacters = new Dictionary<eUILANE, GameObject>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "node3":
                privaVanLogo = obj.obj;
                break;
            case "tween0":
                anim.Add(eANIMATION.WIPEIN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.WIPEOUT, obj.obj.GetComponent<Art_UIPlayTweens>());
                // Cleanup is tied to the end of the wipe-out tween, so the clones stay in place
                // until that tween completes.
                anim[eANIMATION.WIPEOUT].OnAnimationComplete = DestroyModels;
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        // Runs after setup, when CurrentGameObjectList is available, so the node names can be
        // resolved through it.
        Art_GameObjectList grpChara = CurrentGameObjectList;
        foreach (var item in characterObjectNames)
        {
            CharacterDisplaySet chara = new CharacterDisplaySet(grpChara.FindByName(item.Value));
            characters.Add(item.Key, chara);
        }
    }

    public void Entry(PlayerController control, PlayerModel model)
    {
        eUILANE uiLane = control.userinfo.uilane;
        // A clone is moved into the cut-in, so the original battle model is not reparented.
        GameObject cloneModel = UnityEngine.Object.Instantiate(model.UnitObject) as GameObject;
        viewCharacters.Add(uiLane, cloneModel);

        // The clone is already recorded in viewCharacters here, so indexing a lane outside the
        // three mapped ones throws after that Add.
        characters[uiLane].Entry(cloneModel);
        StartCoroutine(PlayCutinModelDirection(uiLane, cloneModel, model));
    }

    private IEnumerator PlayCutinModelDirection(eUILANE uiLane, GameObject cloneModel, PlayerModel original)
    {
        PlayerModel.CloneAnimationPlay(original, cloneModel.GetComponent<Animation>(), eUNITMOTION.FIGHTING);
        // The motion starts at once, but weapon readiness is staggered by lane: CENTER at 0 s,
        // RIGHT after 0.2 s and LEFT after 0.4 s.
        yield return new WaitForSeconds(CutinAnimationDelayTime(uiLane));
        PlayerModel.CloneWeaponReady(original, cloneModel);
    }

    private float CutinAnimationDelayTime(eUILANE uiLane)
    {
        switch (uiLane)
        {
            case eUILANE.RIGHT: return 0.2f;
            case eUILANE.LEFT: return 0.4f;
        }
        // Any lane other than RIGHT or LEFT, including CENTER, gets no delay.
        return 0f;
    }

    public void WipeIn(bool isPrivaVan)
    {
        // Visibility is set on every wipe-in, so a logo shown for one cut-in does not carry over
        // to the next.
        privaVanLogo.SetActive(isPrivaVan);
        anim[eANIMATION.WIPEIN].Play();
    }

    public void WipeOut()
    {
        anim[eANIMATION.WIPEOUT].Play();
    }

    /// <summary>
    /// Unity defers Destroy until the end of the frame. The map is cleared so later Entry calls can
    /// Add the same lanes again.
    /// </summary>
    private void DestroyModels()
    {
        foreach (KeyValuePair<eUILANE, GameObject> model in viewCharacters)
        {
            UnityEngine.Object.Destroy(model.Value);
        }
        viewCharacters.Clear();
    }
}
