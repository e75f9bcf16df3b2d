/*
 * Creates and controls the arena target lines: a blue line for each friendly player and a red line
 * for each enemy team member. Each line is created under its lane's root, starts from that root,
 * is hidden, and is stored by lane in the base class's line and component dictionaries. The other
 * overrides show enemy lines or change their nodes, and set the arc height for the player or the
 * enemy set. Lanes with no entry are ignored.
 */
using System.Collections.Generic;
using LANRIVEX.Units;
using UnityEngine;

namespace LANRIVEX.Controller
{
    public class ArenaTargetLineController : TargetLineController
    {
        public ArenaTargetLineController()
        {
        }

        /// <summary>
        /// Builds one blue line per player from GetPlayersController; PlayerRoots needs an entry
        /// for each player's lane.
        /// </summary>
        public override void AddTargetLine(Dictionary<eLANETYPE, GameObject> PlayerRoots)
        {
            using (List<PlayerController>.Enumerator enumerator = G.g_stageTask.GetPlayersController().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PlayerController current = enumerator.Current;
                    // Each line is parented to and started from its own lane root, so lines from
                    // different lanes never share a start point.
                    GameObject gameObject = base.CreateTargetLine("System/ui_pvpTargetLineBLUE", PlayerRoots[current.userinfo.lane].transform);
                    TargetLineComponent value = gameObject.AddComponent<TargetLineComponent>();
                    value.SetNode(TargetLineComponent.eObject.START, PlayerRoots[current.userinfo.lane]);
                    // Lines start hidden; enemy lines are turned on later through SetEnemyActive
                    // or SetEnemyAllActive.
                    gameObject.SetActive(false);
                    // Dictionary.Add throws on a lane already present, so this runs once per set,
                    // and no two players may share a lane.
                    base.PlayerLines.Add(current.userinfo.lane, gameObject);
                    base.PlayerLineComponents.Add(current.userinfo.lane, value);
                }
            }
        }

        /// <summary>
        /// Same steps as AddTargetLine, but it uses the red prefab, takes the enemy team's members
        /// and stores into the enemy dictionaries.
        /// </summary>
        public override void AddEnemyTargetLine(Dictionary<eLANETYPE, GameObject> EnemyRoots)
        {
            using (Dictionary<eLANETYPE, PlayerController>.ValueCollection.Enumerator enumerator = G.g_stageTask.GetEnemyTeam().Members.Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PlayerController current = enumerator.Current;
                    GameObject gameObject = base.CreateTargetLine("System/ui_pvpTargetLineRED", EnemyRoots[current.userinfo.lane].transform);
                    TargetLineComponent value = gameObject.AddComponent<TargetLineComponent>();
                    value.SetNode(TargetLineComponent.eObject.START, EnemyRoots[current.userinfo.lane]);
                    gameObject.SetActive(false);
                    base.EnemyLines.Add(current.userinfo.lane, gameObject);
                    base.EnemyLineComponents.Add(current.userinfo.lane, value);
                }
            }
        }

        public override void SetEnemyActive(eLANETYPE lane, bool flag)
        {
            // A lane with no enemy line is ignored rather than throwing.
            if (!base.EnemyLines.ContainsKey(lane))
            {
                return;
            }
            base.EnemyLines[lane].SetActive(flag);
        }

        /// <summary>
        /// Shows or hides every enemy line at once, whatever its lane.
        /// </summary>
        public override void SetEnemyAllActive(bool flag)
        {
            using (Dictionary<eLANETYPE, GameObject>.ValueCollection.Enumerator enumerator = base.EnemyLines.Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    GameObject current = enumerator.Current;
                    current.SetActive(flag);
                }
            }
        }

        public override void SetEnemyNode(eLANETYPE lane, TargetLineComponent.eObject node, GameObject value)
        {
            if (!base.EnemyLineComponents.ContainsKey(lane))
            {
                return;
            }
            // Changes one node, such as START or an end point, on that lane's enemy line.
            base.EnemyLineComponents[lane].SetNode(node, value);
        }

        /// <summary>
        /// Affects only the player lines; enemy lines use SetEnemyArcHeight.
        /// </summary>
        public override void SetArcHeight(float height)
        {
            using (Dictionary<eLANETYPE, TargetLineComponent>.ValueCollection.Enumerator enumerator = base.PlayerLineComponents.Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TargetLineComponent current = enumerator.Current;
                    current.SetArcHeight(height);
                }
            }
        }

        public override void SetEnemyArcHeight(float height)
        {
            using (Dictionary<eLANETYPE, TargetLineComponent>.ValueCollection.Enumerator enumerator = base.EnemyLineComponents.Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TargetLineComponent current = enumerator.Current;
                    current.SetArcHeight(height);
                }
            }
        }

        public override void SetStartNodeForArena(eLANETYPE lane, GameObject value)
        {
            // Delegates to the base SetNode with the START node for that lane.
            SetNode(lane, TargetLineComponent.eObject.START, value);
        }
    }
}
