// Stand-in for MsgPack.Cli (namespace MsgPack): the Packer / Unpacker / MessagePackObject members
// the game's serializer calls. The wire format is written and read by the MessagePack package's
// MessagePackWriter / MessagePackReader.
using System;
using System.Buffers;
using System.IO;
using MessagePack;

namespace MsgPack
{
	/// <summary>One value read by Unpacker.Read: a scalar, or the entry count of an array or map header.</summary>
	public struct MessagePackObject
	{
		readonly object m_value;

		public MessagePackObject(object value) { m_value = value; }

		public bool IsNil { get { return m_value == null; } }

		/// <summary>
		/// A nil value gives 0 here through Convert.ToInt64, whereas MsgPack.Cli's AsInt64 throws
		/// InvalidOperationException for nil.
		/// </summary>
		public long AsInt64() { return Convert.ToInt64(m_value); }
	}

	/// <summary>Writes MessagePack values to a stream.</summary>
	public class Packer
	{
		readonly Stream m_stream;
		readonly ArrayBufferWriter<byte> m_buffer = new ArrayBufferWriter<byte>();

		Packer(Stream stream) { m_stream = stream; }

		public static Packer Create(Stream stream) { return new Packer(stream); }

		delegate void WriteAction(ref MessagePackWriter writer);

		Packer Write(WriteAction action)
		{
			m_buffer.Clear();
			var writer = new MessagePackWriter(m_buffer);
			action(ref writer);
			writer.Flush();
			m_stream.Write(m_buffer.WrittenSpan);
			return this;
		}

		public Packer PackMapHeader(int count) { return Write((ref MessagePackWriter w) => w.WriteMapHeader(count)); }
		public Packer PackArrayHeader(int count) { return Write((ref MessagePackWriter w) => w.WriteArrayHeader(count)); }
		public Packer PackNull() { return Write((ref MessagePackWriter w) => w.WriteNil()); }
		public Packer PackString(string value)
		{
			return Write((ref MessagePackWriter w) => { if (value == null) w.WriteNil(); else w.Write(value); });
		}
		public Packer Pack(ulong value) { return Write((ref MessagePackWriter w) => w.Write(value)); }
		public Packer Pack(long value) { return Write((ref MessagePackWriter w) => w.Write(value)); }
		public Packer Pack(int value) { return Write((ref MessagePackWriter w) => w.Write(value)); }
		public Packer Pack(bool value) { return Write((ref MessagePackWriter w) => w.Write(value)); }
		public Packer Pack(float value) { return Write((ref MessagePackWriter w) => w.Write(value)); }
		public Packer Pack(ulong? value) { return value.HasValue ? Pack(value.Value) : PackNull(); }
		public Packer Pack(long? value) { return value.HasValue ? Pack(value.Value) : PackNull(); }
		public Packer Pack(int? value) { return value.HasValue ? Pack(value.Value) : PackNull(); }
		public Packer Pack(bool? value) { return value.HasValue ? Pack(value.Value) : PackNull(); }
		public Packer Pack(float? value) { return value.HasValue ? Pack(value.Value) : PackNull(); }
	}

	/// <summary>Reads MessagePack values from a stream, one at a time.</summary>
	public class Unpacker
	{
		readonly ReadOnlySequence<byte> m_data;
		long m_position;

		Unpacker(byte[] data) { m_data = new ReadOnlySequence<byte>(data); }

		public static Unpacker Create(Stream stream)
		{
			// The whole stream is read up front, so Create does not return until the stream ends;
			// MsgPack.Cli's unpacker reads from the stream only as values are asked for.
			var memory = new MemoryStream();
			stream.CopyTo(memory);
			return new Unpacker(memory.ToArray());
		}

		/// <summary>The value the last Read took: a scalar, or the entry count of a header.</summary>
		public MessagePackObject LastReadData { get; private set; }

		delegate T ReadFunc<T>(ref MessagePackReader reader);

		T Next<T>(ReadFunc<T> read)
		{
			var reader = new MessagePackReader(m_data.Slice(m_position));
			T value = read(ref reader);
			m_position += reader.Consumed;
			return value;
		}

		/// <summary>Reads the next value, or only the header of an array or map; false at the end of the data.</summary>
		public bool Read()
		{
			if (m_position >= m_data.Length)
			{
				return false;
			}
			LastReadData = new MessagePackObject(Next((ref MessagePackReader r) =>
			{
				switch (r.NextMessagePackType)
				{
					case MessagePackType.Nil: r.ReadNil(); return null;
					case MessagePackType.Array: return (object)(long)r.ReadArrayHeader();
					case MessagePackType.Map: return (object)(long)r.ReadMapHeader();
					case MessagePackType.Integer: return r.NextCode == MessagePackCode.UInt64 ? (object)r.ReadUInt64() : r.ReadInt64();
					case MessagePackType.Boolean: return r.ReadBoolean();
					case MessagePackType.Float: return r.NextCode == MessagePackCode.Float32 ? (object)r.ReadSingle() : r.ReadDouble();
					case MessagePackType.String: return r.ReadString();
					case MessagePackType.Binary: return r.ReadBytes().GetValueOrDefault().ToArray();
					default: r.Skip(); return null;
				}
			}));
			return true;
		}

		/// <summary>Skips the next value with everything nested in it.</summary>
		public void Skip()
		{
			Next((ref MessagePackReader r) => { r.Skip(); return 0; });
		}

		/// <summary>
		/// At the end of the data this method and the ReadXxx methods below throw from
		/// MessagePackReader instead of returning false as MsgPack.Cli's do.
		/// </summary>
		public bool ReadString(out string result)
		{
			result = Next((ref MessagePackReader r) => r.ReadString());
			return true;
		}
		public bool ReadUInt64(out ulong result) { result = Next((ref MessagePackReader r) => r.ReadUInt64()); return true; }
		public bool ReadInt64(out long result) { result = Next((ref MessagePackReader r) => r.ReadInt64()); return true; }
		public bool ReadInt32(out int result) { result = Next((ref MessagePackReader r) => r.ReadInt32()); return true; }
		public bool ReadSingle(out float result) { result = Next((ref MessagePackReader r) => r.ReadSingle()); return true; }
		public bool ReadBoolean(out bool result) { result = Next((ref MessagePackReader r) => r.ReadBoolean()); return true; }

		public bool ReadNullableUInt64(out ulong? result) { result = Next((ref MessagePackReader r) => r.TryReadNil() ? (ulong?)null : r.ReadUInt64()); return true; }
		public bool ReadNullableInt64(out long? result) { result = Next((ref MessagePackReader r) => r.TryReadNil() ? (long?)null : r.ReadInt64()); return true; }
		public bool ReadNullableInt32(out int? result) { result = Next((ref MessagePackReader r) => r.TryReadNil() ? (int?)null : r.ReadInt32()); return true; }
		public bool ReadNullableSingle(out float? result) { result = Next((ref MessagePackReader r) => r.TryReadNil() ? (float?)null : r.ReadSingle()); return true; }
		public bool ReadNullableBoolean(out bool? result) { result = Next((ref MessagePackReader r) => r.TryReadNil() ? (bool?)null : r.ReadBoolean()); return true; }
	}
}
