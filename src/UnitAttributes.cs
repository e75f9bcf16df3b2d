/*
 * Combat stats for a unit: HP, attack and defence, hit and critical rates, five elemental values,
 * and a set of status resistances. Four constructors fill every field from different sources. When
 * a source has no value for a stat, a fixed default is used. ToString renders all fields as
 * comma-separated label:value pairs for logging.
 */
using System;
using LANRIVEX.Tables;
using MsgPack;

public struct UnitAttributes {
  public UInt32 max_hp;
  public UInt32 atk;
  public UInt32 def;
  public UInt16 accuracy;
  public UInt16 evasion;
  public UInt16 critical;
  public UInt16 critical_damage_probability;
  public UInt16 technique;
  public UInt16 technique_accuracy;
  public UInt16 fire;
  public UInt16 water;
  public UInt16 tree;
  public UInt16 light;
  public UInt16 dark;
  public Byte bleed;
  public Byte poison;
  public Byte taunt;
  public Byte conversion;
  public Byte sleep;
  public Byte stun;
  public Byte vaporize;
  public Byte tiredness;
  public Byte tiredness_of_time;
  public Byte status_down;      // 効果ダウン耐性
  public Byte element_down;     // 属性ダウン耐性
  public Byte block_heal;       // 回復効果ブロック
  public Byte lowering_weakness; // 弱体効果
  public Byte vector_tolerance; // 属性耐性

  /// <summary>
  /// Fields are copied with no casts. technique_accuracy is set to 0 because this source does not
  /// provide it.
  /// </summary>
  public UnitAttributes(Damage.AttributeInfo attribute)
  {
    max_hp = attribute.MaxHp;
    atk = attribute.Atk;
    def = attribute.Def;
    accuracy = attribute.Accuracy;
    evasion = attribute.Evasion;
    critical = attribute.Critical;
    critical_damage_probability = attribute.CriticalDamageProbability;
    technique = attribute.Technique;
    technique_accuracy = 0;
    fire = attribute.Fire;
    water = attribute.Water;
    tree = attribute.Tree;
    light = attribute.Light;
    dark = attribute.Dark;
    bleed = attribute.Bleed;
    poison = attribute.Poison;
    taunt = attribute.Taunt;
    conversion = attribute.Conversion;
    sleep = attribute.Sleep;
    stun = attribute.Stun;
    vaporize = attribute.Vaporize;
    tiredness = attribute.Tiredness;
    tiredness_of_time = attribute.TirednessOfTime;
    status_down = attribute.StatusDown;
    element_down = attribute.ElementDown;
    block_heal = attribute.BlockHeal;
    lowering_weakness = attribute.LoweringWeakness;
    vector_tolerance = attribute.VectorTolerance;
  }

  /// <summary>
  /// Each value is narrowed with an unchecked cast, so out-of-range values wrap. For example, a
  /// Fire of 70000 becomes 4464 (70000 - 65536). taunt, conversion, both tiredness fields,
  /// lowering_weakness, vector_tolerance and technique_accuracy are zeroed.
  /// </summary>
  public UnitAttributes(LANRIVEX.Api.AttributeInfo data) {
    max_hp = (UInt32)data.MaxHp;
    atk = (UInt32)data.Atk;
    def = (UInt32)data.Def;
    accuracy = (UInt16)data.Accuracy;
    evasion = (UInt16)data.Evasion;
    critical = (UInt16)data.Critical;
    critical_damage_probability = (UInt16)data.CriticalDamageProbability;
    technique = (UInt16)data.Technique;
    technique_accuracy = 0;
    fire = (UInt16)data.Fire;
    water = (UInt16)data.Water;
    tree = (UInt16)data.Tree;
    light = (UInt16)data.Light;
    dark = (UInt16)data.Dark;
    bleed = (Byte)data.Bleed;
    poison = (Byte)data.Poison;
    taunt = 0;
    conversion = 0;
    sleep = (Byte)data.Sleep;
    stun = (Byte)data.Stun;
    vaporize = (Byte)data.Vaporize;
    tiredness = 0;
    tiredness_of_time = 0;
    status_down = (Byte)data.StatusDown;
    element_down = (Byte)data.ElementDown;
    block_heal = (Byte)data.BlockHeal;
    lowering_weakness = 0;
    vector_tolerance = 0;
  }

  /// <summary>
  /// The only constructor that copies technique_accuracy from its source. Every field is copied
  /// directly.
  /// </summary>
  public UnitAttributes(Npc npc) {
    max_hp = npc.maxHP;
    atk = npc.atk;
    def = npc.def;
    accuracy = npc.accuracy;
    evasion = npc.evasion;
    critical = npc.critical;
    critical_damage_probability = npc.critical_damage_probability;
    technique = npc.technique;
    technique_accuracy = npc.technique_accuracy;
    fire = npc.fire;
    water = npc.water;
    tree = npc.tree;
    light = npc.light;
    dark = npc.dark;
    bleed = npc.bleed;
    poison = npc.poison;
    taunt = npc.taunt;
    conversion = npc.conversion;
    sleep = npc.sleep;
    stun = npc.stun;
    vaporize = npc.vaporize;
    tiredness = npc.tiredness;
    tiredness_of_time = npc.tiredness_of_time;
    status_down = npc.status_down;
    element_down = npc.element_down;
    block_heal = npc.block_heal;
    lowering_weakness = npc.lowering_weakess;
    vector_tolerance = npc.vector_tolerance;
  }

  /// <summary>
  /// The preset provides only the core stats. All five elements are set to 1 rather than 0, and
  /// every status resistance is 0.
  /// </summary>
  public UnitAttributes(TutorialPreset preset) {
    max_hp = preset.max_hp;
    atk = preset.atk;
    def = preset.def;
    accuracy = preset.accuracy;
    evasion = preset.evasion;
    critical = preset.critical;
    critical_damage_probability = preset.critical_damage_probability;
    technique = preset.technique;
    technique_accuracy = preset.technique_accuracy;
    fire = 1;
    water = 1;
    tree = 1;
    light = 1;
    dark = 1;
    bleed = 0;
    poison = 0;
    taunt = 0;
    conversion = 0;
    sleep = 0;
    stun = 0;
    vaporize = 0;
    tiredness = 0;
    tiredness_of_time = 0;
    status_down = 0;
    element_down = 0;
    block_heal = 0;
    lowering_weakness = 0;
    vector_tolerance = 0;
  }

  /// <summary>
  /// Every field except the last is followed by a comma. The labels are written exactly as the code
  /// spells them.
  /// </summary>
  public override string ToString() {
    string str = string.Empty;
    str += "MaxHp:" + max_hp + ",";
    str += "Atk:" + atk + ",";
    str += "Def:" + def + ",";
    str += "Accuracy:" + accuracy + ",";
    str += "Evasion:" + evasion + ",";
    str += "Critical:" + critical + ",";
    str += "Critical_Damage_Probability:" + critical_damage_probability + ",";
    str += "Technique:" + technique + ",";
    str += "Technique_Accuracy:" + technique_accuracy + ",";
    str += "Fire:" + fire + ",";
    str += "Water:" + water + ",";
    str += "Tree:" + tree + ",";
    str += "Light:" + light + ",";
    str += "Dark:" + dark + ",";
    str += "Bleed:" + bleed + ",";
    str += "Poinson:" + poison + ",";
    str += "Taunt:" + taunt + ",";
    str += "Conversion:" + conversion + ",";
    str += "Sleep:" + sleep + ",";
    str += "Stun:" + stun + ",";
    str += "Vaporize:" + vaporize + ",";
    str += "Tiredness:" + tiredness + ",";
    str += "Tiredness_Of_Time:" + tiredness_of_time + ",";
    str += "Status_Down:" + status_down + ",";
    str += "Element_Down:" + element_down + ",";
    str += "Block_Heal:" + block_heal + ",";
    str += "Lowerig_Weakness:" + lowering_weakness + ",";
    str += "Vector_Tolerance:" + vector_tolerance;
    return str;
  }
}
