// Stand-in for the Photon client library (ExitGames.Client.Photon): Hashtable, OperationResponse,
// PhotonPeer.RegisterType, Protocol (big-endian number packing) and ErrorCode, written from the
// calls in src/. Photon's cloud is the server stand-in's (see PhotonNetwork): the peer writes each
// value sent there as JSON that keeps its type (["i", 5], ["V", x, y, z], a registered type's
// bytes as ["c", code, base64], ...), and reads it back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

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

	// The reply to a web RPC; the game makes none, so nothing in it is read.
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

		// A value as it goes on the wire: null, a bool and a string as they are; an enum as its number.
		internal static object Write(object value)
		{
			if (value == null || value is bool || value is string) return value;
			if (value is Enum) return Write(Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())));
			if (value is byte) return new List<object> { "b", value };
			if (value is short) return new List<object> { "h", value };
			if (value is int) return new List<object> { "i", value };
			if (value is long) return new List<object> { "l", value };
			if (value is float) return new List<object> { "f", value };
			if (value is double) return new List<object> { "d", value };
			if (value is Vector3) {
				var v = (Vector3)value;
				return new List<object> { "V", v.x, v.y, v.z };
			}
			if (value is byte[]) return new List<object> { "B", Convert.ToBase64String((byte[])value) };
			if (value is Hashtable) return new List<object> { "H", Write((Hashtable)value) };
			if (value is Array) {
				var list = new List<object> { "A", value.GetType().GetElementType().FullName };
				list.AddRange(((Array)value).Cast<object>().Select(Write));
				return list;
			}
			byte code;
			if (!TypeCodes.TryGetValue(value.GetType(), out code)) throw new NotSupportedException("Photon cannot send a " + value.GetType());
			using (var stream = new MemoryStream()) {
				Serializers[code].Key(stream, value);
				return new List<object> { "c", code, Convert.ToBase64String(stream.ToArray()) };
			}
		}

		// A property table on the wire: each key written as JSON, with its value (null removes it).
		internal static Dictionary<string, object> Write(Hashtable table)
		{
			var written = new Dictionary<string, object>();
			if (table != null) foreach (var pair in table) written[MiniJSON.Json.Serialize(Write(pair.Key))] = Write(pair.Value);
			return written;
		}

		internal static object Read(object value)
		{
			var list = value as List<object>;
			if (list == null) return value;
			switch ((string)list[0]) {
			case "b": return Convert.ToByte(list[1]);
			case "h": return Convert.ToInt16(list[1]);
			case "i": return Convert.ToInt32(list[1]);
			case "l": return Convert.ToInt64(list[1]);
			case "f": return Convert.ToSingle(list[1]);
			case "d": return Convert.ToDouble(list[1]);
			case "V": return new Vector3(Convert.ToSingle(list[1]), Convert.ToSingle(list[2]), Convert.ToSingle(list[3]));
			case "B": return Convert.FromBase64String((string)list[1]);
			case "H": return Read((Dictionary<string, object>)list[1]);
			case "A": {
				Type type = Type.GetType((string)list[1]) ?? typeof(PhotonPeer).Assembly.GetType((string)list[1]);
				Array array = Array.CreateInstance(type, list.Count - 2);
				for (int i = 2; i < list.Count; i++) array.SetValue(Read(list[i]), i - 2);
				return array;
			}
			default: {
				byte[] data = Convert.FromBase64String((string)list[2]);
				using (var stream = new MemoryStream(data)) return Serializers[Convert.ToByte(list[1])].Value(stream, (short)data.Length);
			}
			}
		}

		internal static Hashtable Read(Dictionary<string, object> table)
		{
			var read = new Hashtable();
			foreach (var pair in table) read[Read(MiniJSON.Json.Deserialize(pair.Key))] = Read(pair.Value);
			return read;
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
