/*
 * Serializes values into a growable byte array in call order, so they can be read back with
 * BinaryUnpacker in the same order. Every Pack method ends in PackData, which grows BinaryData in
 * 16-byte steps and advances Count, the single write position all methods share. GetBuffer returns
 * a copy of just the bytes written. Counts and string lengths use PackVVal, a one- or two-byte
 * variable-length form. Multi-byte numbers come from BitConverter, so they follow the machine's
 * byte order.
 */
using System;
using System.Text;

namespace LANRIVEX.Units
{
    public class BinaryPacker
    {
        /// <summary>
        /// Capacity granule: the initial size, and the multiple that every grown buffer is rounded
        /// up to.
        /// </summary>
        const int BUFFER_SIZING = 16;

        /// <summary>
        /// Number of bytes written so far, which is also the offset of the next write; bytes of
        /// BinaryData beyond it are spare capacity.
        /// </summary>
        int Count;
        byte[] BinaryData;

        public BinaryPacker()
        {
            this.BinaryData = new byte[BUFFER_SIZING];
            this.Count = 0;
        }

        public byte[] GetBuffer()
        {
            // Trims the spare capacity, so a fresh packer yields an empty array. Because this is a
            // copy, later packing leaves an array already returned unchanged.
            var buffer = new byte[this.Count];
            Buffer.BlockCopy(BinaryData, 0, buffer, 0, Count);
            return buffer;
        }

        void PackData(byte[] value)
        {
            PackData(value, value.Length);
        }

        /// <summary>
        /// length may be less than value.Length, in which case only the leading length bytes are
        /// appended; the one-byte writers rely on this.
        /// </summary>
        void PackData(byte[] value, int length)
        {
            // Growth happens only when the write would pass the end. For example, Count 14 and
            // length 4 need 18 bytes, which rounds up to 32.
            if (BinaryData.Length < this.Count + length)
            {
                // 必要なサイズを16byte単位に切り上げて確保する
                var bufferCount = (this.Count + length + BUFFER_SIZING - 1) / BUFFER_SIZING * BUFFER_SIZING;
                var buffer = new byte[bufferCount];

                // 元のデータを新しいバッファにコピーする
                Buffer.BlockCopy(this.BinaryData, 0, buffer, 0, this.Count);

                // バッファを差し替える
                this.BinaryData = buffer;
            }

            // valueのデータ自体を int countの位置にコピーする
            Buffer.BlockCopy(value, 0, this.BinaryData, this.Count, length);

            // 書き込んだ分だけ位置を進める
            this.Count += length;                   
        }

        /// <summary>
        /// プロトコルIDを書き込むパッキングメソッド/ PackPID
        /// </summary>
        public void PackPID(ushort protocolID)
        {
            // Protocol IDs share the VVal encoding, so IDs 0-127 take one byte.
            PackVVal(protocolID);
        }

        /// <summary>
        /// VVal（可変長型）の値を書き込むパッキングメソッド/ PackVVal
        /// </summary>
        public void PackVVal(ushort value)
        {
            // Values 0-127 take one byte with the top bit clear; GetVVal checks that bit to tell
            // the two forms apart.
            if (value <= 127)
            {
                PackU8((byte)value);
            }
            else
            {
                // Larger values are stored minus 128, since the one-byte form already covers
                // 0-127. The low 7 bits go in the first byte with the top bit set, and the rest go
                // in the second byte. Example: for 300, 300-128=172, the first byte is
                // 0x80|44=0xAC and the second is 172>>7=1. The second byte keeps 8 bits, so the
                // two-byte form reaches 128+32767=32895.
                value -= 128;
                PackU8((byte)((128 | (value & 0x7F)) & 0xFF));
                PackU8((byte)((value >> 7) & 0xFF));
            }
        }

        /// <summary>
        /// ブール値を書き込むパッキングメソッド/ PackBool
        /// </summary>
        public void PackBool(bool value)
        {
            // ブール値は1byteで書き込む
            PackData(BitConverter.GetBytes(value), 1);            
        }
        /// <summary>
        /// byte値を書き込むパッキングメソッド/ PackU8
        /// </summary>
        public void PackU8(byte value)
        {
            // 1byteだけ書き込む
            PackData(BitConverter.GetBytes((short)value), 1);            
        }
        /// <summary>
        /// ushort値を書き込むパッキングメソッド/ PackU16
        /// </summary>
        public void PackU16(UInt16 value)
        {
            // Writes both bytes from BitConverter in machine byte order. The U32, U64, S16, S32,
            // S64, Float and Double writers work the same way, with 4, 8, 2, 4, 8, 4 and 8 bytes.
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// uint値を書き込むパッキングメソッド/ PackU32
        /// </summary>
        public void PackU32(UInt32 value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// ulong値を書き込むパッキングメソッド/ PackU64
        /// </summary>
        public void PackU64(UInt64 value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// sbyte値を書き込むパッキングメソッド/ PackS8
        /// </summary>
        public void PackS8(SByte value)
        {
            // The sbyte is widened to a short and only the first of its two bytes is kept; on a
            // little-endian machine that is the low byte, so -1 is written as 0xFF.
            PackData(BitConverter.GetBytes((short)value), 1);
        }
        /// <summary>
        /// short値を書き込むパッキングメソッド/ PackS16
        /// </summary>
        public void PackS16(Int16 value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// int値を書き込むパッキングメソッド/ PackS32
        /// </summary>
        public void PackS32(Int32 value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// long値を書き込むパッキングメソッド/ PackS64
        /// </summary>
        public void PackS64(Int64 value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// float値を書き込むパッキングメソッド/ PackFloat
        /// </summary>
        public void PackFloat(float value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// double値を書き込むパッキングメソッド/ PackDouble
        /// </summary>
        public void PackDouble(double value)
        {
            PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// 文字列を長さ付きで書き込むパッキングメソッド/ PackString
        /// </summary>
        public void PackString(string value)
        {
			// The prefix is the UTF-8 byte count, not the character count: "é" is one character
			// but two bytes, so 2 is written. value must not be null.
			var temp = Encoding.UTF8.GetBytes(value);
            PackVVal((ushort)temp.Length);
            PackData(temp);
        }

        /// <summary>
        /// byte配列を個数付きで書き込むパッキングメソッド
        /// nullの場合は個数0を書き込む
        /// </summary>
        public void PackArray(byte[] values)
        {
            // A null array is written as count 0, so the reader gets an empty array back rather
            // than null.
            if (values == null)
            {
                PackVVal(0);
                return;
            }
            PackVVal((ushort)values.Length); // 配列の個数を先頭に入れる
            PackData(values);
        }
        /// <summary>
        /// ushort配列を個数付きで書き込む
        /// </summary>
        public void PackArray(ushort[] values)
        {
            // The count is written first, then each element's bytes; here values must not be null,
            // unlike in the byte[] overload.
            PackVVal((ushort)values.Length);
            foreach (var value in values)
                PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// uint配列を個数付きで書き込む
        /// </summary>
        public void PackArray(uint[] values)
        {
            PackVVal((ushort)values.Length);
            foreach (var value in values)
                PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// ulong配列を個数付きで書き込む
        /// </summary>
        public void PackArray(ulong[] values)
        {
            PackVVal((ushort)values.Length);
            foreach (var value in values)
                PackData(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// sbyte配列を個数付きで書き込む
        /// </summary>
        public void PackArray(sbyte[] values)
        {
            // Each element is cut to one byte in the same way as PackS8.
            PackVVal((ushort)values.Length);
            foreach (var value in values)
                PackData(BitConverter.GetBytes((short)value), 1);
        }
        /// <summary>
        /// short配列を個数付きで書き込む
        /// </summary>
        public void PackArray(short[] values)
        {
            PackVVal((ushort)values.Length);
            foreach (var value in values)
                PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// int配列を個数付きで書き込む
        /// </summary>
        public void PackArray(int[] values)
        {
            PackVVal((ushort)values.Length);
            foreach (var value in values)
                PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// long配列を個数付きで書き込む
        /// </summary>
        public void PackArray(long[] values)
        {
            PackVVal((ushort)values.Length);
            foreach (var value in values)
                PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// float配列を個数付きで書き込む
        /// </summary>
        public void PackArray(float[] values)
        {
            PackVVal((ushort)values.Length);
            foreach (var value in values)
                PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// double配列を個数付きで書き込む
        /// </summary>
        public void PackArray(double[] values)
        {
            PackVVal((ushort)values.Length);
            foreach (var value in values)
                PackData(BitConverter.GetBytes(value));
        }
        /// <summary>
        /// 文字列配列を個数付きで書き込む
        /// </summary>
        public void PackArray(string[] values)
        {
            // Each string carries its own length prefix after the element count.
            PackVVal((ushort)values.Length);
            foreach (var value in values)
                PackString(value);
        }
    }
}
