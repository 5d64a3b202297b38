/*
 * Reads and writes integers in a 7-bit variable-length format: each byte carries seven value bits,
 * lowest group first, and a set high bit means another byte follows.
 */
using System;
using System.IO;

namespace NetworkExtentions
{
	public static class NetworkExtentions
	{
		public static long Read7BitEncodedInt(this BinaryReader reader)
		{
			long value = 0;
			for(int count = 0; count < sizeof(Int64) * 8; count += 7)
			{
				var b = reader.ReadByte();
				value |= ((long)(b & (0x7F)) << (count % 64));
				if((b & 0x80) == 0) return value;
			}
			throw new System.FormatException("Invalid Format");
		}

		public static void Write7BitEncodedInt(this BinaryWriter writer, int value)
		{
			uint v = (uint)value;
			// Example: 300 writes 0xAC (low seven bits plus the continue flag), then 0x02.
			while(v >= 0x80)
			{
				writer.Write((byte)(v | 0x80));
				v >>= 7;
			}
			writer.Write((byte)v);
		}
	}
}
