/*
 * Pairs a ushort skill ID with the uint ID of an item.
 */
using UnityEngine;
using System.Xml.Serialization;
using LANRIVEX.Tables;

public struct Skill
{
	public ushort skillid;
	public uint itemid;
};
