/*
 * Builds the arena sub camera from a camera-group prefab and a UI panel, then binds them together.
 * The group's UIViewport is given the UI camera as its source, with the panel's top-left and
 * bottom-right nodes as its bounds. Initialize returns false at the first failing step and leaves
 * anything created before it in place. PlayTween forwards to the panel component, so Initialize
 * must have succeeded first.
 */
using System;
using UnityEngine;

namespace LANRIVEX.Controller
{
    public class ArenaSubCameraController
    {
        GameObject arenaSubCameraGroup;
        UIViewport viewPort;

        ushort arenaSubCameraPanel;
        ArenaSubCameraComponent arenaSubCameraComponent;

        public ArenaSubCameraController()
        {
        }

        public bool Initialize( Transform parent )
        {
            var fase = (GameObject)Resources.Load( "System/ArenaCameras/arenaSubCameraGroup" );
            if( fase == null ) {
                TriLogger.LogW( "arenaSubCameraGroup prefab none" );
                return false;
            }
            this.arenaSubCameraGroup = GameObject.Instantiate( fase );
            if( this.arenaSubCameraGroup == null ) {
                TriLogger.LogW( "arenaSubCameraGroup Instantiate error" );
                return false;
            }
            this.arenaSubCameraGroup.transform.parent = parent;
            // Takes the first UIViewport found in the group; without one, setup stops before the
            // panel is added.
            this.viewPort = this.arenaSubCameraGroup.GetComponentInChildren<UIViewport>();
            if( this.viewPort == null ) {
                TriLogger.LogW( "arenaSubCameraGroup ViewPort none" );
                return false;
            }

            this.arenaSubCameraPanel = G.g_stageTask.m_uiManager.addPanel( "UI/Battle/Component/pre_Pnl_arenaSubCamera" );
            if( this.arenaSubCameraPanel == 0 ) {
                TriLogger.LogW( "arenaSubCamera prefab none" );
                return false;
            }
			this.arenaSubCameraComponent = G.g_stageTask.m_uiManager.getGameObject( this.arenaSubCameraPanel ).AddComponent<ArenaSubCameraComponent>();
            if( this.arenaSubCameraComponent == null ) {
                TriLogger.LogW( "ArenaSubCameraComponent add error" );
                return false;
            }

            // The source camera is the child named "UICamera" under the global UI camera.
            this.viewPort.sourceCamera = G.g_uiCamera.transform.Find( "UICamera" ).GetComponent<Camera>();
            // The viewport's corners follow these two panel nodes, which sets the area the sub
            // camera draws into.
            this.viewPort.topLeft = this.arenaSubCameraComponent.GetTransform( ArenaSubCameraComponent.eNodeType.TOP_LEFT );
            this.viewPort.bottomRight = this.arenaSubCameraComponent.GetTransform( ArenaSubCameraComponent.eNodeType.BOTTOM_RIGHT );

            return true;
        }

        public void PlayTween( ArenaSubCameraComponent.eAnimationType type, Action action = null )
        {
            this.arenaSubCameraComponent.PlayTween( type, action );
        }
    }
}
