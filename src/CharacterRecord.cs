/*
 * Snapshot of one character's battle data, built from a CharacterBattleInfo. Fields are narrowed
 * to fixed-width types and equipment is resolved against the global item inventory. The
 * constructor logs the attributes and the whole record.
 */
using System;
using LANRIVEX.Tables;
using LANRIVEX.Api;
using LANRIVEX.Utils;
using MsgPack;
using Equipment = LANRIVEX.Utils.Equipment;

public class CharacterRecord {
  public Byte LocalNpcID;
  public UInt32 Hp;
  public UInt32 HairItemId;
  public UInt32 FaceItemId;
  public LANRIVEX.Utils.Equipment Equipment;
  public string Name;
  public eCLASS ClassCode;
  public UnitAttributes Attributes;

  /// <summary>
  /// Lets derived types be created without a CharacterBattleInfo.
  /// </summary>
  protected CharacterRecord() { }

  public CharacterRecord(CharacterBattleInfo character) {
    LocalNpcID = (Byte)character.LocalNpcId;
    // Hp starts at the character's maximum HP.
    Hp = (UInt32)character.AttributeInfo.MaxHp;
    HairItemId = (UInt32)character.HairCode;
    FaceItemId = (UInt32)character.FaceCode;
    Equipment = new LANRIVEX.Utils.Equipment(character.Equipment, G.ItemInventory.Inventory);
    // This constructor always leaves Name blank.
    Name = string.Empty;
    // The code is cast through Byte first, so only its low 8 bits reach the enum.
    ClassCode = (eCLASS)(Byte)character.ClassCode;
    Attributes = new UnitAttributes(character.AttributeInfo);
    TriLogger.Log ("player attributes:" + Attributes.ToString());
    G.AddDebugLog(ToString());
  }

  public override string ToString() {
    string str = string.Empty;
    str += "LocalNpcID:" + LocalNpcID + ",";
    str += "HP:" + Hp + ",";
    str += "HairItemID:" + NyIDParser.PcNpcStringFromID(HairItemId) + ",";
    str += "FaceItemID:" + NyIDParser.PcNpcStringFromID(FaceItemId) + ",";
    str += "Equipment:" + Equipment.ToString();
    str += "Name:" + Name + ",";
    str += "Class:" + ClassCode + ",";
    str += Attributes.ToString() + ",";
    return str;
  }
}
