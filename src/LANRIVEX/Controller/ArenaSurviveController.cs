/*
 * Shows the number of surviving units for the friend or the enemy side on an arena survival panel.
 * ShowSurviveNum writes the count into that side's label and then plays that side's open tween,
 * while CloseSurviveNum plays one shared close tween. Initialize must succeed before either is
 * called.
 */
using UnityEngine;

namespace LANRIVEX.Controller
{
    public class ArenaSurviveController
    {
        public enum eShowType : byte
        {
            FRIEND,
            ENEMY,
        }

        ushort panelArenaSurvive;
        ArenaPnlSurvivalComponent surviveComponent;

        public ArenaSurviveController()
        {
        }

        public bool Initialize()
        {
            this.panelArenaSurvive = G.g_stageTask.m_uiManager.addPanel( "UI/Battle/Component/Pre_Pnl_arenaSurvival" );
            if( this.panelArenaSurvive == 0 ) {
                TriLogger.LogW( "Pre_Pnl_arenaSurvival prefab none" );
                return false;
            }
            this.surviveComponent = G.g_stageTask.m_uiManager.getGameObject( this.panelArenaSurvive ).AddComponent<ArenaPnlSurvivalComponent>();
            if( this.surviveComponent == null ) {
                TriLogger.LogW( "Pre_Pnl_arenaSurvival component none" );
                return false;
            }

            return true;
        }

        public void ShowSurviveNum( eShowType type, byte num )
        {
            // FRIEND and ENEMY each set their own label and tween; any other byte value does
            // nothing.
            switch( type ) {
                case eShowType.FRIEND:
                    this.surviveComponent.SetSurviveNum( ArenaPnlSurvivalComponent.eLabel.FRIEND, num );
                    this.surviveComponent.PlayTween( ArenaPnlSurvivalComponent.eAnimationType.FRIEND_OPEN );
                    break;
                case eShowType.ENEMY:
                    this.surviveComponent.SetSurviveNum( ArenaPnlSurvivalComponent.eLabel.ENEMY, num );
                    this.surviveComponent.PlayTween( ArenaPnlSurvivalComponent.eAnimationType.ENEMY_OPEN );
                    break;
            }
        }

        public void CloseSurviveNum()
        {
            this.surviveComponent.PlayTween( ArenaPnlSurvivalComponent.eAnimationType.CLOSE );
        }
    }
}
