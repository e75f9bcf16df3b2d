/*
 * Reads values back from a byte array in the order BinaryPacker wrote them, advancing one shared
 * read position, index, after each read. Attach swaps in a new array and resets index, so one
 * instance can be reused. IsEOF reports when index has reached the array's length. No reader
 * checks the remaining length, so the caller must know the layout; a read past the end throws
 * instead of returning a default.
 */
using System;
using System.Text;

namespace LANRIVEX.Units
{
	public class BinaryUnpacker
    {
    	int index;
        byte[] BinaryData;

        public BinaryUnpacker(byte[] data) {
            this.Attach(data);
        }

        public int Index {
            get {
                return this.index;
            }
        }

        public bool IsEOF {
            get {
                // Also true for an empty array, where Length and Index are both 0.
                return (this.Length <= this.Index);
            }
        }
        
        public int Length {
            get {
                return BinaryData.Length;
            }
        }
        
        public void Attach(byte[] data) {
            this.BinaryData = data;
            this.index = 0;
        }

        /// <summary>
        /// プロトコルIDを取得するアンパックメソッド/ GetPID
        /// </summary>
        public ushort GetPID() {
            return GetVVal();
        }
        /// <summary>
        /// VVal（可変長型）の値を取得するアンパックメソッド/ GetVVal
        /// </summary>
        public ushort GetVVal() {
            // Peeks at the next byte without advancing to choose the form; a clear top bit means a
            // one-byte value.
            if (BinaryData[index] <= 127) {
                return GetU8();
            } else {
                // Reverses the packer: the low 7 bits come from the first byte, the next byte is
                // shifted left 7, and the 128 removed when packing is added back. Bytes 0xAC, 0x01
                // give 44 + 128 + 128 = 300.
                var value = GetU8() & 0x7F;
       	        value += GetU8() << 7;     
                value += 128;
                return (ushort)value;
            }
        }
        /// <summary>
        /// dataの先頭からVVal（可変長型）の値を取得する/ GetVVal
        /// </summary>
        public static ushort GetVVal(byte[] data)
        {
            // Decodes from offset 0 of data and keeps no position, so nothing advances. A two-byte
            // value needs data to hold at least two bytes.
            if (data[0] <= 127)
            {
                return (ushort)data[0];
            }
            else
            {
                var value = data[0] & 0x7F;
                value += data[1] << 7;
                value += 128;
                return (ushort)value;
            }
        }
        /// <summary>
        /// ブール値を返すアンパックメソッド/ GetBool
        /// </summary>
        public Boolean GetBool() {
            // Any nonzero byte reads as true, not only 1.
            return (BinaryData[index++] != 0);
        }
        /// <summary>
        /// byte値を返すアンパックメソッド/ GetU8
        /// </summary>
        public byte GetU8() {
            return BinaryData[index++];
        }
        /// <summary>
        /// ushort値を返すアンパックメソッド/ GetU16
        /// </summary>
        public ushort GetU16() {
            // Reads two bytes at index and then advances; the other fixed-size readers follow the
            // same read-then-advance pattern with their own widths.
            var value = BitConverter.ToUInt16(BinaryData, index);
            index += 2;
            return value;
        }
        /// <summary>
        /// uint値を返すアンパックメソッド/ GetU32
        /// </summary>
        public uint GetU32() {
            var value = BitConverter.ToUInt32(BinaryData, index);
            index += 4;
            return value;
        }
        /// <summary>
        /// ulong値を返すアンパックメソッド/ GetU64
        /// </summary>
        public ulong GetU64() {
            var value = BitConverter.ToUInt64(BinaryData, index);
            index += 8;
            return value;
        }
        /// <summary>
        /// sbyte値を返すアンパックメソッド/ GetS8
        /// </summary>
        public sbyte GetS8() {
            // Reinterprets the byte as signed, so 0xFF gives -1.
            return (sbyte)BinaryData[index++];
        }
        /// <summary>
        /// short値を返すアンパックメソッド/ GetS16
        /// </summary>
        public short GetS16() {
            var value = BitConverter.ToInt16(BinaryData, index);
            index += 2;
            return value;
        }
        /// <summary>
        /// int値を返すアンパックメソッド/ GetS32
        /// </summary>
        public int GetS32() {
            var value = BitConverter.ToInt32(BinaryData, index);
            index += 4;
            return value;
        }
        /// <summary>
        /// long値を返すアンパックメソッド/ GetS64
        /// </summary>
        public long GetS64() {
            var value = BitConverter.ToInt64(BinaryData, index);
            index += 8;
            return value;
        }
        /// <summary>
        /// float値を返すアンパックメソッド/ GetFloat
        /// </summary>
        public float GetFloat() {
            var value = BitConverter.ToSingle(BinaryData, index);
            index += 4;
            return value;
        }
        /// <summary>
        /// double値を返すアンパックメソッド/ GetDouble
        /// </summary>
        public double GetDouble() {
            var value = BitConverter.ToDouble(BinaryData, index);
            index += 8;
            return value;
        }
        /// <summary>
        /// Item and model IDs are read as three-byte values.
        /// </summary>
        public uint GetItemId() {
            return GetU24();
        }
        public uint GetModelId() {
            return GetU24();
        }

        /// <summary>
        /// 3byteの符号なし整数を返す
        /// </summary>
        uint GetU24() {
            // Reads three bytes, low byte first, so three bytes are used.
            // At least three bytes must remain.
            var value = (uint)(BinaryData[index] | (BinaryData[index + 1] << 8) | (BinaryData[index + 2] << 16));
            index += 3;
            return value;
        }
        /// <summary>
        /// 長さ付きの文字列を返すアンパックメソッド/ GetString
        /// </summary>
        public string GetString() {
            // The prefix counts UTF-8 bytes, matching PackString, so a multi-byte character is
            // decoded from its full byte run.
            var length = GetVVal();
            return Encoding.UTF8.GetString(GetBuffer(length));
        }
        /// <summary>
        /// 指定した長さのbyte配列を返すアンパックメソッド/ GetBuffer
        /// </summary>
        public byte[] GetBuffer(int length) {
            // Returns a copy, so a later Attach doesn't change it. A length of 0 gives an empty
            // array and leaves index unchanged.
            var value = new byte[length];
            Buffer.BlockCopy(this.BinaryData, this.index, value, 0, length);
            this.index += length;
            return value;
        }

        /// <summary>
        /// ブール値の配列を返すアンパックメソッド/ GetArrayBool
        /// </summary>
        public bool[] GetArrayBool() {
            // Each element is one byte read by GetBool, so the array occupies the prefix plus
            // count bytes.
            var count = GetVVal();
            var value = new bool[count];
            for (int i = 0; i < count; i++) {
                value[i] = GetBool();
            }
            return value;
        }
        /// <summary>
        /// 文字列配列を返すアンパックメソッド/ GetArrayString
        /// </summary>
        public string[] GetArrayString() {
            var count = GetVVal();

            var value = new string[count];
            for (int i = 0; i < count; i++) {
                value[i] = GetString();
            }
            return value;
        }
        /// <summary>
        /// byte配列を返すアンパックメソッド/ GetArrayByte
        /// </summary>
        public byte[] GetArrayByte()
        {
            // Reads the layout that PackArray(byte[]) writes, including count 0 for a null array,
            // which comes back as an empty array.
            var count = GetVVal();

            var value = new byte[count];
            for (int i = 0; i < count; i++)
            {
                value[i] = GetU8();
            }
            return value;
        }
    }
}
