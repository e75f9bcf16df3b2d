/*
 * Declares callbacks for a command button press and for a target change, each keyed by a local NPC
 * byte ID.
 */
using UnityEngine;
using System.Xml.Serialization;
using LANRIVEX.Tables;

public delegate void OnCommandButtonPress(byte LocalNpcID, Damage.eSKILL_POSITION Position, LANRIVEX.Controller.PlayerSkill skill);
public delegate void OnChangeTarget(byte LocalNpcID);
