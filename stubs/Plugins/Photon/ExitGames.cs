// Stand-in for the Photon client library (ExitGames.Client.Photon): Hashtable, OperationResponse,
// PhotonPeer.RegisterType, Protocol (big-endian number packing) and ErrorCode, written from the
// calls in src/. There is no Photon server: the room runs in this process (see PhotonNetwork).
using System;
using System.Collections.Generic;
using System.IO;

namespace ExitGames.Client.Photon
{
	// Photon's property table: a Dictionary whose indexer answers null for a missing key.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object value; return TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}
	}

	// The reply to a web RPC; this in-process room makes none, so nothing in it is read.
	public class OperationResponse
	{
	}

	public delegate short SerializeStreamMethod(MemoryStream outStream, object customObject);

	public delegate object DeserializeStreamMethod(MemoryStream inStream, short length);

	public class PhotonPeer
	{
		internal static readonly Dictionary<Type, byte> TypeCodes = new Dictionary<Type, byte>();
		internal static readonly Dictionary<byte, KeyValuePair<SerializeStreamMethod, DeserializeStreamMethod>> Serializers = new Dictionary<byte, KeyValuePair<SerializeStreamMethod, DeserializeStreamMethod>>();

		// Registers a custom type for RPC parameters; false if the type or code is taken.
		public static bool RegisterType(Type customType, byte code, SerializeStreamMethod serializeMethod, DeserializeStreamMethod constructor)
		{
			if (TypeCodes.ContainsKey(customType) || Serializers.ContainsKey(code)) return false;
			TypeCodes[customType] = code;
			Serializers[code] = new KeyValuePair<SerializeStreamMethod, DeserializeStreamMethod>(serializeMethod, constructor);
			return true;
		}
	}

	public static class ErrorCode
	{
		public const int GameIdAlreadyExists = 1;
		public const int GameFull = 2;
		public const int GameClosed = 3;
		public const int GameDoesNotExist = 4;
		public const int NoRandomMatchFound = 5;
	}

	// Packs numbers big-endian into a byte array at index and moves index past them.
	public static class Protocol
	{
		static void write(byte[] bytes, ulong value, int size, ref int index)
		{
			for (int i = size - 1; i >= 0; i--) bytes[index++] = (byte)(value >> (8 * i));
		}

		static ulong read(byte[] bytes, int size, ref int index)
		{
			ulong value = 0;
			for (int i = 0; i < size; i++) value = (value << 8) | bytes[index++];
			return value;
		}

		public static void Serialize(short value, byte[] target, ref int targetOffset) { write(target, (ushort)value, 2, ref targetOffset); }
		public static void Serialize(int value, byte[] target, ref int targetOffset) { write(target, (uint)value, 4, ref targetOffset); }
		public static void Serialize(float value, byte[] target, ref int targetOffset) { write(target, (uint)BitConverter.SingleToInt32Bits(value), 4, ref targetOffset); }

		public static void Deserialize(out short value, byte[] source, ref int offset) { value = (short)read(source, 2, ref offset); }
		public static void Deserialize(out int value, byte[] source, ref int offset) { value = (int)read(source, 4, ref offset); }
		public static void Deserialize(out float value, byte[] source, ref int offset) { value = BitConverter.Int32BitsToSingle((int)read(source, 4, ref offset)); }
	}
}
