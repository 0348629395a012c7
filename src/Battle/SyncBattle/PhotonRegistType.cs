/*
 * Converts battle sync values and custom types to and from a flat byte stream for Photon.
 * Primitive helpers write each value into a MemoryStream and return the bytes written: 2 for bool
 * and Int16, 4 for float and int, 8 for double, 12 for Vector3, and 4 plus the UTF-8 length for a
 * string. Each Serialize method for a composite type calls these helpers in sequence and sums
 * their counts into an Int16 length. Each Deserialize method reads primitives back from the
 * current stream position, with no field tags or names, so writer and reader must agree on the
 * sequence. Static scratch arrays, one per primitive type, are used under lock, and the string and
 * list count prefixes are checked against the bytes still left.
 */
using ExitGames.Client.Photon;
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Sisters;
using BattleModel;
using DataModel;
using Battle.SyncBattle.Core.Command;

namespace Battle.SyncBattle
{
    /// <summary>
    /// PhotonRegisterType：カスタムデータ型の登録
    /// </summary>
    public static class PhotonRegistType
    {
        /// <summary>
        /// Boolのバイト配列長
        /// </summary>
        public static readonly Int16 BooleanbyteLength = 2;
        /// <summary>
        /// Boolのバイト配列
        /// </summary>
        private static readonly byte[] memBoolean = new byte[BooleanbyteLength];

        /// <summary>
        /// Int16のバイト配列長
        /// </summary>
        public static readonly Int16 Int16byteLength = 2;
        /// <summary>
        /// Int16のバイト配列
        /// </summary>
        private static readonly byte[] memInt16 = new byte[Int16byteLength];

        /// <summary>
        /// Singleのバイト配列長
        /// </summary>
        public static readonly Int16 SinglebyteLength = 4;
        /// <summary>
        /// Singleのバイト配列
        /// </summary>
        private static readonly byte[] memSingle = new byte[SinglebyteLength];

        /// <summary>
        /// Doubleのバイト配列長
        /// </summary>
        public static readonly Int16 DoublebyteLength = 8;
        /// <summary>
        /// Doubleのバイト配列
        /// </summary>
        private static readonly byte[] memDouble = new byte[DoublebyteLength];

        /// <summary>
        /// Int32のバイト配列長
        /// </summary>
        public static readonly Int16 Int32byteLength = 4;
        /// <summary>
        /// Int32のバイト配列
        /// </summary>
        private static readonly byte[] memInt32 = new byte[Int32byteLength];

        /// <summary>
        /// Vector3のバイト配列長
        /// </summary>
        public static readonly Int16 Vector3ByteLength = 12;
        /// <summary>
        /// Vector3のバイト配列
        /// </summary>
        private static readonly byte[] memVector3 = new byte[Vector3ByteLength];

        /// <summary>
        /// AddEffectSkillをシリアライズする
        /// </summary>
        public static Int16 SerializeAddEffectSkill(MemoryStream outStream, object customObject)
        {
            var addEffectSkill = (DataModel.AddEffectSkill)customObject;

            // Layout: five Int32 fields, a float, a 2-byte bool, then an Int32 count followed by
            // that many Int32 target types. With three targets this is 5*4 + 4 + 2 + 4 + 3*4 = 42
            // bytes.
            Int16 length = 0;
            // Enums go out as their Int32 value and are cast back on the reading side, so both
            // peers must use the same numeric values for each member.
            length += SerializeInt32(outStream, (int)addEffectSkill.AddEffectTarget);
            length += SerializeInt32(outStream, (int)addEffectSkill.BuffEffectType);
            length += SerializeInt32(outStream, addEffectSkill.Rate);
            length += SerializeInt32(outStream, addEffectSkill.AddEffectValue);
            length += SerializeInt32(outStream, addEffectSkill.AddEffectTime);
            length += SerializeSingle(outStream, addEffectSkill.TimeLimit);
            length += SerializeBool(outStream, addEffectSkill.IsInfinity);

            // リストを送る場合はリストサイズから渡す
            if (addEffectSkill.TargetTypes == null)
            {
                // A null list is written as count 0, so the reader rebuilds it as an empty list
                // rather than null.
                length += SerializeInt32(outStream, 0);
            }
            else
            {
                length += SerializeInt32(outStream, addEffectSkill.TargetTypes.Count);
                // size is captured once, so the loop writes exactly the number of elements
                // announced in the count prefix.
                for (int i = 0, size = addEffectSkill.TargetTypes.Count; i < size; i++)
                {
                    length += SerializeInt32(outStream, (int)addEffectSkill.TargetTypes[i]);
                }
            }

            return length;
        }

        /// <summary>
        /// AddEffectSkillデシリアライズする
        /// </summary>
        public static AddEffectSkill DeserializeAddEffectSkill(MemoryStream inStream, Int16 length)
        {
            // Reads the fixed part as five Int32, one float and one bool, the same sequence of
            // types that SerializeAddEffectSkill writes.
            var target = (SkillStateChangeTarget)DeserializeInt32(inStream);
            var type = (SkillEffectType)DeserializeInt32(inStream);
            var value = DeserializeInt32(inStream);
            var time = DeserializeInt32(inStream);
            var rate = DeserializeInt32(inStream);
            var timeLimit = DeserializeSingle(inStream);
            var isInfinity = DeserializeBool(inStream);
            var count = DeserializeInt32(inStream);
            // Rejects a negative count, or one that needs more Int32s than the stream still holds.
            // With 20 bytes left, the largest accepted count is 20 / 4 = 5, so a corrupt count
            // cannot force a huge list allocation.
            if (count < 0 || count > (inStream.Length - inStream.Position) / Int32byteLength)
            {
                throw new InvalidDataException("Invalid list count: " + count);
            }

            // リストを送る場合はリストサイズから渡す
            var ApplicableTargetTypes = new System.Collections.Generic.List<SkillTargetType>(count);
            // Each element consumes 4 bytes, and the check above guarantees that the stream holds
            // enough of them for count iterations.
            for (int i = 0; i < count; i++)
            {
                ApplicableTargetTypes.Add((SkillTargetType)DeserializeInt32(inStream));
            }
            return new AddEffectSkill(target, type, value, time, rate, timeLimit, isInfinity, ApplicableTargetTypes, null);
        }

        /// <summary>
        /// Boolをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="value">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeBool(MemoryStream outStream, bool value)
        {
            // index restarts at 0 on every call, so the encoded value always sits at the head of
            // the scratch array.
            int index = 0;

            // The lock stops another thread from refilling the shared memBoolean array between the
            // encode and the stream write.
            lock (memBoolean)
            {
                var bytes = memBoolean;
                // Convert.ToInt16 maps true to 1 and false to 0. Protocol.Serialize then writes
                // that short into the 2-byte scratch array.
                Protocol.Serialize(Convert.ToInt16(value), bytes, ref index);
                outStream.Write(bytes, 0, BooleanbyteLength);
            }
            // The return is always 2, the fixed width of a bool on the wire, whatever the value.
            return BooleanbyteLength;
        }

        /// <summary>
        /// Boolをデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <returns>デシリアライズした値</returns>
        public static bool DeserializeBool(MemoryStream inStream)
        {
            short value;
            lock (memBoolean)
            {
                // Reads 2 bytes at the stream's current position and advances it. The lock covers
                // both this read and the decode, so another caller cannot overwrite the buffer in
                // between.
                inStream.Read(memBoolean, 0, BooleanbyteLength);
                int index = 0;
                Protocol.Deserialize(out value, memBoolean, ref index);
            }

            // Any non-zero short reads back as true, for example 1 or 256; only 0 gives false.
            return Convert.ToBoolean(value);
        }

        /// <summary>
        /// Int16をシリアライズする
        /// https://doc.photonengine.com/ja-jp/pun/current/manual/custom-type-serialization
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="value">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeInt16(System.IO.MemoryStream outStream, Int16 value)
        {
            int index = 0;

            lock (memInt16)
            {
                byte[] bytes = memInt16;
                // Protocol.Serialize advances index past the 2 bytes it wrote. The method discards
                // index afterwards and writes the fixed Int16byteLength.
                Protocol.Serialize(value, bytes, ref index);
                outStream.Write(bytes, 0, Int16byteLength);
            }
            return Int16byteLength;
        }

        /// <summary>
        /// Int16をデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <returns>デシリアライズした値</returns>
        public static Int16 DeserializeInt16(System.IO.MemoryStream inStream)
        {
            Int16 value;
            lock (memInt16)
            {
                // Consecutive Deserialize calls walk the stream forward, so field order here
                // depends entirely on call order.
                inStream.Read(memInt16, 0, Int16byteLength);
                int index = 0;
                Protocol.Deserialize(out value, memInt16, ref index);
            }

            return value;
        }

        /// <summary>
        /// Singleをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="value">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeSingle(MemoryStream outStream, float value)
        {
            int index = 0;

            lock (memSingle)
            {
                var bytes = memSingle;
                // Encodes the float into the 4-byte memSingle, and then exactly those 4 bytes are
                // copied to the stream.
                Protocol.Serialize(value, bytes, ref index);
                outStream.Write(bytes, 0, SinglebyteLength);
            }
            return SinglebyteLength;
        }

        /// <summary>
        /// Singleをデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <returns>デシリアライズした値</returns>
        public static Single DeserializeSingle(MemoryStream inStream)
        {
            float value;
            lock (memSingle)
            {
                // Reads 4 bytes from the current position, which moves the stream on to the next
                // field.
                inStream.Read(memSingle, 0, SinglebyteLength);
                int index = 0;
                Protocol.Deserialize(out value, memSingle, ref index);
            }

            return value;
        }

        /// <summary>
        /// Doubleをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="value">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeDouble(System.IO.MemoryStream outStream, double value)
        {
            lock (memDouble)
            {
                byte[] bytes = memDouble;
                bytes = BitConverter.GetBytes(value);
                outStream.Write(bytes, 0, DoublebyteLength);
            }
            return DoublebyteLength;
        }

        /// <summary>
        /// Doubleをデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <returns>デシリアライズした値</returns>
        public static double DeserializeDouble(System.IO.MemoryStream inStream)
        {
            double value;
            lock (memDouble)
            {
                inStream.Read(memDouble, 0, DoublebyteLength);
                // Decodes from offset 0 of the 8 bytes just read, the inverse of the BitConverter
                // encoding in SerializeDouble.
                value = BitConverter.ToDouble(memDouble, 0);
            }

            return value;
        }

        /// <summary>
        /// Int32をシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="value">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeInt32(System.IO.MemoryStream outStream, int value)
        {
            int index = 0;

            lock (memInt32)
            {
                byte[] bytes = memInt32;
                // Every count, enum value and ID in the composite serializers passes through this
                // 4-byte encoding, including the string length prefix.
                Protocol.Serialize(value, bytes, ref index);
                outStream.Write(bytes, 0, Int32byteLength);
            }
            return Int32byteLength;
        }

        /// <summary>
        /// Int32をデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <returns>デシリアライズした値</returns>
        public static Int32 DeserializeInt32(System.IO.MemoryStream inStream)
        {
            int value;
            lock (memInt32)
            {
                // Reads exactly 4 bytes, so the Int32 fields of a composite type must be read in
                // the same order they were written.
                inStream.Read(memInt32, 0, Int32byteLength);
                int index = 0;
                Protocol.Deserialize(out value, memInt32, ref index);
            }

            return value;
        }

        /// <summary>
        /// Stringをシリアライズ
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="value">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeString(System.IO.MemoryStream outStream, string value)
        {
            var encoding = Encoding.UTF8;

            // value must not be null, because Encoding.GetBytes throws ArgumentNullException for a
            // null string.
            var bytes = encoding.GetBytes(value);
            // The prefix is a byte count, not a character count: "abc" gives 3, while three
            // characters that each need 3 UTF-8 bytes give 9.
            Int32 byteCount = encoding.GetByteCount(value);

            // 文字列サイズ分のバイトもシリアライズ
            Int32 sizeLength = SerializeInt32(outStream, byteCount);
            outStream.Write(bytes, 0, byteCount);

            // The total is the 4-byte prefix plus the text; for "abc" that is 4 + 3 = 7.
            return (Int16)(byteCount + sizeLength);
        }

        /// <summary>
        /// Stringをデシリアライズ
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <returns>デシリアライズした値</returns>
        public static string DeserializeString(System.IO.MemoryStream inStream)
        {
            Int32 size = DeserializeInt32(inStream);
            // Rejects a negative size, or one larger than the bytes left after the prefix. With 10
            // bytes remaining, sizes 0 to 10 pass and 11 throws InvalidDataException.
            if (size < 0 || size > inStream.Length - inStream.Position)
            {
                throw new InvalidDataException("Invalid string length: " + size);
            }

            // An empty string arrives as size 0 and decodes to an empty string.
            var bytes = new Byte[size];

            inStream.Read(bytes, 0, size);

            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Vector3をシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="value">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeVector3(System.IO.MemoryStream outStream, Vector3 value)
        {
            int index = 0;

            lock (memVector3)
            {
                byte[] bytes = memVector3;
                // x, y and z are packed in that order at offsets 0, 4 and 8 of the 12-byte buffer,
                // with index carrying the offset from one call to the next.
                Protocol.Serialize(value.x, bytes, ref index);
                Protocol.Serialize(value.y, bytes, ref index);
                Protocol.Serialize(value.z, bytes, ref index);
                outStream.Write(bytes, 0, Vector3ByteLength);
            }
            return Vector3ByteLength;
        }

        /// <summary>
        /// Vector3をデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <returns>デシリアライズした値</returns>
        public static Vector3 DeserializeVector3(System.IO.MemoryStream inStream)
        {
            var value = new Vector3();
            lock (memVector3)
            {
                inStream.Read(memVector3, 0, Vector3ByteLength);
                int index = 0;
                // Components are read back in the same x, y, z order, and index advances 4 bytes
                // per component.
                Protocol.Deserialize(out value.x, memVector3, ref index);
                Protocol.Deserialize(out value.y, memVector3, ref index);
                Protocol.Deserialize(out value.z, memVector3, ref index);
            }

            return value;
        }

        /// <summary>
        /// SyncBattalionParamをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="customObject">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeSyncBattalionParam(MemoryStream outStream, object customObject)
        {
            var syncBarrageParam = (SyncBattalionParam)customObject;

            Int16 length = 0;
            // The record is two Int32s, 8 bytes in total: GroupID, then BR.
            length += SerializeInt32(outStream, syncBarrageParam.GroupID);
            length += SerializeInt32(outStream, syncBarrageParam.BR);

            return length;
        }

        /// <summary>
        /// SyncBattalionParamデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="length">デシリアライズする値長さ</param>
        /// <returns>デシリアライズした値</returns>
        public static object DeserializeSyncBattalionParam(MemoryStream inStream, Int16 length)
        {
            // groupID is read before br, matching the write order and the constructor's parameter
            // order.
            int groupID = DeserializeInt32(inStream);
            int br = DeserializeInt32(inStream);

            return new SyncBattalionParam(groupID, br);
        }

        /// <summary>
        /// SyncResourceLandをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="customObject">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeSyncResourceLandParam(MemoryStream outStream, object customObject)
        {
            var SyncResourceLandParam = (SyncResourceLandParam)customObject;

            // Layout: length-prefixed model key, Int32 placement index, 12-byte position, bool,
            // Int32 amount, bool. With a 5-byte key this is (4+5) + 4 + 12 + 2 + 4 + 2 = 33 bytes.
            Int16 length = 0;
            length += SerializeString(outStream, SyncResourceLandParam.ModelKey);
            length += SerializeInt32(outStream, SyncResourceLandParam.PlacementIndex);
            length += SerializeVector3(outStream, SyncResourceLandParam.Position);
            length += SerializeBool(outStream, SyncResourceLandParam.InitialPlacement);
            length += SerializeInt32(outStream, SyncResourceLandParam.ResourceAmount);
            length += SerializeBool(outStream, SyncResourceLandParam.CanHarvest);

            return length;
        }

        /// <summary>
        /// SyncResourceLandデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="length">デシリアライズする値長さ</param>
        /// <returns>デシリアライズした値</returns>
        public static object DeserializeSyncResourceLandParam(MemoryStream inStream, Int16 length)
        {
            // The model key has variable length, so later fields have no fixed offset and can only
            // be reached by reading in sequence.
            string modelKey = DeserializeString(inStream);
            var placementIndex = DeserializeInt32(inStream);
            Vector3 position = DeserializeVector3(inStream);
            var initialPlacement = DeserializeBool(inStream);
            var resourceAmount = DeserializeInt32(inStream);
            var canHarvest = DeserializeBool(inStream);

            return new SyncResourceLandParam(modelKey, placementIndex, position, initialPlacement, resourceAmount, canHarvest);
        }

        /// <summary>
        /// SyncBuildingをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="customObject">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeSyncBuildingParam(MemoryStream outStream, object customObject)
        {
            var SyncBuildingParam = (SyncBuildingParam)customObject;

            Int16 length = 0;
            // BuildingType and Status go out as Int32. The reader hands them to the
            // SyncBuildingParam constructor, which takes ints and casts them back.
            length += SerializeInt32(outStream, SyncBuildingParam.GroupID);
            length += SerializeString(outStream, SyncBuildingParam.ModelKey);
            length += SerializeInt32(outStream, (int)SyncBuildingParam.BuildingType);
            length += SerializeInt32(outStream, (int)SyncBuildingParam.Status);
            length += SerializeBool(outStream, SyncBuildingParam.IsInitialPlacement);
            length += SerializeSingle(outStream, SyncBuildingParam.BuildTimeLimitCounter);
            length += SerializeInt32(outStream, SyncBuildingParam.HP);
            length += SerializeSingle(outStream, SyncBuildingParam.LastAttackElapsedTime);
            length += SerializeVector3(outStream, SyncBuildingParam.Position);
            // ProductionModelKey is written last and, like ModelKey, must be non-null for
            // SerializeString.
            length += SerializeString(outStream, SyncBuildingParam.ProductionModelKey);
            return length;
        }

        /// <summary>
        /// SyncBuildingデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="length">デシリアライズする値長さ</param>
        /// <returns>デシリアライズした値</returns>
        public static object DeserializeSyncBuildingParam(MemoryStream inStream, Int16 length)
        {
            int groupId = DeserializeInt32(inStream);
            string modelKey = DeserializeString(inStream);
            // Type and status are kept as plain ints at this point; the enum casts happen inside
            // the SyncBuildingParam constructor.
            int buildingType = DeserializeInt32(inStream);
            int status = DeserializeInt32(inStream);
            bool isInitialPlacement = DeserializeBool(inStream);
            float buildTimeLimit = DeserializeSingle(inStream);
            int hp = DeserializeInt32(inStream);
            float lastAttackElapsedTime = DeserializeSingle(inStream);
            Vector3 position = DeserializeVector3(inStream);
            string productionModelKey = DeserializeString(inStream);

            return new SyncBuildingParam(groupId,
                modelKey,
                buildingType,
                status,
                isInitialPlacement,
                buildTimeLimit,
                hp,
                lastAttackElapsedTime,
                position,
                productionModelKey);
        }

        /// <summary>
        /// SyncHeroParamをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="customObject">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeSyncHeroParam(MemoryStream outStream, object customObject)
        {
            var syncHeroParam = (SyncHeroParam)customObject;

            Int16 length = 0;
            // Eleven fields in constructor order. With a 4-byte model key the record is 4 + (4+4)
            // + 4 + 4 + 4 + 4 + 12 + 12 + 2 + 2 + 4 = 60 bytes.
            length += SerializeInt32(outStream, syncHeroParam.GroupID);
            length += SerializeString(outStream, syncHeroParam.ModelKey);
            length += SerializeSingle(outStream, syncHeroParam.SortieTimeLimitCounter);
            length += SerializeSingle(outStream, syncHeroParam.RespawnTimeLimitCounter);
            length += SerializeInt32(outStream, syncHeroParam.HP);
            length += SerializeSingle(outStream, syncHeroParam.LastAttackElapsedTime);
            length += SerializeVector3(outStream, syncHeroParam.Position);
            length += SerializeVector3(outStream, syncHeroParam.TargetPosition);
            length += SerializeBool(outStream, syncHeroParam.IsWaiting);
            length += SerializeBool(outStream, syncHeroParam.IsSortie);
            length += SerializeInt32(outStream, syncHeroParam.ViewID);

            return length;
        }

        /// <summary>
        /// SyncHeroParamデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="length">デシリアライズする値長さ</param>
        /// <returns>デシリアライズした値</returns>
        public static object DeserializeSyncHeroParam(MemoryStream inStream, Int16 length)
        {
            // Values are read into locals in stream order and passed positionally to the
            // SyncHeroParam constructor, whose parameters follow the same order.
            int groupId = DeserializeInt32(inStream);
            string modelKey = DeserializeString(inStream);
            float sortieTimeLimitCounte = DeserializeSingle(inStream);
            float respawnTimeLimitCounte = DeserializeSingle(inStream);
            int hp = DeserializeInt32(inStream);
            float lastAttackElapsedTime = DeserializeSingle(inStream);
            Vector3 position = DeserializeVector3(inStream);
            Vector3 targetPosition = DeserializeVector3(inStream);
            bool isWaiting = DeserializeBool(inStream);
            bool isSortie = DeserializeBool(inStream);
            int viewId = DeserializeInt32(inStream);

            return new SyncHeroParam(groupId,
                modelKey,
                sortieTimeLimitCounte,
                respawnTimeLimitCounte,
                hp,
                lastAttackElapsedTime,
                position,
                targetPosition,
                isWaiting,
                isSortie,
                viewId);
        }

        /// <summary>
        /// SyncHeroBuffParamをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="customObject">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeSyncHeroBuffParam(MemoryStream outStream, object customObject)
        {
            var syncHeroBuffParam = (SyncHeroBuffParam)customObject;

            Int16 length = 0;
            // Two length-prefixed strings come first, then a bool, two enum Int32s, the effect
            // value, a float time, three Int32 variables and two bools. The buff-specific payload
            // follows.
            length += SerializeString(outStream, syncHeroBuffParam.UserModelKey);
            length += SerializeString(outStream, syncHeroBuffParam.GraphicName);
            length += SerializeBool(outStream, syncHeroBuffParam.TargetIsPlayer);
            length += SerializeInt32(outStream, (int)syncHeroBuffParam.Target);
            length += SerializeInt32(outStream, (int)syncHeroBuffParam.EffectType);
            length += SerializeInt32(outStream, syncHeroBuffParam.EffectValue);
            length += SerializeSingle(outStream, syncHeroBuffParam.EffectTime);
            length += SerializeInt32(outStream, syncHeroBuffParam.Variable1);
            length += SerializeInt32(outStream, syncHeroBuffParam.Variable2);
            length += SerializeInt32(outStream, syncHeroBuffParam.Variable3);
            length += SerializeBool(outStream, syncHeroBuffParam.IsInfinity);
            length += SerializeBool(outStream, syncHeroBuffParam.RemoveFlag);
            // Target selects which class encodes UpdateParam. Target is already in the stream
            // above, so the reader knows the payload's format before it reaches the payload.
            switch (syncHeroBuffParam.Target)
            {
                case SkillStateChangeTarget.br_status_up:
                    length += BRStatusUpBuff.SyncSerialize(outStream, syncHeroBuffParam.UpdateParam);
                    break;
                case SkillStateChangeTarget.advantage_offensive:
                    length += AdvantageOffensiveBuff.SyncSerialize(outStream, syncHeroBuffParam.UpdateParam);
                    break;
                default:
                    // Every Target value other than the two cases above falls back to the base
                    // Buff encoding.
                    length += Buff.SyncSerialize(outStream, syncHeroBuffParam.UpdateParam);
                    break;
            }

            return length;
        }

        /// <summary>
        /// SyncHeroBuffParamデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="length">デシリアライズする値長さ</param>
        /// <returns>デシリアライズした値</returns>
        public static object DeserializeSyncHeroBuffParam(MemoryStream inStream, Int16 length)
        {
            string target = DeserializeString(inStream);
            string graphicName = DeserializeString(inStream);
            // The third field is negated on read: a serialized TargetIsPlayer of true becomes
            // targetIsHero false, and that value is passed as the constructor's third argument.
            bool targetIsHero = !DeserializeBool(inStream);
            var targetType = (SkillStateChangeTarget)DeserializeInt32(inStream);
            var effectType = (SkillEffectType)DeserializeInt32(inStream);
            int effectValue = DeserializeInt32(inStream);
            float effectTime = DeserializeSingle(inStream);
            int valiable1 = DeserializeInt32(inStream);
            int valiable2 = DeserializeInt32(inStream);
            int valiable3 = DeserializeInt32(inStream);
            bool isInfinity = DeserializeBool(inStream);
            bool removeFlag = DeserializeBool(inStream);

            object[] updateParam = null;
            // Switches on the targetType already decoded above to pick the decoder that matches
            // the writer's choice, so both switch statements must list the same cases.
            switch (targetType)
            {
                case SkillStateChangeTarget.br_status_up:
                    updateParam = BRStatusUpBuff.SyncDeserialize(inStream);
                    break;
                case SkillStateChangeTarget.advantage_offensive:
                    updateParam = AdvantageOffensiveBuff.SyncDeserialize(inStream);
                    break;
                default:
                    updateParam = Buff.SyncDeserialize(inStream);
                    break;
            }

            return new SyncHeroBuffParam(target,
                graphicName,
                targetIsHero,
                targetType,
                effectType,
                effectValue,
                effectTime,
                valiable1,
                valiable2,
                valiable3,
                isInfinity,
                removeFlag,
                updateParam);
        }

        /// <summary>
        /// SyncWeaponParamをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="customObject">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeSyncWeaponParam(MemoryStream outStream, object customObject)
        {
            var syncWeaponParam = (SyncWeaponParam)customObject;

            Int16 length = 0;
            // Ten fields with no tags. With an empty model key the record is 4 + 4 + 4 + 4 + 4 + 4
            // + 12 + 12 + 2 + 4 = 54 bytes, 4 of them the zero length prefix.
            length += SerializeInt32(outStream, syncWeaponParam.GroupID);
            length += SerializeString(outStream, syncWeaponParam.ModelKey);
            length += SerializeInt32(outStream, syncWeaponParam.Index);
            length += SerializeSingle(outStream, syncWeaponParam.SortieTimeLimitCounter);
            length += SerializeInt32(outStream, syncWeaponParam.HP);
            length += SerializeSingle(outStream, syncWeaponParam.LastAttackElapsedTime);
            length += SerializeVector3(outStream, syncWeaponParam.Position);
            length += SerializeVector3(outStream, syncWeaponParam.TargetPosition);
            length += SerializeBool(outStream, syncWeaponParam.IsSortie);
            length += SerializeInt32(outStream, syncWeaponParam.ViewID);

            return length;
        }

        /// <summary>
        /// SyncWeaponParamデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="length">デシリアライズする値長さ</param>
        /// <returns>デシリアライズした値</returns>
        public static object DeserializeSyncWeaponParam(MemoryStream inStream, Int16 length)
        {
            // Values are read in the writer's order and passed positionally to the SyncWeaponParam
            // constructor.
            int groupId = DeserializeInt32(inStream);
            string modelKey = DeserializeString(inStream);
            int index = DeserializeInt32(inStream);
            float sortieTimeLimitCounter = DeserializeSingle(inStream);
            int hp = DeserializeInt32(inStream);
            float lastAttackElapsedTime = DeserializeSingle(inStream);
            Vector3 position = DeserializeVector3(inStream);
            Vector3 targetPosition = DeserializeVector3(inStream);
            bool isSortie = DeserializeBool(inStream);
            int viewID = DeserializeInt32(inStream);

            return new SyncWeaponParam(groupId,
                modelKey,
                index,
                sortieTimeLimitCounter,
                hp,
                lastAttackElapsedTime,
                position,
                targetPosition,
                isSortie,
                viewID);
        }

        /// <summary>
        /// SyncHarvesterParamをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="customObject">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeSyncHarvesterParam(MemoryStream outStream, object customObject)
        {
            var syncHarvesterParam = (SyncHarvesterParam)customObject;

            Int16 length = 0;
            length += SerializeInt32(outStream, syncHarvesterParam.GroupID);
            length += SerializeString(outStream, syncHarvesterParam.ModelKey);
            // Status goes out as Int32. The reader keeps it as an int and passes it to the
            // SyncHarvesterParam constructor.
            length += SerializeInt32(outStream, (int)syncHarvesterParam.Status);
            length += SerializeInt32(outStream, syncHarvesterParam.CarryingResourceAmount);
            length += SerializeSingle(outStream, syncHarvesterParam.HarvestTimeCounter);
            // The two key strings here and ModelKey above are all length-prefixed and must be
            // non-null; an empty one costs only its 4-byte prefix.
            length += SerializeString(outStream, syncHarvesterParam.BuildingModelKey);
            length += SerializeString(outStream, syncHarvesterParam.ResourceLandModelKey);
            length += SerializeVector3(outStream, syncHarvesterParam.Position);
            length += SerializeVector3(outStream, syncHarvesterParam.TargetPosition);
            length += SerializeInt32(outStream, syncHarvesterParam.ViewID);

            return length;
        }

        /// <summary>
        /// SyncHarvesterParamデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="length">デシリアライズする値長さ</param>
        /// <returns>デシリアライズした値</returns>
        public static object DeserializeSyncHarvesterParam(MemoryStream inStream, Int16 length)
        {
            int groupId = DeserializeInt32(inStream);
            string modelKey = DeserializeString(inStream);
            // status stays an int here; any enum conversion happens inside the SyncHarvesterParam
            // constructor.
            int status = DeserializeInt32(inStream);
            int carryingResourceAmount = DeserializeInt32(inStream);
            float harvestTimeCounter = DeserializeSingle(inStream);
            string buildingModelKey = DeserializeString(inStream);
            string resourceLandModelKey = DeserializeString(inStream);
            Vector3 position = DeserializeVector3(inStream);
            Vector3 targetPosition = DeserializeVector3(inStream);
            int viewID = DeserializeInt32(inStream);

            return new SyncHarvesterParam(groupId,
                modelKey,
                status,
                carryingResourceAmount,
                harvestTimeCounter,
                buildingModelKey,
                resourceLandModelKey,
                position,
                targetPosition,
                viewID);
        }

        /// <summary>
        /// SyncWorkerParamをシリアライズする
        /// </summary>
        /// <param name="outStream">ストリーム</param>
        /// <param name="customObject">シリアライズする値</param>
        /// <returns>バイト数</returns>
        public static Int16 SerializeSyncWorkerParam(MemoryStream outStream, object customObject)
        {
            var syncWorkerParam = (SyncWorkerParam)customObject;

            Int16 length = 0;
            // The fixed part is three Int32s and a 12-byte position, 24 bytes, plus three
            // length-prefixed strings. With all three strings empty the record is 24 + 3*4 = 36
            // bytes.
            length += SerializeInt32(outStream, syncWorkerParam.GroupID);
            length += SerializeString(outStream, syncWorkerParam.ModelKey);
            length += SerializeInt32(outStream, (int)syncWorkerParam.Status);
            length += SerializeString(outStream, syncWorkerParam.BuildingModelKey);
            length += SerializeString(outStream, syncWorkerParam.TargetBuildingModelKey);
            length += SerializeVector3(outStream, syncWorkerParam.Position);
            length += SerializeInt32(outStream, syncWorkerParam.ViewID);

            return length;
        }

        /// <summary>
        /// SyncWorkerParamデシリアライズする
        /// </summary>
        /// <param name="inStream">ストリーム</param>
        /// <param name="length">デシリアライズする値長さ</param>
        /// <returns>デシリアライズした値</returns>
        public static object DeserializeSyncWorkerParam(MemoryStream inStream, Int16 length)
        {
            int groupId = DeserializeInt32(inStream);
            string modelKey = DeserializeString(inStream);
            // Read order mirrors SerializeSyncWorkerParam: ID, key, status, two keys, position,
            // view ID.
            int status = DeserializeInt32(inStream);
            string buildingModelKey = DeserializeString(inStream);
            string targetBuildingModelKey = DeserializeString(inStream);
            Vector3 position = DeserializeVector3(inStream);
            int viewID = DeserializeInt32(inStream);

            return new SyncWorkerParam(groupId,
                modelKey,
                status,
                buildingModelKey,
                targetBuildingModelKey,
                position,
                viewID);
        }

        /// <summary>
        /// <seealso cref="Battle.SyncBattle.Core.Command.SyncCommandLog"/>をシリアライズする
        /// </summary>
        /// <param name="outStream">出力ストリーム</param>
        /// <param name="customObject">シリアライズ対象となるオブジェクト</param>
        /// <returns>シリアライズしたバイト数</returns>
        public static Int16 SerializeSyncCommandLog(MemoryStream outStream, object customObject)
        {
            var syncCommandLog = (SyncCommandLog)customObject;

            Int16 length = 0;
            // Layout: ID and Sequence as Int32s, GeneratedTime as an 8-byte BitConverter double,
            // then three bools: 4 + 4 + 8 + 2 + 2 + 2 = 22 bytes.
            length += SerializeInt32(outStream, syncCommandLog.ID);
            length += SerializeInt32(outStream, syncCommandLog.Sequence);
            length += SerializeDouble(outStream, syncCommandLog.GeneratedTime);
            length += SerializeBool(outStream, syncCommandLog.IsDone);
            length += SerializeBool(outStream, syncCommandLog.IsFail);
            length += SerializeBool(outStream, syncCommandLog.IsEnemyCommand);

            return length;
        }

        /// <summary>
        /// <seealso cref="Battle.SyncBattle.Core.Command.SyncCommandLog"/>をデシリアライズする
        /// </summary>
        /// <param name="inStream">入力ストリーム</param>
        /// <param name="length">シリアライズしたデータの長さ</param>
        /// <returns>デシリアライズした<seealso cref="Battle.SyncBattle.Core.Command.SyncCommandLog"/></returns>
        public static object DeserializeSyncCommandLog(MemoryStream inStream, Int16 length)
        {
            var id = DeserializeInt32(inStream);
            var seq = DeserializeInt32(inStream);
            // genTime is decoded through DeserializeDouble, so it uses the BitConverter layout
            // rather than the Protocol encoding.
            var genTime = DeserializeDouble(inStream);
            var done = DeserializeBool(inStream);
            var fail = DeserializeBool(inStream);
            // isPlayer is the negation of the serialized IsEnemyCommand flag.
            var isPlayer = !DeserializeBool(inStream);

            // The ID goes into exactly one of the first two constructor arguments and the other
            // gets 0. For id 7, IsEnemyCommand false gives (0, 7) and true gives (7, 0). genTime
            // is passed before seq, the opposite of their order in the stream.
            return new SyncCommandLog(isPlayer ? 0 : id, isPlayer ? id : 0, genTime, seq, done, fail);
        }
    }
}
