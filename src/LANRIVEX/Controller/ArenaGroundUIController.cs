/*
 * Sets up two arena ground visuals, a ground model and a party-line object, by loading prefabs
 * from Resources and parenting them under the given transform. Initialize returns false at the
 * first prefab that is missing or fails to instantiate, so the ground can exist even when the
 * party line does not. The ground's mesh renderers are cached so that SetAlpha can fade them. Both
 * visibility setters ignore calls when their object was never created.
 */
using UnityEngine;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
    public class ArenaGroundUIController
    {
        GameObject pvpGround;
        MeshRenderer[] meshs;

        GameObject pvpParty;
        ArenaPartyLineComponent partyComponent;

        public bool Initialize( Transform parent )
        {
            var fase = ( GameObject )Resources.Load( "System/ui_pvpGroundGui" );
            if( fase == null ) {
                TriLogger.LogW( "ui_pvpGroundGui prefab none" );
                return false;
            }
            this.pvpGround = GameObject.Instantiate( fase );
            if( this.pvpGround == null ) {
                TriLogger.LogW( "ui_pvpGroundGui instantiate error" );
                return false;
            }
            // Assigning transform.parent keeps the object's world position rather than its local
            // one.
            this.pvpGround.transform.parent = parent;
            // Cached once; by default GetComponentsInChildren skips renderers on inactive
            // children, and renderers added later are not included.
            this.meshs = this.pvpGround.GetComponentsInChildren<MeshRenderer>();

            fase = ( GameObject )Resources.Load( "System/ui_pvpPartyLine" );
            if( fase == null ) {
                TriLogger.LogW( "ui_pvpPartyLine prefab none" );
                return false;
            }
            this.pvpParty = GameObject.Instantiate( fase );
            if( this.pvpParty == null ) {
                TriLogger.LogW( "ui_pvpPartyLine instantiate error" );
                return false;
            }
            this.pvpParty.transform.parent = parent;
            this.partyComponent = this.pvpParty.AddComponent<ArenaPartyLineComponent>();

            return true;
        }

        public void SetActive(bool flag)
        {
            if( this.pvpGround == null ) {
                return;
            }
            this.pvpGround.SetActive( flag );
        }

        public void SetAlpha(float alpha)
        {
            if( this.meshs == null ) {
                return;
            }
            foreach( var mesh in this.meshs ) {
                // Reading mesh.material gives the renderer its own material instance; only alpha
                // changes, while r, g and b are copied back unchanged.
                mesh.material.color = new Color(mesh.material.color.r, mesh.material.color.g, mesh.material.color.b, alpha);
            }
        }

        public void SetPosition( eCLASS classcode, GameObject target)
        {
            // No null check here, so Initialize must have created the party line before this is
            // called.
            this.partyComponent.SetPosition( classcode, target );
        }

        public void SetActiveParty(bool flag)
        {
            if( this.pvpParty == null ) {
                return;
            }
            this.pvpParty.SetActive( flag );
        }
    }
}
