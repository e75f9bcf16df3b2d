/*
 * Keeps one HP and buff gauge for each character of every player, keyed by LocalNpcID. Initialize
 * creates a UI group per character and attaches a PlayerHpBuffComponent to it. It points the
 * group's Art_FieldToScreen at the character's head node, using the main camera and the UI camera,
 * and hides the gauge. The update and visibility methods look up the gauge by LocalNpcID and do
 * nothing when the id has none. CleanUp removes every created UI group and empties both
 * collections, after which every lookup misses until Initialize runs again.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;
using UnityEngine;

namespace LANRIVEX.Controller
{
    public class PlayerHpBuffGaugeController
    {
        /// <summary>
        /// One gauge per character, keyed by LocalNpcID.
        /// </summary>
        Dictionary<byte, PlayerHpBuffComponent> Gauges;
        /// <summary>
        /// The uiid of every UI group created, in creation order, so that CleanUp can remove them
        /// all.
        /// </summary>
        List<ushort> uiids;

        public PlayerHpBuffGaugeController()
        {
            Gauges = new Dictionary<byte, PlayerHpBuffComponent>();
            uiids = new List<ushort>();
        }

        public bool Initialize(Dictionary<eLANETYPE, PlayerController> players)
        {
            foreach(var player in players.Values)
            {
                foreach (var character in player.characters.Values)
                {
                    var uiid = G.g_stageTask.m_uiManager.addGroup("UI/Battle/Component/pre_Grp_playerHPBuff", G.g_stageTask.m_uiids[eUIID.PNL_NONELAYOUT], string.Empty);
                    // A uiid of 0 means the group was not created; Initialize stops here. Groups
                    // made before this point remain recorded in uiids, so CleanUp still removes
                    // them.
                    if (uiid == 0)
                    {
                        return false;
                    }

                    var comp = G.g_stageTask.m_uiManager.getGameObject(uiid).AddComponent<PlayerHpBuffComponent>();

                    var task = G.g_stageTask.m_uiManager.getTransform(uiid).GetComponent<Art_FieldToScreen>();
                    // The gauge follows the character's head node on screen.
                    task.targetNode = character.GetNodeTransform(eMODELNODES.HEAD).gameObject;
                    task.gameCamera = G.g_stageTask.m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform.Find(C.CAMERAGROUP_MAINCAMERA_PATH).GetComponent<Camera>();
                    task.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();

                    // Each gauge starts hidden until SetActive turns it on.
                    comp.SetActive(false);

                    // Dictionary.Add throws on a duplicate key, so running Initialize twice
                    // without CleanUp fails on the first repeated character.
                    Gauges.Add(character.LocalNpcID, comp);
                    uiids.Add(uiid);
                }
            }

            return true;
        }

        public void SetActive(List<byte> LocalNpcIDs, bool flag)
        {
            foreach(var LocalNpcID in LocalNpcIDs)
            {
                SetActive(LocalNpcID, flag);
            }
        }

        /// <summary>
        /// Ids without a gauge are ignored, and the list overload relies on this for each id.
        /// </summary>
        public void SetActive(byte LocalNpcID, bool flag)
        {
            if (!Gauges.ContainsKey(LocalNpcID))
            {
                return;
            }
            Gauges[LocalNpcID].SetActive(flag);
        }

        /// <summary>
        /// 交代した時のゲージ情報をその場に合わせるためのもの
        /// </summary>
        /// <param name="player"></param>
        public void ReplaceStatus(PlayerController player)
        {
            // Refreshes only the given player's characters, for example after a swap.
            foreach(var character in player.characters.Values)
            {
                if (!Gauges.ContainsKey(character.LocalNpcID))
                {
                    //NPCキャラは含めない
                    continue;
                }
                Gauges[character.LocalNpcID].UpdateStatus(character);
            }
        }

        /// <summary>
        /// プレイヤー更新
        /// </summary>
        /// <param name="players"></param>
        public void UpdatePlayerStatus(Dictionary<eLANETYPE, PlayerController> players)
        {
            foreach (var player in players.Values)
            {
                foreach (var character in player.characters.Values)
                {
                    if (!Gauges.ContainsKey(character.LocalNpcID))
                    {
                        continue;
                    }
                    Gauges[character.LocalNpcID].UpdateStatus(character);
                }
            }


        }

        public void UpdateBuffs(PlayerModel character)
        {
            if (!Gauges.ContainsKey(character.LocalNpcID))
            {
                return;
            }
            Gauges[character.LocalNpcID].UpdateBuffs(character);
        }


        /// <summary>
        /// Passes the before and after values and the heal flag through to the component.
        /// </summary>
        public void UpdateHp(byte LocalNpcID, float before, float after, bool IsHeal)
        {
            if (!Gauges.ContainsKey(LocalNpcID))
            {
                return;
            }
            Gauges[LocalNpcID].UpdateHp(before, after, IsHeal);
        }

        public void CleanUp()
        {
            foreach(var uiid in uiids)
            {
                G.g_stageTask.m_uiManager.remove(uiid);
            }
            Gauges.Clear();
            uiids.Clear();
        }

        /// <summary>
        /// HPゲージ部分の表示
        /// </summary>
        /// <param name="LocalNpcID"></param>
        /// <param name="flag"></param>
        public void SetHpActive(byte LocalNpcID, bool flag)
        {
            if (!Gauges.ContainsKey(LocalNpcID))
            {
                return;
            }
            Gauges[LocalNpcID].SetHpActive(flag);
        }


    }
}
