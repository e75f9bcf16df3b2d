/*
 * Drives the arena matching-wait screen. SetupByGameObjectData receives each named child from the
 * base class's object list and wires it into a back button, four nested display groups, a
 * collision blocker and a table of tweens keyed by animation type. The public methods mostly
 * forward arena data, the local player's details, member counts and deadlines into those groups,
 * and ChangeMode swaps between the waiting panel and the match panel. UpdateFinishTime stores the
 * deadline that the StatCountDown coroutine re-renders every half second, so the deadline can
 * change while the countdown runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaMatchingWaitingComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Keys for Tweens. Each value is bound to the child named tween0 to tween3 in declaration
    /// order, and PlayTween silently ignores a value whose tween was never found.
    /// </summary>
    public enum eAnimationType : byte
    {
        OPEN,
        CLOSE,
        OPEN_MEMBER,
        CLOSE_MEMBER,
    }

    /// <summary>
    /// Selects which of the two panels ChangeMode shows: WAITING shows the list2 node and START
    /// shows the list3 node.
    /// </summary>
    public enum eMODE
    {
        WAITING,
        START,
    }

    /// <summary>
    /// Invoked by the back button's click handler; while it is null, clicks do nothing.
    /// </summary>
    public Action PushBack;

    UIButton backButton;
    BoxCollider backCollider;
    BoxCollider collision;
    GrpTitle title;
    GrpWeakness weakness;
    GrpWaiting waiting;
    GameObject waitingNode;
    GrpMatch match;
    GameObject matchNode;
    /// <summary>
    /// Deadline read by the UpdateCountDown coroutine on every tick. Only UpdateFinishTime writes
    /// it, so until then it holds the DateTime default, which is earlier than now, and the
    /// countdown shows 0.
    /// </summary>
    DateTime waitFinishTime;

    /// <summary>
    /// Filled only during setup; Dictionary.Add throws if two children map to the same animation
    /// type.
    /// </summary>
    Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        // Matches on child object names from the layout; any other name is handled by the base
        // class alone.
        switch (obj.name)
        {
            case "button0":
                backButton = obj.obj.GetComponent<UIButton>();
                backCollider = obj.obj.GetComponent<BoxCollider>();
                // Registers through NGUI's EventDelegate so OnPushBack runs on each press.
                EventDelegate.Add(backButton.onClick, OnPushBack);
                break;
            case "list0":
                title = new GrpTitle(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list1":
                weakness = new GrpWeakness(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list2":
                waiting = new GrpWaiting(obj.obj.GetComponent<Art_GameObjectList>());
                // The raw GameObject is kept alongside the wrapper because ChangeMode toggles the
                // whole panel, not single widgets.
                waitingNode = obj.obj;
                break;
            case "list3":
                match = new GrpMatch(obj.obj.GetComponent<Art_GameObjectList>());
                matchNode = obj.obj;
                break;
            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween2":
                Tweens.Add(eAnimationType.OPEN_MEMBER, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween3":
                Tweens.Add(eAnimationType.CLOSE_MEMBER, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "collision":
                collision = obj.obj.GetComponent<BoxCollider>();
                break;
        }
    }

    void OnPushBack()
    {
        if (PushBack != null)
        {
            PushBack();
        }
    }

    /// <summary>
    /// Disables both the script and the collider so the button neither reacts nor receives touches.
    /// It then forces the matching visual state immediately (second argument true) instead of
    /// letting it fade.
    /// </summary>
    public void SetActiveBackButton(bool flag)
    {
        backButton.enabled = flag;
        backCollider.enabled = flag;
        if (flag)
        {
            backButton.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            backButton.SetState(UIButtonColor.State.Disabled, true);
        }
    }

    /// <summary>
    /// Unlike SetActiveBackButton, this hides the whole GameObject rather than greying the button
    /// out.
    /// </summary>
    public void ShowBackButton(bool isShow)
    {
        backButton.enabled = isShow;
        backCollider.enabled = isShow;
        backButton.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Plays the tween registered for type and calls action from the tween's completion callback.
    /// If no tween was registered for type, it returns at once and action is never called, so a
    /// caller must not depend on the callback in that case.
    /// </summary>
    public void PlayTween(eAnimationType type, Action action = null)
    {
        if (!Tweens.ContainsKey(type))
        {
            return;
        }

        // The blocker is raised before OPEN starts, so input stays held through the whole opening
        // animation.
        if (type == eAnimationType.OPEN)
        {
            collision.gameObject.SetActive(true);
        }

        Tweens[type].Play(() =>
        {
            // For CLOSE the blocker is dropped only after the tween finishes, so input stays
            // blocked until the closing animation ends. The captured type decides this at
            // completion time.
            if (type == eAnimationType.CLOSE)
            {
                collision.gameObject.SetActive(false);
            }

            if (action != null)
            {
                action();
            }
        });
    }

    /// <summary>
    /// Fills the title group and the element and species group from one arena table row.
    /// SetArenaNorm takes nothing from the row.
    /// </summary>
    public void SetArenaTitle(LANRIVEX.Tables.ArenaData data)
    {
        title.SetArenaName(data.boss_name_str_id);
        weakness.SetElement(data.sub_attribute);
        weakness.SetBoost(data.species);
        title.SetMapImages(data.boss_model_id);
        title.SetArenaNorm();
    }

    /// <summary>
    /// Routes clicks on the title group's button0 to action; assigning replaces any earlier
    /// handler.
    /// </summary>
    public void SetNormaAction(Action action)
    {
        title.PushNorma = action;
    }

    public void SetPlayerDetail(uint hairid, uint faceid, uint totalpower, int rank)
    {
        waiting.SetPlayerDetail(hairid, faceid, totalpower, rank);
    }

    /// <summary>
    /// After a WAITING or START call exactly one of the two panels is active; any other value
    /// leaves both as they were.
    /// </summary>
    public void ChangeMode(eMODE mode)
    {
        switch (mode)
        {
            case eMODE.WAITING:
                waitingNode.SetActive(true);
                matchNode.SetActive(false);
                break;
            case eMODE.START:
                waitingNode.SetActive(false);
                matchNode.SetActive(true);
                break;
        }
    }

    public void SetActiveMembers(int num)
    {
        waiting.SetActiveMembers(num);
    }

    public void UpdateFinishTime(DateTime limit)
    {
        waitFinishTime = limit;
        waiting.UpdateFinishTime(limit);
    }

    /// <summary>
    /// Each call starts another coroutine. The loop has no exit, so it runs until Unity stops the
    /// component's coroutines, for example when its GameObject is deactivated.
    /// </summary>
    public void StatCountDown()
    {
        StartCoroutine(UpdateCountDown());
    }

    /// <summary>
    /// Re-renders the seconds remaining from waitFinishTime twice a second. A later
    /// UpdateFinishTime call is picked up on the next tick without restarting the loop.
    /// </summary>
    IEnumerator UpdateCountDown()
    {
        while (true)
        {
            waiting.UpdateFinishTime(waitFinishTime);
            yield return new UnityEngine.WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Fills the match slots in list order up to Constants.ARENA_QUEUE_MEMBER_LIMIT, then marks the
    /// remaining slots as NPC. For instance, with a limit of three and two members, slots 0 and 1
    /// show players and slot 2 shows an NPC; a fourth member would be dropped. GrpMatch also
    /// ignores any index past its own three slots.
    /// </summary>
    public void SetMatchingMembersInfo(List<LANRIVEX.Api.ArenaMember> members)
    {
        int idx = 0;
        foreach (var member in members)
        {
            if (idx >= Constants.ARENA_QUEUE_MEMBER_LIMIT)
            {
                break;
            }

            match.SetPlayerDetail(idx, member);
            ++idx;
        }

        // idx carries over from the loop, so only the unfilled slots switch to NPC; an empty list
        // turns every slot up to the limit into an NPC.
        for (; idx < Constants.ARENA_QUEUE_MEMBER_LIMIT; ++idx)
        {
            match.SetNpc(idx);
        }
    }

    /// <summary>
    /// Wraps the title panel, which holds an arena name label, two background images and a button
    /// whose click is forwarded to PushNorma.
    /// </summary>
    class GrpTitle
    {
        public Action PushNorma;
        UIButton normaButton;
        BoxCollider normaCollider;
        UISprite normaSprite;
        UILabel arenaName;
        UI2DSprite bg1;
        UI2DSprite bg2;

        public GrpTitle(Art_GameObjectList objlist)
        {
            // The sprite, button and collider all live on the same button0 object; each FindByName
            // repeats the lookup.
            normaSprite = objlist.FindByName("button0").GetComponent<UISprite>();
            normaButton = objlist.FindByName("button0").GetComponent<UIButton>();
            normaCollider = objlist.FindByName("button0").GetComponent<BoxCollider>();
            EventDelegate.Add(normaButton.onClick, OnPushNorma);
            arenaName = objlist.FindByName("text0").GetComponent<UILabel>();
            bg1 = objlist.FindByName("sprite0").GetComponent<UI2DSprite>();
            bg2 = objlist.FindByName("sprite1").GetComponent<UI2DSprite>();
        }

        void OnPushNorma()
        {
            if (PushNorma != null)
            {
                PushNorma();
            }
        }

        public void SetArenaName(string name)
        {
            arenaName.text = name;
        }

        /// <summary>
        /// Takes the first element parsed from the model id, narrows it to a byte, loads that
        /// area's image set and picks the sprites named img1 and img2. Array.Find yields null when
        /// a name is missing, which clears that background.
        /// </summary>
        public void SetMapImages(ushort modelid)
        {
            var mapID = NyIDParser.MapElementsFromID(modelid);
            var sprites = G.dataloadManager.LoadAsAreaImages((byte)mapID[0]);
            bg1.sprite2D = Array.Find(sprites, sprite => sprite.name.Equals("img1"));
            bg2.sprite2D = Array.Find(sprites, sprite => sprite.name.Equals("img2"));
        }

        public void SetArenaNorm()
        {
            normaSprite.spriteName = LANRIVEX.Controller.ArenaUIUtil.GetNormIconName();
        }
    }

    /// <summary>
    /// Shows the arena's element and species, each as an icon and label pair.
    /// </summary>
    class GrpWeakness
    {
        UISprite elementIcon;
        UILabel elementLabel;
        UISprite boostIcon;
        UILabel boostLabel;

        public GrpWeakness(Art_GameObjectList objlist)
        {
            elementIcon = objlist.FindByName("icon0").GetComponent<UISprite>();
            elementLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            boostIcon = objlist.FindByName("icon1").GetComponent<UISprite>();
            boostLabel = objlist.FindByName("text1").GetComponent<UILabel>();
        }

        public void SetElement(LANRIVEX.Tables.eSUBATTRIBUTE element)
        {
            // Sprite names use the enum's integer value without padding, so a value of 2 gives
            // ico_small_element_2.
            elementIcon.spriteName = "ico_small_element_" + (int)element;
            elementLabel.text = LANRIVEX.Tables.String.GetElementString(element);
        }

        public void SetBoost(LANRIVEX.Tables.eSPECIES species)
        {
            boostIcon.spriteName = "ico_small_tribe_" + (int)species;
            boostLabel.text = LANRIVEX.Tables.String.GetSpeciesString(species);
        }
    }

    /// <summary>
    /// Groups the member counter and countdown with the local player's card inside list2; its
    /// methods only forward to those two groups.
    /// </summary>
    class GrpWaiting
    {
        GrpMembers members;
        GrpPlayerDetail playerDetail;

        public GrpWaiting(Art_GameObjectList objlist)
        {
            members = new GrpMembers(objlist.FindByName("list0").GetComponent<Art_GameObjectList>());
            playerDetail = new GrpPlayerDetail(objlist.FindByName("list1").GetComponent<Art_GameObjectList>());
        }

        public void SetActiveMembers(int num)
        {
            members.SetActiveMembers(num);
        }

        public void UpdateFinishTime(DateTime limit)
        {
            members.UpdateFinishTime(limit);
        }

        public void SetPlayerDetail(uint hairid, uint faceid, uint power, int rank)
        {
            playerDetail.SetCharacterFace(hairid, faceid);
            playerDetail.SetTotalPower(power);
            playerDetail.SetRank(rank);
        }
    }

    /// <summary>
    /// Holds six member icons, the current and maximum counts and the countdown label. The maximum
    /// is written once, in the constructor, from Constants.ARENA_MATCHING_GROUP_MEMBER_LIMIT.
    /// </summary>
    class GrpMembers
    {
        List<UISprite> memberIcons = new List<UISprite>();
        UILabel memberNowLabel;
        UILabel memberMaxLabel;
        UILabel countDownLabel;

        public GrpMembers(Art_GameObjectList objlist)
        {
            memberIcons.Add(objlist.FindByName("icon0").GetComponent<UISprite>());
            memberIcons.Add(objlist.FindByName("icon1").GetComponent<UISprite>());
            memberIcons.Add(objlist.FindByName("icon2").GetComponent<UISprite>());
            memberIcons.Add(objlist.FindByName("icon3").GetComponent<UISprite>());
            memberIcons.Add(objlist.FindByName("icon4").GetComponent<UISprite>());
            memberIcons.Add(objlist.FindByName("icon5").GetComponent<UISprite>());
            memberNowLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            memberMaxLabel = objlist.FindByName("text1").GetComponent<UILabel>();
            countDownLabel = objlist.FindByName("text2").GetComponent<UILabel>();

            memberMaxLabel.text = Constants.ARENA_MATCHING_GROUP_MEMBER_LIMIT.ToString();
        }

        /// <summary>
        /// Hides all six icons, then shows the first num of them. num must be between 0 and 6,
        /// because a larger value indexes past the list and throws. For example, with num 4, icons
        /// 0 to 3 show and the label reads 4.
        /// </summary>
        public void SetActiveMembers(int num)
        {
            foreach (var icon in memberIcons)
            {
                icon.gameObject.SetActive(false);
            }

            for (int i = 0; i < num; ++i)
            {
                memberIcons[i].gameObject.SetActive(true);
            }

            memberNowLabel.text = num.ToString();
        }

        /// <summary>
        /// Shows the whole seconds left, truncated toward zero, so a deadline 12.7 s ahead shows
        /// 12. A deadline at or before now shows 0, so the label never goes negative.
        /// </summary>
        public void UpdateFinishTime(DateTime limit)
        {
            if (limit > G.gameDateTime.Now)
            {
                var span = (limit - G.gameDateTime.Now);
                countDownLabel.text = ((int)span.TotalSeconds).ToString();
            }
            else
            {
                countDownLabel.text = "0";
            }
        }
    }

    /// <summary>
    /// The local player's card: hair and face sprites, a rank icon and the total power with group
    /// separators.
    /// </summary>
    class GrpPlayerDetail
    {
        UISprite hair;
        UISprite face;
        UISprite rankIcon;
        UILabel totalPower;

        public GrpPlayerDetail(Art_GameObjectList objlist)
        {
            hair = objlist.FindByName("icon0").GetComponent<UISprite>();
            face = objlist.FindByName("icon1").GetComponent<UISprite>();
            rankIcon = objlist.FindByName("icon2").GetComponent<UISprite>();
            totalPower = objlist.FindByName("text0").GetComponent<UILabel>();
        }

        /// <summary>
        /// Each id is split into parts, and the first three form the sprite name as pc_, a 2-digit
        /// part and two 3-digit parts. For example, parts 1, 5 and 23 would give pc_01_005_023.
        /// Hair and face use the same pattern.
        /// </summary>
        public void SetCharacterFace(uint hairid, uint faceid)
        {
            var hairElements = NyIDParser.PcNpcBytesFromID(hairid);
            hair.spriteName = "pc_" + hairElements[0].ToString("D2") + "_" + hairElements[1].ToString("D3") + "_" + hairElements[2].ToString("D3");
            var faceElements = NyIDParser.PcNpcBytesFromID(faceid);
            face.spriteName = "pc_" + faceElements[0].ToString("D2") + "_" + faceElements[1].ToString("D3") + "_" + faceElements[2].ToString("D3");
        }

        public void SetRank(int rank)
        {
            // The rank is zero-padded to two digits, so rank 3 gives ico_arena_rank_03.
            rankIcon.spriteName = string.Format("ico_arena_rank_{0}", rank.ToString("D2"));
        }

        public void SetTotalPower(uint power)
        {
            // The "#,0" format adds the current culture's group separators, so 1234567 becomes
            // 1,234,567 under an English culture.
            totalPower.text = power.ToString("#,0");
        }
    }

    /// <summary>
    /// Three opponent slots from list0 to list2. The index checks make an out-of-range slot a no-op
    /// rather than an error.
    /// </summary>
    class GrpMatch
    {
        List<GrpOtherPlayerDetail> playerDetails = new List<GrpOtherPlayerDetail>();

        public GrpMatch(Art_GameObjectList objlist)
        {
            playerDetails.Add(new GrpOtherPlayerDetail(objlist.FindByName("list0").GetComponent<Art_GameObjectList>()));
            playerDetails.Add(new GrpOtherPlayerDetail(objlist.FindByName("list1").GetComponent<Art_GameObjectList>()));
            playerDetails.Add(new GrpOtherPlayerDetail(objlist.FindByName("list2").GetComponent<Art_GameObjectList>()));
        }

        public void SetPlayerDetail(int index, LANRIVEX.Api.ArenaMember member)
        {
            if (playerDetails.Count <= index)
            {
                return;
            }

            playerDetails[index].ChangeMode(GrpOtherPlayerDetail.eMODE.PLAYER);
            playerDetails[index].SetUserName(member.Name);
            // TotalPower, HairCode and FaceCode are cast to uint to fit the slot's display
            // methods.
            playerDetails[index].SetTotalPower((uint)member.TotalPower);
            playerDetails[index].SetRank(member.ArenaRank);
            playerDetails[index].SetCharacterFace((uint)member.Leader.HairCode, (uint)member.Leader.FaceCode);
        }

        public void SetNpc(int index)
        {
            if (playerDetails.Count <= index)
            {
                return;
            }

            playerDetails[index].ChangeMode(GrpOtherPlayerDetail.eMODE.NPC);
        }
    }

    /// <summary>
    /// One opponent slot that shows either a player card (node0) or an NPC placeholder (node1).
    /// </summary>
    class GrpOtherPlayerDetail
    {
        public enum eMODE : byte
        {
            PLAYER,
            NPC,
        }

        UISprite hair;
        UISprite face;
        UISprite rankIcon;
        UILabel totalPower;
        UILabel userName;
        GameObject normalNode;
        GameObject npcNode;
        UILabel npc;

        public GrpOtherPlayerDetail(Art_GameObjectList objlist)
        {
            hair = objlist.FindByName("icon0").GetComponent<UISprite>();
            face = objlist.FindByName("icon1").GetComponent<UISprite>();
            rankIcon = objlist.FindByName("icon2").GetComponent<UISprite>();
            totalPower = objlist.FindByName("text0").GetComponent<UILabel>();
            userName = objlist.FindByName("text1").GetComponent<UILabel>();
            npc = objlist.FindByName("text2").GetComponent<UILabel>();
            normalNode = objlist.FindByName("node0");
            npcNode = objlist.FindByName("node1");
        }

        public void SetCharacterFace(uint hairid, uint faceid)
        {
            var hairElements = NyIDParser.PcNpcBytesFromID(hairid);
            hair.spriteName = "pc_" + hairElements[0].ToString("D2") + "_" + hairElements[1].ToString("D3") + "_" + hairElements[2].ToString("D3");
            var faceElements = NyIDParser.PcNpcBytesFromID(faceid);
            face.spriteName = "pc_" + faceElements[0].ToString("D2") + "_" + faceElements[1].ToString("D3") + "_" + faceElements[2].ToString("D3");
        }

        public void SetRank(int rank)
        {
            rankIcon.spriteName = string.Format("ico_arena_rank_{0}", rank.ToString("D2"));
        }

        public void SetTotalPower(uint power)
        {
            // Unlike the local player's card, the power here is shown without group separators.
            totalPower.text = power.ToString();
        }

        public void SetUserName(string username)
        {
            userName.text = username;
        }

        /// <summary>
        /// Besides swapping the two nodes, NPC mode also hides the user name label.
        /// </summary>
        public void ChangeMode(eMODE mode)
        {
            switch (mode)
            {
                case eMODE.PLAYER:
                    normalNode.SetActive(true);
                    npcNode.SetActive(false);
                    break;
                case eMODE.NPC:
                    normalNode.SetActive(false);
                    npcNode.SetActive(true);
                    userName.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
