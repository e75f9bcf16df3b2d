/*
 * Carries one buff or debuff entry as five values and converts it to a positional ArrayList, a
 * keyed Hashtable, a JSON string and a binary stream. The list constructor and ToA share positions
 * 0 to 4, and ToHash and Unpack(Hashtable) share keys. The binary Pack/Unpack pair carries only
 * three of the five values.
 */
using System.Collections;

namespace Damage
{
    public class BuffAndDebuffParameter
    {
        /// <summary>
        /// With no list, Arg1 is 0, Arg2 is 2, EffectType and ActionCount are 0, and Cancelable is
        /// false. With a list, elements 0 to 4 must hold exactly byte, byte, uint, uint and bool. A
        /// shorter list throws ArgumentOutOfRangeException, and other boxed types throw
        /// InvalidCastException.
        /// </summary>
        public BuffAndDebuffParameter(ArrayList list=null) {
            if(list == null)
            {
                this.Arg1 = 0;
                this.Arg2 = 2;
            }
            else
            {
                this.EffectType = (byte)list[0];
                this.ActionCount = (byte)list[1];
                this.Arg1 = (uint)list[2];
                this.Arg2 = (uint)list[3];
                this.Cancelable = (bool)list[4];
            }
        }

        public byte EffectType { get; set; }
        public byte ActionCount { get; set; }
        public uint Arg1 { get; set; }
        public uint Arg2 { get; set; }
        public bool Cancelable { get; set; }

        public Hashtable ToHash ()
		{
			Hashtable obj = new Hashtable ();
			obj ["effect_type"] = this.EffectType;
			obj ["action_count"] = this.ActionCount;
			obj ["arg1"] = this.Arg1;
			obj ["arg2"] = this.Arg2;
			obj ["cancelable"] = this.Cancelable;
			return obj;
		}

		/// <summary>
		/// Starts from the no-list defaults, including Arg2 = 2, but then overwrites all five
		/// values, so those defaults never survive.
		/// </summary>
		public static BuffAndDebuffParameter Unpack (Hashtable hash)
		{
			BuffAndDebuffParameter p = new BuffAndDebuffParameter ();
			p.EffectType = (byte)hash ["effect_type"];
			p.ActionCount = (byte)hash ["action_count"];
			p.Arg1 = (uint)hash ["arg1"];
			p.Arg2 = (uint)hash ["arg2"];
			p.Cancelable = (bool)hash ["cancelable"];
			return p;
		}

        public BuffAndDebuffParameter Duplicate()
        {
            var output = new BuffAndDebuffParameter();
            output.EffectType = this.EffectType;
            output.ActionCount = this.ActionCount;
            output.Arg1 = this.Arg1;
            output.Arg2 = this.Arg2;
            output.Cancelable = this.Cancelable;

            return output;
        }
        /// <summary>
        /// Uses the same order the constructor reads, so new BuffAndDebuffParameter(p.ToA())
        /// reproduces p.
        /// </summary>
        public ArrayList ToA()
        {
            ArrayList array = new ArrayList();
            array.Add(EffectType);
            array.Add(ActionCount);
            array.Add(Arg1);
            array.Add(Arg2);
            array.Add(Cancelable);
            return array;
        }
        public string ToJson(params object[] option)
        {
            ArrayList array = new ArrayList();
            array.Add(EffectType);
            array.Add(ActionCount);
            array.Add(Arg1);
            array.Add(Arg2);
            array.Add(Cancelable);
            return array.ToJson(option);
        }

        /// <summary>
        /// Lists only four values; Cancelable is not shown.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[BuffAndDebuffParameter: EffectType={0}, ActionCount={1}, Arg1={2}, Arg2={3}]", this.EffectType, this.ActionCount, this.Arg1, this.Arg2);
        }

        //bufferで受け取る用
        public void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            // Arg1 and Arg2 are not read, so they keep what this instance already held, for
            // example 0 and 2 after the parameterless constructor.
            this.EffectType = unpack.GetU8();
            this.ActionCount = unpack.GetU8();
            this.Cancelable = unpack.GetBool();
        }
        /// <summary>
        /// Writes u8, u8, bool in the same order Unpack(BinaryUnpacker) reads them.
        /// </summary>
        public void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            pack.PackU8(this.EffectType);
            pack.PackU8(this.ActionCount);
            pack.PackBool(this.Cancelable);
        }
    }
}
