/*
 * Arena version of the enemy UI controller, driving the target-select buttons, the lane highlights
 * and the boss HP buffs. UpdatePartsButton hides button slots 0 to 8 and then fills four of them:
 * the obelisk and the front character of each enemy lane. ChangeTarget moves a lane's color from
 * the old target's button to the new one. For the CENTER lane it also redraws the target marker;
 * for other lanes it plays the selected tween. UpdateBossBuffs passes buff updates to the obelisk
 * HP buff panel only for the friend obelisk in arena battles.
 */
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using System.Collections.Generic;

namespace LANRIVEX.Controller
{
	public class ArenaEnemyUIController : EnemyUIControllerBase
    {
        public ArenaEnemyUIController()
        {
        }

		public override void UpdatePartsButton(TeamInfo enemies)
		{
			TargetSelect.ClearButton();
            // Turns off all nine slots, 0 to 8, so that only the four set below remain visible.
            for( byte num = 0; num < 9; num = (byte)( num + 1 ) ) {
                TargetSelect.SetButtonActive(num, false);
            }
            TargetSelect.SetButtonActive(0, true);
            // Slot 0 is the obelisk unit, found in m_units by its NpcID and labelled with its
            // Param.Name.
            TargetSelect.UpdateButton(0, G.g_stageTask.m_units[ enemies.Obelisk.NpcID ], G.g_stageTask.m_units[ enemies.Obelisk.NpcID ].Param.Name);
            TargetSelect.SetButtonActive(3, true);
            // Slots 3, 4 and 5 take the front character of the RIGHT, CENTER and LEFT lanes in
            // that order, each labelled with its lane player's username.
            TargetSelect.UpdateButton(3, enemies.Members[eLANETYPE.RIGHT].characters[enemies.FrontNpcIDs[eLANETYPE.RIGHT]], enemies.Members[eLANETYPE.RIGHT].userinfo.username);
            TargetSelect.SetButtonActive(4, true);
            TargetSelect.UpdateButton(4, enemies.Members[eLANETYPE.CENTER].characters[enemies.FrontNpcIDs[eLANETYPE.CENTER]], enemies.Members[eLANETYPE.CENTER].userinfo.username);
            TargetSelect.SetButtonActive(5, true);
            TargetSelect.UpdateButton(5, enemies.Members[eLANETYPE.LEFT].characters[enemies.FrontNpcIDs[eLANETYPE.LEFT]], enemies.Members[eLANETYPE.LEFT].userinfo.username);
		}

		public override void ChangeTarget(eUILANE uilane, byte oldtarget, byte newtarget)
		{
            TargetButton oldButton = base.TargetSelect.GetPartsButtonFromNpcid(oldtarget);
            TargetButton newButton = base.TargetSelect.GetPartsButtonFromNpcid(newtarget);
            // An id with no button returns null and is skipped, so a target without a button still
            // gets the rest of the update.
            if (oldButton != null)
            {
                oldButton.SetActiveLaneColor(uilane, false);
            }
            if (newButton != null)
            {
                newButton.SetActiveLaneColor(uilane, true);
            }
            if (uilane == eUILANE.CENTER)
            {
                if (G.g_stageTask.m_units.ContainsKey(newtarget))
                {
                    // Ids 100 and 200 are labelled with the unit's Param.Name; any other id is
                    // labelled with its player's username.
                    string label = (newtarget == 100 || newtarget == 200) ? G.g_stageTask.m_units[newtarget].Param.Name : G.g_stageTask.GetPlayerController(newtarget).userinfo.username;
                    eCLASS targetTribe = eCLASS.NONE;
                    Dictionary<eCLASS, bool> friendTribe = new Dictionary<eCLASS, bool>();
                    // For ids 100 and 200 the marker gets eCLASS.NONE and an empty map; otherwise
                    // it gets the target's class code and the player's characters mapped by class
                    // code to whether each is dead.
                    if (newtarget != 100 && newtarget != 200)
                    {
                        targetTribe = G.g_stageTask.m_units[newtarget].Param.ClassCode;
                        using (Dictionary<byte, PlayerModel>.ValueCollection.Enumerator enumerator = G.g_stageTask.GetPlayerController(newtarget).characters.Values.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                PlayerModel current = enumerator.Current;
                                // Dictionary.Add throws if two of the player's characters share a
                                // class code.
                                friendTribe.Add(current.Param.ClassCode, current.IsDead());
                            }
                        }
                    }
                    base.TargetSelect.SetTargetMarker(G.g_stageTask.m_units[newtarget], label, targetTribe, friendTribe);
                }
                else
                {
                    // An unknown id only logs a warning, and the marker is left unchanged.
                    TriLogger.LogW("---- no target:" + newtarget);
                }
            }
            else if (newButton != null)
            {
                newButton.PlayTweenSelected(uilane);
            }
		}

        public override void UpdateBossBuffs(UnitModel model)
        {
            if (!G.g_stageTask.IsArena)
            {
                return;
            }
            // Returns unless the model is the friend obelisk, so buffs from any other unit are
            // ignored.
            if (model.LocalNpcID != G.g_stageTask.GetFriendObelisk())
            {
                return;
            }
            G.g_stageTask.ArenaObeliskHpBuff.arenaObeliskComponent.hpBuffComponent.UpdateBuffs(model);
        }
    }
}
