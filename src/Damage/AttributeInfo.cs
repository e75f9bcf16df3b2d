/*
 * Holds one unit's numeric stats in three width groups (uint, ushort, byte) and converts them to
 * and from a Hashtable, a binary stream and a text line. ToHash and the static Unpack(Hashtable)
 * are paired through identical snake_case keys. Pack and the instance Unpack(BinaryUnpacker) are
 * paired through an identical field order and width, so each pair has to be changed together.
 * Duplicate and Add build fresh instances and leave their sources untouched. Every property has a
 * public setter, so an instance passed around is shared mutable state.
 */
using System.Collections;
using UnityEngine;

namespace Damage
{
	public class AttributeInfo
	{
        /// <summary>
        /// Every stat starts at zero, so a fresh instance is the neutral element for Add: x.Add(new
        /// AttributeInfo()) equals x field by field.
        /// </summary>
        public AttributeInfo()
        {
            MaxHp = (uint)0;
            Atk = (uint)0;
            Def = (uint)0;
            Accuracy = (ushort)0;
            Evasion = (ushort)0;
            Critical = (ushort)0;
            CriticalDamageProbability = (ushort)0;
            Technique = (ushort)0;
            Fire = (ushort)0;
            Water = (ushort)0;
            Tree = (ushort)0;
            Light = (ushort)0;
            Dark = (ushort)0;

            this.Bleed = (byte)0;
            this.Poison = (byte)0;
            this.Taunt = (byte)0;
            this.Conversion = (byte)0;
            this.Sleep = (byte)0;
            this.Stun = (byte)0;
            this.Vaporize = (byte)0;
            this.Tiredness = (byte)0;
            this.StatusDown = (byte)0;
            this.ElementDown = (byte)0;
            this.TirednessOfTime = (byte)0;
            this.BlockHeal = (byte)0;
            this.LoweringWeakness = (byte)0;
            this.VectorTolerance = (byte)0;
        }

        /// <summary>
        /// This is the uint group of three. A property's width is fixed in several places at once:
        /// its cast in Unpack(Hashtable), its GetU32/PackU32 pair and, for narrower types, its cast
        /// in Add. Changing the type means changing all of them together.
        /// </summary>
        public uint MaxHp { get; set; }
        public uint Atk { get; set; }
        public uint Def { get; set; }
        /// <summary>
        /// This is the ushort group of ten, read and written with GetU16/PackU16. Sums in Add wrap
        /// past 65535.
        /// </summary>
        public ushort Accuracy { get; set; }
        public ushort Evasion { get; set; }
        public ushort Critical { get; set; }
        public ushort CriticalDamageProbability { get; set; }
        public ushort Technique { get; set; }
        public ushort Fire { get; set; }
        public ushort Water { get; set; }
        public ushort Tree { get; set; }
        public ushort Light { get; set; }
        public ushort Dark { get; set; }

        /// <summary>
        /// This is the byte group of fourteen, read and written with GetU8/PackU8. Sums in Add wrap
        /// past 255.
        /// </summary>
        public byte Bleed { get; set; }
        public byte Poison { get; set; }
        public byte Taunt { get; set; }
        public byte Conversion { get; set; }
        public byte Sleep { get; set; }
        public byte Stun { get; set; }
        public byte Vaporize { get; set; }
        public byte Tiredness { get; set; }
        public byte StatusDown { get; set; }
        public byte ElementDown { get; set; }
        public byte TirednessOfTime { get; set; }
        public byte BlockHeal { get; set; }
        public byte LoweringWeakness { get; set; }
        public byte VectorTolerance { get; set; }


		/// <summary>
		/// Each value is boxed with its exact property type (uint, ushort or byte), which is the
		/// type Unpack(Hashtable) needs in order to unbox it again. The 27 keys here must stay
		/// spelled identically to the ones Unpack reads.
		/// </summary>
		public Hashtable ToHash ()
		{
			var obj = new Hashtable ();
			obj ["max_hp"] = MaxHp;
			obj ["atk"] = Atk;
			obj ["def"] = Def;
			obj ["accuracy"] = Accuracy;
			obj ["evasion"] = Evasion;
			obj ["critical"] = Critical;
			obj ["critical_damage_probability"] = CriticalDamageProbability;
			obj ["technique"] = Technique;
			obj ["fire"] = Fire;
			obj ["water"] = Water;
			obj ["tree"] = Tree;
			obj ["light"] = Light;
			obj ["dark"] = Dark;

			obj ["bleed"] = this.Bleed;
			obj ["poison"] = this.Poison;
			obj ["taunt"] = this.Taunt;
			obj ["conversion"] = this.Conversion;
			obj ["sleep"] = this.Sleep;
			obj ["stun"] = this.Stun;
			obj ["vaporize"] = this.Vaporize;
			obj ["tiredness"] = this.Tiredness;
			obj ["status_down"] = this.StatusDown;
			obj ["element_down"] = this.ElementDown;
			obj ["tiredness_of_time"] = this.TirednessOfTime;
			obj ["block_heal"] = this.BlockHeal;
			obj ["lowering_weakness"] = this.LoweringWeakness;
			obj ["vector_tolerance"] = this.VectorTolerance;
			return obj;
		}

        /// <summary>
        /// Every one of the 27 keys must be present and hold exactly the boxed type. A missing key
        /// yields null, and unboxing null throws NullReferenceException. A value boxed as int, such
        /// as 5 instead of (uint)5, throws InvalidCastException even though the number fits.
        /// Unpack(x.ToHash()) round-trips, but a hash built elsewhere must use the same types.
        /// </summary>
        public static AttributeInfo Unpack(Hashtable hash)
        {
            var a = new AttributeInfo();


            a.MaxHp = (uint)hash["max_hp"];
            a.Atk = (uint)hash["atk"];
            a.Def = (uint)hash["def"];
            a.Accuracy = (ushort)hash["accuracy"];
            a.Evasion = (ushort)hash["evasion"];
            a.Critical = (ushort)hash["critical"];
            a.CriticalDamageProbability = (ushort)hash["critical_damage_probability"];
            a.Technique = (ushort)hash["technique"];
            a.Fire = (ushort)hash["fire"];
            a.Water = (ushort)hash["water"];
            a.Tree = (ushort)hash["tree"];
            a.Light = (ushort)hash["light"];
            a.Dark = (ushort)hash["dark"];
            a.Bleed = (byte)hash["bleed"];
            a.Poison = (byte)hash["poison"];
            a.Taunt = (byte)hash["taunt"];
            a.Conversion = (byte)hash["conversion"];
            a.Sleep = (byte)hash["sleep"];
            a.Stun = (byte)hash["stun"];
            a.Vaporize = (byte)hash["vaporize"];
            a.Tiredness = (byte)hash["tiredness"];
            a.StatusDown = (byte)hash["status_down"];
            a.ElementDown = (byte)hash["element_down"];
            a.TirednessOfTime = (byte)hash["tiredness_of_time"];
            a.BlockHeal = (byte)hash["block_heal"];
            a.LoweringWeakness = (byte)hash["lowering_weakness"];
            a.VectorTolerance = (byte)hash["vector_tolerance"];
            return a;
        }

        /// <summary>
        /// All fields are value types, so the copy is fully independent, and later changes to
        /// either object do not reach the other.
        /// </summary>
        public AttributeInfo Duplicate()
        {
            var output = new AttributeInfo();
            output.MaxHp				   = this.MaxHp;
            output.Atk					   = this.Atk;
            output.Def					   = this.Def;
            output.Accuracy				   = this.Accuracy;
            output.Evasion				   = this.Evasion;
            output.Critical				   = this.Critical;
            output.CriticalDamageProbability = this.CriticalDamageProbability;
            output.Technique               = this.Technique;
            output.Fire					   = this.Fire;
            output.Water				   = this.Water;
            output.Tree					   = this.Tree;
            output.Light				   = this.Light;
            output.Dark                    = this.Dark;
            output.Bleed				   = this.Bleed;
            output.Poison				   = this.Poison;
            output.Taunt				   = this.Taunt;
            output.Conversion			   = this.Conversion;
            output.Sleep				   = this.Sleep;
            output.Stun					   = this.Stun;
            output.Vaporize				   = this.Vaporize;
            output.Tiredness			   = this.Tiredness;
            output.StatusDown			   = this.StatusDown;
            output.ElementDown			   = this.ElementDown;
            output.TirednessOfTime		   = this.TirednessOfTime;
            output.BlockHeal			   = this.BlockHeal;
            output.LoweringWeakness		   = this.LoweringWeakness;
            output.VectorTolerance		   = this.VectorTolerance;
            return output;
        }

        /// <summary>
        /// Returns a new instance holding field-by-field sums, and neither this nor the argument is
        /// changed. A null argument throws NullReferenceException on the first access.
        /// </summary>
        public AttributeInfo Add(AttributeInfo attributeInfo)
        {
            var output = new AttributeInfo();
            // In an unchecked context uint sums wrap modulo 2^32, for example 4294967295 + 1 gives
            // 0. In a checked context the same sum throws OverflowException.
            output.MaxHp = this.MaxHp + attributeInfo.MaxHp;
            output.Atk = this.Atk + attributeInfo.Atk;
            output.Def = this.Def + attributeInfo.Def;
            // The ushort operands are promoted to int, so the cast is required and truncates. For
            // example, 60000 + 10000 = 70000 is stored as 70000 − 65536 = 4464.
            output.Accuracy = (ushort)(this.Accuracy + attributeInfo.Accuracy);
            output.Evasion = (ushort)(this.Evasion + attributeInfo.Evasion);
            output.Critical = (ushort)(this.Critical + attributeInfo.Critical);
            output.CriticalDamageProbability = (ushort)(this.CriticalDamageProbability + attributeInfo.CriticalDamageProbability);
            output.Technique = (ushort)(this.Technique + attributeInfo.Technique);
            output.Fire = (ushort)(this.Fire + attributeInfo.Fire);
            output.Water = (ushort)(this.Water + attributeInfo.Water);
            output.Tree = (ushort)(this.Tree + attributeInfo.Tree);
            output.Light = (ushort)(this.Light + attributeInfo.Light);
            output.Dark = (ushort)(this.Dark + attributeInfo.Dark);
            // The same truncation applies to bytes: 200 + 100 = 300 is stored as 300 − 256 = 44.
            output.Bleed = (byte)(this.Bleed + attributeInfo.Bleed);
            output.Poison = (byte)(this.Poison + attributeInfo.Poison);
            output.Taunt = (byte)(this.Taunt + attributeInfo.Taunt);
            output.Conversion = (byte)(this.Conversion + attributeInfo.Conversion);
            output.Sleep = (byte)(this.Sleep + attributeInfo.Sleep);
            output.Stun = (byte)(this.Stun + attributeInfo.Stun);
            output.Vaporize = (byte)(this.Vaporize + attributeInfo.Vaporize);
            output.Tiredness = (byte)(this.Tiredness + attributeInfo.Tiredness);
            output.StatusDown = (byte)(this.StatusDown + attributeInfo.StatusDown);
            output.ElementDown = (byte)(this.ElementDown + attributeInfo.ElementDown);
            output.TirednessOfTime = (byte)(this.TirednessOfTime + attributeInfo.TirednessOfTime);
            output.BlockHeal = (byte)(this.BlockHeal + attributeInfo.BlockHeal);
            output.LoweringWeakness = (byte)(this.LoweringWeakness + attributeInfo.LoweringWeakness);
            output.VectorTolerance = (byte)(this.VectorTolerance + attributeInfo.VectorTolerance);
            return output;
        }

        /// <summary>
        /// Overwrites this instance rather than returning a new one. It reads three GetU32, then
        /// ten GetU16, then fourteen GetU8, in exactly the order Pack writes them. Data not written
        /// in this order shifts every later field.
        /// </summary>
        public void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.MaxHp = unpack.GetU32();
            this.Atk = unpack.GetU32();
            this.Def = unpack.GetU32();
            this.Accuracy = unpack.GetU16();
            this.Evasion = unpack.GetU16();
            this.Critical = unpack.GetU16();
            this.CriticalDamageProbability = unpack.GetU16();
            this.Technique = unpack.GetU16();
            this.Fire = unpack.GetU16();
            this.Water = unpack.GetU16();
            this.Tree = unpack.GetU16();
            this.Light = unpack.GetU16();
            this.Dark = unpack.GetU16();

            this.Bleed = unpack.GetU8();
            this.Poison = unpack.GetU8();
            this.Taunt = unpack.GetU8();
            this.Conversion = unpack.GetU8();
            this.Sleep = unpack.GetU8();
            this.Stun = unpack.GetU8();
            this.Vaporize = unpack.GetU8();
            this.Tiredness = unpack.GetU8();
            this.StatusDown = unpack.GetU8();
            this.ElementDown = unpack.GetU8();
            this.TirednessOfTime = unpack.GetU8();
            this.BlockHeal = unpack.GetU8();
            this.LoweringWeakness = unpack.GetU8();
            this.VectorTolerance = unpack.GetU8();
        }
        /// <summary>
        /// This order and these widths form the binary layout, so a field added here must be
        /// inserted at the same position in Unpack(BinaryUnpacker).
        /// </summary>
        public void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            pack.PackU32(this.MaxHp);
            pack.PackU32(this.Atk);
            pack.PackU32(this.Def);
            pack.PackU16(this.Accuracy);
            pack.PackU16(this.Evasion);
            pack.PackU16(this.Critical);
            pack.PackU16(this.CriticalDamageProbability);
            pack.PackU16(this.Technique);
            pack.PackU16(this.Fire);
            pack.PackU16(this.Water);
            pack.PackU16(this.Tree);
            pack.PackU16(this.Light);
            pack.PackU16(this.Dark);
            pack.PackU8(this.Bleed);
            pack.PackU8(this.Poison);
            pack.PackU8(this.Taunt);
            pack.PackU8(this.Conversion);
            pack.PackU8(this.Sleep);
            pack.PackU8(this.Stun);
            pack.PackU8(this.Vaporize);
            pack.PackU8(this.Tiredness);
            pack.PackU8(this.StatusDown);
            pack.PackU8(this.ElementDown);
            pack.PackU8(this.TirednessOfTime);
            pack.PackU8(this.BlockHeal);
            pack.PackU8(this.LoweringWeakness);
            pack.PackU8(this.VectorTolerance);
        }

        /// <summary>
        /// Placeholders {0} to {26} match the 27 arguments by position. A placeholder index with no
        /// matching argument makes string.Format throw FormatException.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[AttributeInfo: MaxHp={0}, Atk={1}, Def={2}, Accuracy={3}, Evasion={4}, Critical={5}, CriticalDamageProbability={6}, Technique={7}, Fire={8}, Water={9}, Tree={10}, Light={11}, Dark={12}, Bleed={13}, Poison={14}, Taunt={15}, Conversion={16}, Sleep={17}, Stun={18}, Vaporize={19}, Tiredness={20}, StatusDown={21}, ElementDown={22}, TirednessOfTime={23}, BlockHeal={24}, LoweringWeakness={25}, VectorTolerance={26}]", MaxHp, Atk, Def, Accuracy, Evasion, Critical, CriticalDamageProbability, Technique, Fire, Water, Tree, Light, Dark, Bleed, Poison, Taunt, Conversion, Sleep, Stun, Vaporize, Tiredness, StatusDown, ElementDown, TirednessOfTime, BlockHeal, LoweringWeakness, VectorTolerance);
        }

    }
}
