/*
 * Shows the enemy players' bet-skill icons, one per UI lane, during command input. Initialize adds
 * the panel to the stage task's UIManager, attaches ArenaEnemyBetSkillsComponent and sets up Disps
 * with a hidden flag for each lane. OpenSkill, CloseSkill and DecidedSkill choose a tween based on
 * that flag. Showing an icon that is already visible plays CHANGE rather than OPEN, and closing or
 * fixing a hidden icon does nothing. Initialize must succeed before any other method runs, because
 * the others index Disps and use component.
 */
using LANRIVEX.Task;
using System.Collections.Generic;

using Object = UnityEngine.Object;

namespace LANRIVEX.Controller
{
    public class ArenaEnemyCommandSelectController
    {
        ushort PnlEnemyBetSkills;
        ArenaEnemyBetSkillsComponent component;

        /// <summary>
        /// Per-lane visibility flag for the icons; only lanes added in Initialize have a key.
        /// </summary>
        Dictionary<eUILANE, bool> Disps = new Dictionary<eUILANE, bool>();

        public ArenaEnemyCommandSelectController()
        {
        }

        public bool Initialize()
        {
            this.PnlEnemyBetSkills = G.g_stageTask.m_uiManager.addPanel( "UI/Battle/Component/pre_Pnl_pvpEnemyBetSkills" );
            if( this.PnlEnemyBetSkills == 0 ) {
                TriLogger.Log( "pre_Pnl_pvpEnemyBetSkills prefab none" );
                return false;
            }

            this.component = G.g_stageTask.m_uiManager.getGameObject( this.PnlEnemyBetSkills ).AddComponent<ArenaEnemyBetSkillsComponent>();

            // Adds one key for each lane from CENTER's byte value up to 3 inclusive; calling
            // Initialize a second time would make Dictionary.Add throw on the existing keys.
            for( eUILANE i = eUILANE.CENTER; ( byte )i <= 3; i = ( eUILANE )( ( byte )i + 1 ) ) {
                this.Disps.Add( i, false );
            }

            return true;
        }

        public void EndCommandInput()
        {
            // Walks the same lane range; CloseSkill skips icons that are already hidden.
            for( eUILANE i = eUILANE.CENTER; ( byte )i <= 3; i = ( eUILANE )( ( byte )i + 1 ) ) {
                this.CloseSkill( i );
            }
        }

        void SetSkillParam( eUILANE uilane, PlayerSkill skill )
        {
            var icon = component.SkillIcon( uilane );
            icon.UpdateSkillCost( skill.skillParam.skill_cost.ToString() );
            // The label is the username of the enemy player on that lane, and the CPU sprite is
            // shown only when that player is an NPC.
            icon.UpdateLabel( G.g_stageTask.GetEnemyPlayerFromUI( uilane ).userinfo.username );

            if( G.g_stageTask.GetEnemyPlayerFromUI( uilane ).userinfo.isNpc ) {
                icon.SetSpriteActive( ArenaEnemyGrpBetSkillComponent.eSprites.CPU, true );
            } else {
                icon.SetSpriteActive( ArenaEnemyGrpBetSkillComponent.eSprites.CPU, false );
            }
        }

        /// <summary>
        /// skill defaults to an empty PlayerSkill, but SetSkillParam reads skill.skillParam, so this call needs a
        /// real skill.
        /// </summary>
        public void OpenSkill( eUILANE uilane, PlayerSkill skill = default(PlayerSkill) )
        {
            if( this.component.SkillIcon( uilane ) == null ) {
                return;
            }

            this.SetSkillParam( uilane, skill );

            // A visible icon is refreshed in place with CHANGE; a hidden one plays OPEN and is
            // then marked visible.
            if( this.Disps[uilane] ) {
                this.component.SkillIcon( uilane ).PlayTween( ArenaEnemyGrpBetSkillComponent.eAnimationType.CHANGE );
            } else {
                this.component.SkillIcon( uilane ).PlayTween( ArenaEnemyGrpBetSkillComponent.eAnimationType.OPEN );
                this.Disps[uilane] = true;
            }
        }

        public void CloseSkill( eUILANE uilane )
        {
            if( this.component.SkillIcon( uilane ) == null ) {
                return;
            }

            // Returns early so CLOSE is not played on an icon that is already hidden.
            if( !this.Disps[uilane] ) {
                return;
            }

            this.component.SkillIcon( uilane ).PlayTween( ArenaEnemyGrpBetSkillComponent.eAnimationType.CLOSE );
            this.Disps[uilane] = false;
        }

        public void DecidedSkill( eUILANE uilane )
        {
            if( this.component.SkillIcon( uilane ) == null ) {
                return;
            }

            // FIXED plays only on a visible icon and does not change its Disps flag.
            if( !this.Disps[uilane] ) {
                return;
            }
            this.component.SkillIcon( uilane ).PlayTween( ArenaEnemyGrpBetSkillComponent.eAnimationType.FIXED );
        }

        public void Cleanup()
        {
            // Removes only the panel; Disps keeps its keys and flags.
            G.g_stageTask.m_uiManager.remove( PnlEnemyBetSkills );
        }
    }
}
