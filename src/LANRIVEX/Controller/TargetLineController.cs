/*
 * Creates and toggles one target-line object per player lane. AddTargetLine instantiates a line
 * prefab under each lane's root, attaches a TargetLineComponent whose start node is that root,
 * hides it and registers it by lane. SetActive and SetNode then act on a single lane and ignore
 * lanes without a line. The enemy, arena and arc-height methods are empty virtuals here, and the
 * enemy dictionaries are only read by Clenup.
 */
namespace LANRIVEX.Controller
{
    using System.Collections.Generic;
    using LANRIVEX.Units;
    using UnityEngine;

    public class TargetLineController
    {
        protected Dictionary<eLANETYPE, GameObject> PlayerLines = new Dictionary<eLANETYPE, GameObject>();
        protected Dictionary<eLANETYPE, TargetLineComponent> PlayerLineComponents = new Dictionary<eLANETYPE, TargetLineComponent>();

        protected Dictionary<eLANETYPE, GameObject> EnemyLines = new Dictionary<eLANETYPE, GameObject>();
        protected Dictionary<eLANETYPE, TargetLineComponent> EnemyLineComponents = new Dictionary<eLANETYPE, TargetLineComponent>();

        /// <summary>
        /// Returns null when the resource can't be loaded. Otherwise the clone sits at its parent's
        /// origin with zero world rotation, not zero local rotation.
        /// </summary>
        protected GameObject CreateTargetLine(string resource, Transform parent)
        {
            GameObject template = Resources.Load(resource) as GameObject;
            if (template == null)
            {
                return null;
            }

            GameObject lineObject = GameObject.Instantiate(template) as GameObject;
            lineObject.transform.parent = parent;
            lineObject.transform.localPosition = Vector3.zero;
            lineObject.transform.eulerAngles = Vector3.zero;
            return lineObject;
        }

        /// <summary>
        /// それぞれのプレイヤーのTargetLine生成を行う
        /// </summary>
        /// <param name="PlayerRoots">それぞれのレーンのルートオブジェクトのカラムーン</param>
        public virtual void AddTargetLine(Dictionary<eLANETYPE, GameObject> PlayerRoots)
        {
            foreach (var playerController in G.g_stageTask.GetPlayersController())
            {
                // The prefab name takes the player's uilane as its suffix, while the parent root
                // and the dictionary keys use lane, so the two values are looked up separately.
                var plineObject = CreateTargetLine("System/ui_targetLine" + playerController.userinfo.uilane, PlayerRoots[playerController.userinfo.lane].transform);
                var plineComponent = plineObject.AddComponent<TargetLineComponent>();
                plineComponent.SetNode(TargetLineComponent.eObject.START, PlayerRoots[playerController.userinfo.lane]);

                // Lines start hidden until SetActive or SetAllActive shows them.
                plineObject.SetActive(false);
                // Dictionary.Add throws on a repeated lane, so each lane may hold only one
                // player's line and this method runs once per set of lines.
                PlayerLines.Add(playerController.userinfo.lane, plineObject);
                PlayerLineComponents.Add(playerController.userinfo.lane, plineComponent);
            }
        }

        public void SetActive(eLANETYPE lane, bool flag)
        {
            // Lanes without a registered line are ignored rather than throwing.
            if (!PlayerLines.ContainsKey(lane))
            {
                return;
            }
            PlayerLines[lane].SetActive(flag);
        }

        public void SetAllActive(bool flag)
        {
            foreach (var pline in PlayerLines.Values)
            {
                pline.SetActive(flag);
            }
        }

        public void SetNode(eLANETYPE lane, TargetLineComponent.eObject node, GameObject value)
        {
            if (!PlayerLineComponents.ContainsKey(lane))
            {
                return;
            }
            PlayerLineComponents[lane].SetNode(node, value);
        }

        /// <summary>
        /// Destroys the line objects but leaves the dictionaries populated; the null checks skip
        /// entries already destroyed, which Unity reports as null.
        /// </summary>
        public void Clenup()
        {
            foreach (var pline in PlayerLines.Values)
            {
                if (pline != null)
                {
                    GameObject.Destroy(pline);
                }
            }
            foreach (var pline in EnemyLines.Values)
            {
                if (pline != null)
                {
                    GameObject.Destroy(pline);
                }
            }
        }

        /// <summary>
        /// Empty here; a subclass can override this and the other empty virtual methods below.
        /// </summary>
        public virtual void SetStartNodeForArena(eLANETYPE lane, GameObject value)
        {

        }

        public virtual void AddEnemyTargetLine(Dictionary<eLANETYPE, GameObject> EnemyRoots)
        {

        }

        public virtual void SetEnemyActive(eLANETYPE lane, bool flag)
        {

        }

        public virtual void SetEnemyAllActive(bool flag)
        {

        }

        public virtual void SetEnemyNode(eLANETYPE lane, TargetLineComponent.eObject node, GameObject value)
        {

        }

        public virtual void SetArcHeight(float height)
        {

        }

        public virtual void SetEnemyArcHeight(float height)
        {

        }
    }
}
