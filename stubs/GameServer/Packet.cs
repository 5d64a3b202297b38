// The game's packet format on the server's side, read and written with NetworkManager's own encoder and decoder.
using System.Collections.Generic;
using System.IO;
using NetworkExtentions;

namespace GameServer
{
	public static class Packet
	{
		// A NetworkManager kept out of any scene: only its EncodePacket and DecodePacket are used.
		internal static readonly NetworkManager Codec = new NetworkManager();

		// The reply to a call: one value, encoded by the game's encoder, with its numbers in the reply's tags.
		public static byte[] Reply(string function, object value)
		{
			string name;
			byte[] head;
			List<byte[]> values = Split(Codec.EncodePacket(function, new object[] { value }), out name, out head);
			return Join(head, values);
		}

		internal static byte[] Join(byte[] head, List<byte[]> values)
		{
			using (BinaryWriter w = new BinaryWriter(new MemoryStream()))
			{
				w.Write(head);
				Varint(w, values.Count);
				foreach (byte[] v in values)
					w.Write(v);
				return ((MemoryStream)w.BaseStream).ToArray();
			}
		}

		// Cuts a packet into its head (marker, function name, type table) and its values. The values are
		// rewritten on the way as the game's decoder wants them: integers as IntegerPos/IntegerNeg varints
		// and floats as Float, since it refuses the fixed-width tags that its encoder writes.
		internal static List<byte[]> Split(byte[] packet, out string function, out byte[] head)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(packet));
			if (r.ReadByte() != 'J' || r.ReadByte() != 0xBE)
				throw new InvalidDataException("not a game packet");
			using (BinaryWriter h = new BinaryWriter(new MemoryStream()))
			{
				h.Write((byte)'J');
				h.Write((byte)0xBE);
				function = r.ReadString();
				h.Write(function);
				long types = r.Read7BitEncodedInt();
				Varint(h, types);
				for (long i = 0; i < types; i++)
					h.Write(r.ReadString());
				head = ((MemoryStream)h.BaseStream).ToArray();
			}
			List<byte[]> values = new List<byte[]>();
			for (long n = r.Read7BitEncodedInt(); n > 0; n--)
			{
				using (BinaryWriter w = new BinaryWriter(new MemoryStream()))
				{
					Value(r, w);
					values.Add(((MemoryStream)w.BaseStream).ToArray());
				}
			}
			return values;
		}

		static void Value(BinaryReader r, BinaryWriter w)
		{
			long tag = r.Read7BitEncodedInt();
			switch (tag)
			{
				case 1: Varint(w, 1); break;
				case 2: Varint(w, 2); w.Write(r.ReadBoolean()); break;
				case 3: Integer(w, r.ReadByte()); break;
				case 4: Integer(w, r.ReadInt16()); break;
				case 5: Integer(w, r.ReadInt32()); break;
				case 6: Integer(w, r.ReadInt64()); break;
				case 7: Varint(w, 22); w.Write((double)r.ReadSingle()); break;
				case 8: Varint(w, 22); w.Write(r.ReadDouble()); break;
				case 10: Varint(w, 10); w.Write(r.ReadString()); break;
				case 11:
				case 12:
					long count = r.Read7BitEncodedInt();
					Varint(w, tag);
					Varint(w, count);
					for (long i = tag == 12 ? count * 2 : count; i > 0; i--)
						Value(r, w);
					break;
				default:
					if (tag < 32)
						throw new InvalidDataException("value type " + tag + " has no reply form");
					long fields = r.Read7BitEncodedInt();
					Varint(w, tag);
					Varint(w, fields);
					for (long i = 0; i < fields; i++)
						Value(r, w);
					break;
			}
		}

		static void Integer(BinaryWriter w, long value)
		{
			Varint(w, value < 0 ? 21 : 20);
			Varint(w, value < 0 ? -value : value);
		}

		// Seven bits at a time, low bits first, up to 64 bits: the form the game's Read7BitEncodedInt reads.
		static void Varint(BinaryWriter w, long value)
		{
			ulong v = (ulong)value;
			while (v >= 0x80)
			{
				w.Write((byte)(v | 0x80));
				v >>= 7;
			}
			w.Write((byte)v);
		}
	}

	// One call as the game sends it: the function, then the session key, the sequence number and the arguments.
	public class Call
	{
		public readonly string Function;
		readonly byte[] head;
		readonly List<byte[]> values;

		public Call(byte[] packet)
		{
			values = Packet.Split(packet, out Function, out head);
		}

		public string SessionKey { get { return Value<string>(0); } }
		public int Sequence { get { return Value<int>(1); } }

		// Argument i decoded by the game's decoder into T, as a reply of that type would be.
		public T Arg<T>(int i)
		{
			return Value<T>(i + 2);
		}

		T Value<T>(int i)
		{
			return (T)Packet.Codec.DecodePacket(Packet.Join(head, values.GetRange(i, 1)), typeof(T));
		}
	}
}
