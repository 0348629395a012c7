/*
 * Collects game and network events in one in-memory binary stream and can parse that stream back.
 * Every public Add method goes through a lazily created singleton and calls WriteCommonData first,
 * which writes a version byte, a ushort log type and the local hour, minute and second. It then
 * writes a payload whose layout is fixed per log type, so the write order in each Add method must
 * match its Parse method field for field. GetBytes and Clear hand out the buffer. Backup writes it
 * to a file named after a category under persistentDataPath, and ReadBackupOnce or RecoveryBackup
 * read that file once, delete it and can append it back into the live stream. GetBattleInfo walks
 * a byte array record by record, using the Parse methods to step over payloads, until it reaches
 * the battle condition record.
 */
using System;
using UnityEngine;

namespace MiroNia.Common
{
    /// <summary>
    /// ログを一時的に格納し、バイナリデータにして返すクラス
    /// </summary>
    public class Logger
    {
        /// <summary>各ロガーバージョン</summary>
        private const byte LoggerVersion = 4;
        /// <summary>共通データ長(バイト)</summary>
        private const int CommonDataLength = 5;

        /// <summary>シングルトンインスタンス</summary>
        private static Logger instance;

        /// <summary>データ格納用</summary>
        private System.IO.MemoryStream mStream;

        /// <summary>バイナリ書き込みクラス</summary>
        private System.IO.BinaryWriter binWriter;

        /// <summary>日付計算基準</summary>
        private static readonly System.DateTime dateCalcBase = new System.DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>バックアップデータ保存先</summary>
        private static readonly string savePathBase = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "rmfs");

        /// <summary>バックアップカテゴリー</summary>
        public enum BackupCategory
        {
            /// <summary>
            /// A FileName extension maps each category to a backup file name; when that name is
            /// null or empty, Backup and ReadBackupOnce return without touching any file.
            /// </summary>
            SyncBattle,
            AsyncBattle
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private Logger()
        {
            // The writer wraps this memory stream, so everything written through binWriter ends up
            // in mStream, which GetBytes and Clear copy out with ToArray.
            this.mStream = new System.IO.MemoryStream();
            this.binWriter = new System.IO.BinaryWriter(this.mStream);
        }

        /// <summary>シングルトンインスタンスを取得する</summary>
        private static Logger logger
        {
            get
            {
                // The instance is created on first access, and again after Close has set it to
                // null, so a static Add call made after Close starts a new empty buffer rather
                // than writing to the disposed streams.
                return instance ?? ( instance = new Logger() );
            }
        }

        #region Public
        /// <summary>
        /// ログを追加する
        /// </summary>
        /// <param name="type">データ型</param>
        /// <param name="value">データ</param>
        public static void AddLog( LogType type, object value )
        {
            // Only the seven boxed primitive types known to GetDataType are logged. Null, a boxed
            // enum, bool, char and unsigned types other than byte all map to DataType.None.
            var dataType = GetDataType( value );
            // Returning before any write keeps the stream aligned: a header is never left in the
            // buffer without the type byte and value that ParseSimpleData expects after it.
            if ( dataType == DataType.None )
                return;

            //　データ型と共通ヘッダを書き込む
            WriteCommonKeyValueTypeData( type, dataType );

            // ログデータを書き込む
            WriteLog( dataType, value );
        }
        /// <summary>
        /// 自由テキストのログを追加する
        /// </summary>
        /// <param name="value">データ</param>
        public static void AddLog( string value )
        {
            // FreeText has no case in ParseLogData, so it is read back by ParseSimpleData. A null
            // string fails the string check in GetDataType and is dropped without a record.
            AddLog( LogType.FreeText, value );
        }
        /// <summary>
        /// 現在蓄積されているログをバイト配列で返す
        /// </summary>
        /// <returns>ログのバイト配列</returns>
        public static byte[] GetBytes()
        {
            // ToArray copies the whole buffer regardless of the stream position, so the log stays
            // in place and later Add calls keep appending after it.
            return logger.mStream.ToArray();
        }
        /// <summary>
        /// ログを全て破棄し新しいログ格納用を確保する
        /// </summary>
        public static byte[] Clear() {
            // The snapshot is taken first. Close then disposes the writer and stream and clears
            // the instance, and a fresh Logger is installed so later calls start from an empty
            // buffer.
            byte[] bytes = logger.mStream.ToArray();
            Close();
            instance = new Logger();
            return bytes;
        }
        /// <summary>
        /// ログクラスを閉じる
        /// </summary>
        public static void Close() {
            // Reading logger here creates an instance when none exists, so calling Close twice
            // allocates a new pair of streams only to close them again.
            logger.binWriter.Close();
            logger.mStream.Close();
            instance = null;
        }
        /// <summary>
        /// ログのバックアップを書き出す
        /// </summary>
        public static void Backup(BackupCategory category) {
            // This return comes before Clear, so an unnamed category leaves the in-memory log
            // untouched instead of discarding it.
            string fileName = category.FileName();
            if (string.IsNullOrEmpty(fileName)) return;
            try {
                //  一度バイト配列にしてからクリア＆再生成
                byte[] bytes = Clear();
                // Clear has already replaced the singleton, so an empty log returns here with a
                // fresh buffer and writes no file. A backup file left by an earlier call for the
                // same category is not altered.
                if (bytes.Length == 0)
                    return;
                // CreateDirectory completes without change when the folder already exists, so it
                // can run on every backup.
                System.IO.Directory.CreateDirectory(savePathBase);
                string path = System.IO.Path.Combine(savePathBase, fileName);
                // OpenOrCreate keeps an existing file open for overwriting, and
                // FileShare.ReadWrite lets other handles read or write it while this one is open.
                using (System.IO.FileStream file = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite )) {
                    // Truncating first matters because OpenOrCreate keeps the old content: without
                    // it, a shorter log would leave the tail of an older backup after the new
                    // bytes.
                    file.SetLength(0);
                    file.Write(bytes, 0, bytes.Length);
                }
            } catch (Exception ex) {
                //  エラー処理
                UnityEngine.Debug.LogException(ex);
            }
            //  ログ保持領域をクリアする
            if(logger != null && logger.mStream != null) logger.mStream.SetLength(0);
        }
        /// <summary>
        /// ログのバックアップを読み込む。
        /// 当メソッドは1回限りしか呼べななく、2回目以降は中身が空のデータが返る。
        /// また、バックアップデータは削除される。
        /// </summary>
        public static byte[] ReadBackupOnce( BackupCategory category ) {
            // Returns null when the category has no file name, when no backup exists, or when
            // reading throws. A returned array means the file was read and deleted, so a second
            // call for the same category finds no file and returns null.
            string fileName = category.FileName();
            if (string.IsNullOrEmpty(fileName)) return null;
            try {
                string path = System.IO.Path.Combine(savePathBase, fileName);
                if (!System.IO.File.Exists(path))
                    return null;
                byte[] ret = null;
                using (System.IO.FileStream file = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)) {
                    // The buffer is sized from the file length at open time, so it holds the
                    // backed-up log bytes exactly as Backup wrote them.
                    ret = new byte[file.Length];
                    file.Read(ret, 0, ret.Length);
                }
                // The file is deleted only after the using block has released the handle and
                // reading has finished. If anything throws before this point, the file stays and a
                // later call can try again.
                System.IO.File.Delete(path);
                return ret;
            } catch (Exception ex) {
                //  エラー処理
                UnityEngine.Debug.LogException(ex);
            }
            // Reached only after an exception has been logged.
            return null;
        }
        /// <summary>
        /// ログのバックアップから復旧する
        /// </summary>
        public static void RecoveryBackup(BackupCategory category) {
            // ReadBackupOnce deletes the file, so each backup can be recovered only once.
            var bytes = ReadBackupOnce(category);
            if (bytes == null || bytes.Length == 0) return;
            // The restored bytes go in at the stream's current position, which after ordinary
            // writes is its end. Older backed-up records therefore follow any records added since
            // the last Clear, each with its own header intact.
            logger.mStream.Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// Conditional on UNITY_EDITOR: outside the editor the compiler removes every call to this
        /// overload, including the evaluation of its arguments.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public static void ConsoleOutput() {
        }
        /// <summary>
        /// Same conditional removal as the overload above; the data argument is not evaluated in
        /// non-editor builds.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public static void ConsoleOutput(byte[] data) {
        }

        /// <summary>
        /// デッキ情報のログを追加する
        /// </summary>
        public static void AddDeckInfoLog(int groupId, long personId, int civId, int age,
            int heroIdx1Id, int heroIdx2Id, int heroIdx3Id, int heroIdx4Id, int heroIdx5Id,
            int soldierIdx1Id, int soldierIdx2Id, int soldierIdx3Id, int soldierIdx4Id, int soldierIdx5Id,
            int weaponListCount, int[] weaponList, int buildingListCount, int[] buildingList, int[] buildingLevelList, int garrisonMaxHp) {
            // The payload is groupId byte, personId long, civId and age bytes, ten int ids, then
            // two counted lists and garrisonMaxHp, which is the order ParseDeckInfoData reads. A
            // cast to byte keeps only the low eight bits, so a groupId of 300 is stored as 44.
            WriteCommonData(LogType.DeckInfo);
            var writer = logger.binWriter;
            writer.Write((byte)groupId);
            writer.Write(personId);
            writer.Write((byte)civId);
            writer.Write((byte)age);
            // 英霊
            writer.Write(heroIdx1Id);
            writer.Write(heroIdx2Id);
            writer.Write(heroIdx3Id);
            writer.Write(heroIdx4Id);
            writer.Write(heroIdx5Id);
            // 兵装
            writer.Write(soldierIdx1Id);
            writer.Write(soldierIdx2Id);
            writer.Write(soldierIdx3Id);
            writer.Write(soldierIdx4Id);
            writer.Write(soldierIdx5Id);
            // 兵装リスト
            writer.Write((byte)weaponListCount);
            for (int i = 0; i < weaponListCount; i++) {
                writer.Write(weaponList[i]);
            }
            // 施設リスト
            writer.Write((byte)buildingListCount);
            // Each building adds an int id followed by its level as a byte, so buildingLevelList
            // needs at least buildingListCount entries. For example, two buildings take 1 + 2 × 5
            // = 11 bytes after the count position.
            for (int i = 0; i < buildingListCount; i++) {
                writer.Write(buildingList[i]);
                writer.Write((byte)buildingLevelList[i]);
            }
            // garrisonMaxHp closes the record as a full int; ParseDeckInfoData reads it last.
            writer.Write(garrisonMaxHp);
        }

        /// <summary>
        /// 戦場条件のログを追加する
        /// </summary>
        public static void AddBattleConditionLog(Sisters.BattleType battleType, long battleId, int mapId, int aiMasterId, int aiRandomId, int startBr, int playerGarrisonPosIndex, int enemyGarrisonPosIndex) {
            // GetBattleInfo depends on battleType and battleId being the first two values here,
            // because it returns Data[0] and Data[1] of the parsed record.
            WriteCommonData(LogType.BattleCondition);
            var writer = logger.binWriter;
            writer.Write((byte)battleType);
            writer.Write(battleId);
            // The short cast keeps the low 16 bits, so a mapId above 32767 reads back negative.
            // startBr below is stored the same way.
            writer.Write((short)mapId);
            writer.Write((byte)aiMasterId);
            writer.Write((byte)aiRandomId);
            writer.Write((short)startBr);
            writer.Write((byte)playerGarrisonPosIndex);
            writer.Write((byte)enemyGarrisonPosIndex);
        }

        /// <summary>
        /// 英霊出撃のログを追加する
        /// </summary>
        public static void AddHeroSortieLog(float elapseTime, int groupId, int heroIdx, int useBr) {
            // The time goes through WriteElapseTime as a short integer part plus a byte of
            // hundredths, three bytes in all, unlike the four-byte float in garrison damage
            // records.
            WriteCommonData(LogType.HeroSortie);
            WriteElapseTime(elapseTime);
            logger.binWriter.Write((byte)groupId);
            logger.binWriter.Write((byte)heroIdx);
            logger.binWriter.Write((short)useBr);
        }

        /// <summary>
        /// 兵装出撃のログを追加する
        /// </summary>
        public static void AddWeaponSortieLog(float elapseTime, int groupId, int weaponIdx, int useBr) {
            // The layout is byte-for-byte the same as the hero sortie record, so the two can be
            // told apart only by the log type in the header.
            WriteCommonData(LogType.WeaponSortie);
            WriteElapseTime(elapseTime);
            logger.binWriter.Write((byte)groupId);
            logger.binWriter.Write((byte)weaponIdx);
            logger.binWriter.Write((short)useBr);
        }

        /// <summary>
        /// 施設建築のログを追加する
        /// </summary>
        public static void AddBuildBuildingLog(float elapseTime, int groupId, int buildingMasterId, int useBr, int xIdx, int yIdx) {
            // buildingMasterId is kept as a full int, while the grid coordinates are bytes and
            // therefore limited to 0..255.
            WriteCommonData(LogType.BuildBuilding);
            WriteElapseTime(elapseTime);
            logger.binWriter.Write((byte)groupId);
            logger.binWriter.Write(buildingMasterId);
            logger.binWriter.Write((short)useBr);
            logger.binWriter.Write((byte)xIdx);
            logger.binWriter.Write((byte)yIdx);
        }

        /// <summary>
        /// 英霊スキル使用のログを追加する
        /// </summary>
        public static void AddUseSkillLog(float elapseTime, int groupId, int heroIdx) {
            // After the split time, the record holds only two bytes, group and hero index,
            // matching ParseUseSkillData.
            WriteCommonData(LogType.UseSkill);
            WriteElapseTime(elapseTime);
            logger.binWriter.Write((byte)groupId);
            logger.binWriter.Write((byte)heroIdx);
        }

        /// <summary>
        /// ガーリソンへのダメージのログを追加する
        /// </summary>
        public static void AddGarrisonDamage(float elapseTime, int groupId, int damage, BattleObjectType objectType, int index, int attackerModelKeyHash) {
            // elapseTime is written as a raw four-byte float rather than through WriteElapseTime,
            // and ParseGarrisonDamageData reads it with ReadSingle to match.
            WriteCommonData(LogType.GarrisonDamage);
            var writer = logger.binWriter;
            writer.Write(elapseTime);
            writer.Write((byte)groupId);
            writer.Write(damage);
            writer.Write((byte)objectType);
            writer.Write((byte)index);
            // The attacker hash is written as a full int.
            writer.Write(attackerModelKeyHash);
        }

        /// <summary>
        /// 戦場概要のログを追加する
        /// </summary>
        public static void AddBattleSummary(float battleTime, int autoCount) {
            // battleTime is kept as a full float, while autoCount is cut to a byte, so values
            // above 255 wrap.
            WriteCommonData(LogType.BattleSummary);
            logger.binWriter.Write(battleTime);
            logger.binWriter.Write((byte)autoCount);
        }

        /// <summary>
        /// 資源消費のログを追加する
        /// </summary>
        public static void AddConsumeResource(int groupId, int beforeBr, int afterBr, BattleObjectType useObject) {
            // The amounts before and after are shorts, so values outside -32768..32767 wrap.
            // useObject is the enum's byte value.
            WriteCommonData(LogType.ConsumeResource);
            var writer = logger.binWriter;
            writer.Write((byte)groupId);
            writer.Write((short)beforeBr);
            writer.Write((short)afterBr);
            writer.Write((byte)useObject);
        }

        /// <summary>
        /// 採掘資源追加のログを追加する
        /// </summary>
        public static void AddHarvestBrAdded(int groupId, int addedBr, int afterBr, int xIdx, int yIdx, int harvesterHash) {
            // The added and resulting amounts are shorts and the coordinates are bytes. The
            // harvester hash is a full int, read back by ParseHarvestBrAddedData.
            WriteCommonData(LogType.HarvestBrAdded);
            var writer = logger.binWriter;
            writer.Write((byte)groupId);
            writer.Write((short)addedBr);
            writer.Write((short)afterBr);
            writer.Write((byte)xIdx);
            writer.Write((byte)yIdx);
            writer.Write(harvesterHash);
        }

        /// <summary>
        /// スキルによる資源追加のログを追加する
        /// </summary>
        public static void AddSkillBrAdded(int groupId, int addedBr, int afterBr, int skillId, int deckIdx) {
            // skillId is narrowed to a short and deckIdx to a byte, matching
            // ParseSkillBrAddedData.
            WriteCommonData(LogType.SkillBrAdded);
            var writer = logger.binWriter;
            writer.Write((byte)groupId);
            writer.Write((short)addedBr);
            writer.Write((short)afterBr);
            writer.Write((short)skillId);
            writer.Write((byte)deckIdx);
        }

        /// <summary>
        /// 資源地帯枯渇のログを追加する
        /// </summary>
        public static void AddDepletionResourceLand(int xIdx, int yIdx, int groupId, int lastHarvesterHash) {
            // The coordinates come first here, before groupId, which differs from most records;
            // the parser follows the same order.
            WriteCommonData(LogType.DepletionResourceLand);
            var writer = logger.binWriter;
            writer.Write((byte)xIdx);
            writer.Write((byte)yIdx);
            writer.Write((byte)groupId);
            writer.Write(lastHarvesterHash);
        }

        /// <summary>
        /// 資源地帯変更のログを追加する
        /// </summary>
        public static void AddChangeResourceLand(int groupId, int harvesterHash, int prevXIdx, int prevYIdx, int nextXIdx, int nextYIdx) {
            // The previous position is written before the next one, each as an x and y byte pair.
            WriteCommonData(LogType.ChangeResourceLand);
            var writer = logger.binWriter;
            writer.Write((byte)groupId);
            writer.Write(harvesterHash);
            writer.Write((byte)prevXIdx);
            writer.Write((byte)prevYIdx);
            writer.Write((byte)nextXIdx);
            writer.Write((byte)nextYIdx);
        }

        /// <summary>
        /// 資源地帯出現のログを追加する
        /// </summary>
        public static void AddPopResourceLand(int xIdx, int yIdx) {
            // The payload is only two coordinate bytes.
            WriteCommonData(LogType.PopResourceLand);
            logger.binWriter.Write((byte)xIdx);
            logger.binWriter.Write((byte)yIdx);
        }

        /// <summary>
        /// 初期資源地帯のログを追加する
        /// </summary>
        public static void AddInitResourceLand(System.Collections.Generic.IList<int[]> posIdxList) {
            // The count is one byte, followed by x and then y for each position. posIdxList should
            // therefore hold at most 255 entries, and each array needs at least two elements.
            WriteCommonData(LogType.InitResourceLand);
            int count = posIdxList.Count;
            logger.binWriter.Write((byte)count);
            for (int i = 0; i < count; i++) {
                int[] pos = posIdxList[i];
                logger.binWriter.Write((byte)pos[0]);
                logger.binWriter.Write((byte)pos[1]);
            }
        }

        /// <summary>
        /// 同期ユーザー情報のログを追加する
        /// </summary>
        public static void AddSyncUserInfoLog(float avRtt, float maxRtt, float minRtt, float avFps, float maxFps, float minFps, int calcCount, int commandPlayerErrorCount, int commandTotalErrorCount) {
            // The three RTT values reuse the WriteElapseTime split of a short plus a byte of
            // hundredths. The FPS values instead store their integer part in a single byte, so FPS
            // must lie in 0..255.
            WriteCommonData(LogType.SyncUserInfo);
            var writer = logger.binWriter;
            // RTT(整数部short + 小数部byte)
            WriteElapseTime(avRtt);
            WriteElapseTime(maxRtt);
            WriteElapseTime(minRtt);
            // FPS(整数部byte + 小数部byte)
            int avFpsInt = UnityEngine.Mathf.FloorToInt(avFps);
            writer.Write((byte)avFpsInt);
            // Example: an avFps of 29.5 floors to 29, and (29.5 − 29) × 100 = 50 is stored as the
            // fraction byte.
            writer.Write((byte)((avFps - avFpsInt) * 100f));
            int maxFpsInt = UnityEngine.Mathf.FloorToInt(maxFps);
            writer.Write((byte)maxFpsInt);
            writer.Write((byte)((maxFps - maxFpsInt) * 100f));
            int minFpsInt = UnityEngine.Mathf.FloorToInt(minFps);
            // Casting the float to byte truncates toward zero, which for non-negative FPS gives
            // the same integer part as minFpsInt.
            writer.Write((byte)minFps);
            writer.Write((byte)((minFps - minFpsInt) * 100f));
            // The three counters are stored as full ints at the end of the record.
            writer.Write(calcCount);
            writer.Write(commandPlayerErrorCount);
            writer.Write(commandTotalErrorCount);
        }

        /// <summary>
        /// 同期コマンドのログを追加する
        /// 例外メッセージがある場合はエラーログとして扱う
        /// </summary>
        public static void AddSyncCommandLog(int id, float elapsedTime, int sequenceNo, char commandCode, byte isPlayerCommand, double generateTime, byte execStatus, string exceptionMessage = null) {
            // A non-empty exceptionMessage switches the record to SyncCommandError, whose payload
            // ends with the message. Otherwise the record type alone tells the parser not to
            // expect a string.
            var logType = string.IsNullOrEmpty(exceptionMessage) ? LogType.SyncCommand : LogType.SyncCommandError;
            WriteCommonData(logType);
            var writer = logger.binWriter;
            writer.Write(id);
            writer.Write(elapsedTime);
            writer.Write(sequenceNo);
            // commandCode is narrowed to its low byte, so only chars up to U+00FF come back
            // unchanged through the (char) cast in the parsers.
            writer.Write((byte)commandCode);
            writer.Write(isPlayerCommand);
            // 生成時刻(分,秒,1/100秒)
            var generateDate = dateCalcBase + System.TimeSpan.FromSeconds(generateTime);
            writer.Write((byte)generateDate.Minute);
            writer.Write((byte)generateDate.Second);
            // The "ff" format gives the hundredths as two-digit text, 00..99, which Convert.ToByte
            // turns back into a number.
            writer.Write(System.Convert.ToByte(generateDate.ToString("ff")));
            writer.Write(execStatus);
            if (logType == LogType.SyncCommandError) {
                // BinaryWriter.Write(string) puts a length before the UTF-8 bytes, and ReadString
                // in ParseSyncCommandErrorData uses that length to find where the record ends.
                writer.Write(exceptionMessage);
            }
        }

        /// <summary>
        /// 戦場モデルからログ出力用の種類とインデックスを取得する
        /// </summary>
        /// <param name="model">戦場モデル</param>
        /// <returns>種類とインデックス</returns>
        public static Daughters.Tuple<BattleObjectType, int> GetBattleLogTargetInfo(BattleModel.BattleBasicModel model) {
            // Types are tested in the order hero, weapon, building, worker. The int returned comes
            // from a different property for each: Index for heroes, ValidSlotIndex for weapons and
            // MasterId for buildings.
            var hero = model as BattleModel.BattleHeroModel;
            if (hero != null) {
                return new Daughters.Tuple<BattleObjectType, int>(BattleObjectType.Hero, hero.Index);
            }
            var weapon = model as BattleModel.BattleWeaponModel;
            if (weapon != null) {
                return new Daughters.Tuple<BattleObjectType, int>(BattleObjectType.Weapon, weapon.ValidSlotIndex);
            }
            var building = model as BattleModel.BattleBuildingModel;
            if (building != null) {
                return new Daughters.Tuple<BattleObjectType, int>(BattleObjectType.Building, building.MasterId);
            }
            // A worker model is reported as BattleObjectType.Building with index 0.
            var worker = model as BattleModel.BattleWorkerModel;
            if (worker != null) {
                return new Daughters.Tuple<BattleObjectType, int>(BattleObjectType.Building, 0);
            }
            // Any other model, and null, since every as-cast on null fails, yields None and 0.
            return new Daughters.Tuple<BattleObjectType, int>(BattleObjectType.None, 0);
        }

        /// <summary>
        /// ログを舐めてBattleTypeと戦場IDを取り出す
        /// </summary>
        /// <param name="logBytes">ログ</param>
        /// <returns>取り出せない場合はBattleType.none</returns>
        public static Daughters.Tuple<Sisters.BattleType, long> GetBattleInfo(byte[] logBytes) {
            // Defaults to BattleType.none and id 0, which are returned unchanged when no
            // BattleCondition record is found.
            var retTuple = new Daughters.Tuple<Sisters.BattleType, long>(Sisters.BattleType.none, 0);
            // The MemoryStream is built outside the try, so a null logBytes throws to the caller
            // instead of yielding the default.
            using (System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(logBytes))) {
                try {
                    // The loop has no end test. It stops either at the first BattleCondition
                    // record or when a read runs past the data and throws, which the catch turns
                    // into the default result.
                    while (true) {
                        // 共通部
                        LogCommonData commonData = new LogCommonData(reader);
                        // 各データの解析
                        LogData data = ParseLogData(reader, commonData);
                        // Other records are parsed in full only to move the reader past them, so a
                        // payload layout that differs from its writer misreads every header after
                        // it.
                        if (data.Type != LogType.BattleCondition) {
                            continue;
                        }
                        // The parser has already stored Data[0] as a BattleType and Data[1] as a
                        // boxed long, so these casts unbox them directly.
                        retTuple = new Daughters.Tuple<Sisters.BattleType, long>((Sisters.BattleType)data.Data[0], (long)data.Data[1]);
                        break;
                    }
                } catch (Exception) {
                    // そのままBattleType.noneとして返す
                }
            }
            return retTuple;
        }
        #endregion

        #region Private
        /// <summary>
        /// データ型と共通データを書き込む
        /// </summary>
        /// <param name="type">ログ種類</param>
        /// <param name="dataType">データ型</param>
        static void WriteCommonKeyValueTypeData(LogType type, DataType dataType) {
            // 共通データを生成
            WriteCommonData(type);

            // データ型の書き込み
            logger.binWriter.Write( (byte)dataType );
        }

        /// <summary>
        /// 共通データを書き込む
        /// </summary>
        /// <param name="type">ログ種類</param>
        static void WriteCommonData(LogType type) {
            // ログバージョン(byte)
            logger.binWriter.Write( LoggerVersion );
            // ログ種類(ushort)
            logger.binWriter.Write( (ushort)type );
            // 日時(byte * 3)
            var dateTime = System.DateTime.Now;
            // Only the local hour, minute and second from DateTime.Now are kept, without the date.
            // The header adds up to 1 + 2 + 3 = 6 bytes, read back in this order by the
            // LogCommonData constructor.
            logger.binWriter.Write( (byte)dateTime.Hour );
            logger.binWriter.Write( (byte)dateTime.Minute );
            logger.binWriter.Write( (byte)dateTime.Second );
        }

        /// <summary>
        /// 時間を整数部(short)と小数部(byte, 1/100)に分けて書き込む
        /// </summary>
        /// <param name="time">時間</param>
        static void WriteElapseTime(float time) {
            // Example: 12.345 floors to 12, and (12.345 − 12) × 100 = 34.5 is cut to 34.
            // FloorToInt keeps the fraction non-negative for negative times: −1.25 gives −2 and
            // 75.
            int integerPart = UnityEngine.Mathf.FloorToInt(time);
            // The short holds −32768..32767 whole units; larger integer parts wrap when cast.
            logger.binWriter.Write((short)integerPart);
            logger.binWriter.Write((byte)((time - integerPart) * 100f));
        }

        /// <summary>
        /// データ型を取得する
        /// </summary>
        /// <param name="data">値</param>
        /// <returns>データ型</returns>
        private static DataType GetDataType(object data)
        {
            // Matching uses the exact boxed type: a boxed int is neither short nor long, so an int
            // is always logged as Int32 however small it is.
            if(data is byte)
            {
                return DataType.Byte;
            }
            if(data is short)
            {
                return DataType.Int16;
            }
            if(data is int)
            {
                return DataType.Int32;
            }
            if(data is long)
            {
                return DataType.Int64;
            }
            if(data is float)
            {
                return DataType.Float;
            }
            if(data is double)
            {
                return DataType.Double;
            }
            if(data is string)
            {
                return DataType.String;
            }

            // Any other type, null included, reports None, and AddLog then writes nothing.
            return DataType.None;
        }

        /// <summary>
        /// ログを書き込む
        /// </summary>
        /// <param name="dataType">書き込むデータの型</param>
        /// <param name="data">書き込むデータ</param>
        private static void WriteLog(DataType dataType, object data)
        {
            // The cases mirror GetDataType and ParseSimpleData. None never arrives here because
            // AddLog returns before calling this method.
            switch(dataType) {
            case DataType.Byte:
                logger.binWriter.Write((byte)data);
                break;
            case DataType.Int16:
                logger.binWriter.Write((short)data);
                break;
            case DataType.Int32:
                logger.binWriter.Write((int)data);
                break;
            case DataType.Int64:
                logger.binWriter.Write((long)data);
                break;
            case DataType.Float:
                logger.binWriter.Write((float)data);
                break;
            case DataType.Double:
                logger.binWriter.Write((double)data);
                break;
            case DataType.String:
                // A string is written with a length before its UTF-8 bytes, which ReadString uses
                // when parsing.
                logger.binWriter.Write(data as string);
                break;
            }
        }
        #endregion

        #region Parse
        /// <summary>
        /// データ型付きの単純なログを解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>[0]にデータ型, [1]に値</returns>
        private static LogData ParseSimpleData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // data[0] keeps the raw type byte and data[1] the value. An unknown type byte leaves
            // data[1] null and reads nothing further, so the reader is out of step for whatever
            // follows.
            object[] data = new object[2];
            byte dataTypeByte = reader.ReadByte();
            data[0] = dataTypeByte;
            switch ((DataType)dataTypeByte) {
            case DataType.Byte:
                data[1] = reader.ReadByte();
                break;
            case DataType.Int16:
                data[1] = reader.ReadInt16();
                break;
            case DataType.Int32:
                data[1] = reader.ReadInt32();
                break;
            case DataType.Int64:
                data[1] = reader.ReadInt64();
                break;
            case DataType.Float:
                data[1] = reader.ReadSingle();
                break;
            case DataType.Double:
                data[1] = reader.ReadDouble();
                break;
            case DataType.String:
                data[1] = reader.ReadString();
                break;
            default:
                data[1] = null;
                break;
            }
            return new LogData(commonData, data);
        }

        /// <summary>
        /// ログ種類に応じてログ詳細を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <param name="commonData">共通部</param>
        /// <returns>ログ詳細</returns>
        private static LogData ParseLogData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // Types without a dedicated case, such as Fps, Rtt, Suspend, Resume,
            // BattleElapsedTime, BattleBreakStatus and FreeText, fall to ParseSimpleData, which
            // expects the AddLog layout of a type byte plus a value.
            switch ((LogType)commonData.LogType) {
            case LogType.DeckInfo:
                return ParseDeckInfoData(reader, commonData);
            case LogType.BattleCondition:
                return ParseBattleConditionData(reader, commonData);
            case LogType.HeroSortie:
                return ParseHeroSortieData(reader, commonData);
            case LogType.WeaponSortie:
                return ParseWeaponSortieData(reader, commonData);
            case LogType.BuildBuilding:
                return ParseBuildBuildingData(reader, commonData);
            case LogType.UseSkill:
                return ParseUseSkillData(reader, commonData);
            case LogType.GarrisonDamage:
                return ParseGarrisonDamageData(reader, commonData);
            case LogType.ConsumeResource:
                return ParseConsumeResourceData(reader, commonData);
            case LogType.HarvestBrAdded:
                return ParseHarvestBrAddedData(reader, commonData);
            case LogType.SkillBrAdded:
                return ParseSkillBrAddedData(reader, commonData);
            case LogType.DepletionResourceLand:
                return ParseDepletionResourceLandData(reader, commonData);
            case LogType.ChangeResourceLand:
                return ParseChangeResourceLandData(reader, commonData);
            case LogType.PopResourceLand:
                return ParsePopResourceLandData(reader, commonData);
            case LogType.InitResourceLand:
                return ParseInitResourceLandData(reader, commonData);
            case LogType.BattleSummary:
                return ParseBattleSummaryData(reader, commonData);
            case LogType.SyncUserInfo:
                return ParseSyncUserInfoData(reader, commonData);
            case LogType.SyncCommand:
                return ParseSyncCommandData(reader, commonData);
            case LogType.SyncCommandError:
                return ParseSyncCommandErrorData(reader, commonData);
            default:
                return ParseSimpleData(reader, commonData);
            }
        }

        /// <summary>
        /// デッキ情報を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>デッキ情報</returns>
        private static LogData ParseDeckInfoData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // The list follows the writer's order: group, person, civ and age at indices 0..3, ten
            // ids at 4..13, then the weapon count at 14. Every position after index 14 therefore
            // depends on that count.
            var data = new System.Collections.Generic.List<object>();
            // groupId
            data.Add(reader.ReadByte());
            // personId
            data.Add(reader.ReadInt64());
            // civId
            data.Add(reader.ReadByte());
            // age
            data.Add(reader.ReadByte());
            // 英霊/兵装
            for (int i = 0; i < 10; ++i) {
                // The five hero ids and the five soldier ids are read together as ten ints, hero
                // ids first.
                data.Add(reader.ReadInt32());
            }
            // weaponList
            byte weaponListCount = reader.ReadByte();
            data.Add(weaponListCount);
            for (int i = 0; i < weaponListCount; ++i) {
                data.Add(reader.ReadInt32());
            }
            // buildingList
            byte buildingListCount = reader.ReadByte();
            data.Add(buildingListCount);
            for (int i = 0; i < buildingListCount; ++i) {
                data.Add(reader.ReadInt32());
                // Each building adds two entries, its int id and then its level byte.
                data.Add(reader.ReadByte());
            }
            // garrisonMaxHp
            data.Add(reader.ReadInt32());
            return new LogData(commonData, data.ToArray());
        }

        /// <summary>
        /// 戦場条件を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>戦場条件</returns>
        private static LogData ParseBattleConditionData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // Element 0 is cast to BattleType and element 1 is a long; GetBattleInfo reads exactly
            // these two.
            object[] data = {
                // battleType
                (Sisters.BattleType)reader.ReadByte(),
                // battleId
                reader.ReadInt64(),
                // mapId
                reader.ReadInt16(),
                // aiMasterId
                reader.ReadByte(),
                // aiRandomId
                reader.ReadByte(),
                // startBr
                reader.ReadInt16(),
                // playerGarrisonPos
                reader.ReadByte(),
                // enemyGarrisonPos
                reader.ReadByte()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 英霊出撃情報を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>英霊出撃情報</returns>
        private static LogData ParseHeroSortieData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // The first two entries are the integer part and hundredths of the time as written by
            // WriteElapseTime. The caller has to combine them, so 12 and 34 mean 12.34.
            object[] data = {
                // elapseTime
                reader.ReadInt16(),
                // elapseTime(小数部)
                reader.ReadByte(),
                // groupId
                reader.ReadByte(),
                // heroIdx
                reader.ReadByte(),
                // useBr
                reader.ReadInt16()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 兵装出撃情報を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>兵装出撃情報</returns>
        private static LogData ParseWeaponSortieData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // Same shape as the hero sortie record, with the weapon index in place of the hero
            // index.
            object[] data = {
                // elapseTime
                reader.ReadInt16(),
                // elapseTime(小数部)
                reader.ReadByte(),
                // groupId
                reader.ReadByte(),
                // weaponIdx
                reader.ReadByte(),
                // useBr
                reader.ReadInt16()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 施設建築情報を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>施設建築情報</returns>
        private static LogData ParseBuildBuildingData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // The time pair is followed by group, the int building id, the short cost and the two
            // coordinate bytes.
            object[] data = {
                // elapseTime
                reader.ReadInt16(),
                // elapseTime(小数部)
                reader.ReadByte(),
                // groupId
                reader.ReadByte(),
                // buildingMasterId
                reader.ReadInt32(),
                // useBr
                reader.ReadInt16(),
                // xIdx
                reader.ReadByte(),
                // yIdx
                reader.ReadByte()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 英霊スキル使用情報を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>英霊スキル使用情報</returns>
        private static LogData ParseUseSkillData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // Only the time pair, group and hero index, a five-byte payload.
            object[] data = {
                // elapseTime
                reader.ReadInt16(),
                // elapseTime(小数部)
                reader.ReadByte(),
                // groupId
                reader.ReadByte(),
                // heroIdx
                reader.ReadByte()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// ガーリソンのダメージ情報を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>ガーリソンのダメージ情報</returns>
        private static LogData ParseGarrisonDamageData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // elapseTime is a float here, matching AddGarrisonDamage, and objectType is cast back
            // to the enum.
            object[] data = {
                // elapseTime
                reader.ReadSingle(),
                // groupId
                reader.ReadByte(),
                // damage
                reader.ReadInt32(),
                // objectType
                (BattleObjectType)reader.ReadByte(),
                // index
                reader.ReadByte(),
                // attackerModelKeyHash
                reader.ReadInt32()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 戦場概要情報を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>戦場概要情報</returns>
        private static LogData ParseBattleSummaryData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // The float battle time is followed by the byte auto count.
            object[] data = {
                // 戦場時間
                reader.ReadSingle(),
                // autoCount
                reader.ReadByte()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 消費資源を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>消費資源情報</returns>
        private static LogData ParseConsumeResourceData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // The last byte is cast back to BattleObjectType.
            object[] data = {
                // groupId
                reader.ReadByte(),
                // beforeBr
                reader.ReadInt16(),
                // afterBr
                reader.ReadInt16(),
                // 消費者
                (BattleObjectType)reader.ReadByte()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 採掘資源の追加を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>採掘資源追加情報</returns>
        private static LogData ParseHarvestBrAddedData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // The shorts hold the added and resulting amounts, and the trailing int is the
            // harvester hash.
            object[] data = {
                // groupId
                reader.ReadByte(),
                // addBr
                reader.ReadInt16(),
                // afterBr
                reader.ReadInt16(),
                // xIdx
                reader.ReadByte(),
                // yIdx
                reader.ReadByte(),
                // harvester
                reader.ReadInt32()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// スキルによる資源追加を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>スキル資源追加情報</returns>
        private static LogData ParseSkillBrAddedData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // skillId comes back as a short, as AddSkillBrAdded narrowed it.
            object[] data = {
                // groupId
                reader.ReadByte(),
                // addBr
                reader.ReadInt16(),
                // afterBr
                reader.ReadInt16(),
                // skillId
                reader.ReadInt16(),
                // deckIdx
                reader.ReadByte()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 枯渇した資源地帯位置を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>枯渇資源地帯情報</returns>
        private static LogData ParseDepletionResourceLandData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // The coordinates come before groupId, mirroring AddDepletionResourceLand.
            object[] data = {
                // xIdx
                reader.ReadByte(),
                // yIdx
                reader.ReadByte(),
                // groupId
                reader.ReadByte(),
                // lastHarvester
                reader.ReadInt32()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 変化した資源地帯を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>資源地帯変化情報</returns>
        private static LogData ParseChangeResourceLandData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // The harvester int comes right after groupId, before the two coordinate pairs.
            object[] data = {
                // groupId
                reader.ReadByte(),
                // harvester
                reader.ReadInt32(),
                // prevXIdx
                reader.ReadByte(),
                // prevYIdx
                reader.ReadByte(),
                // nextXIdx
                reader.ReadByte(),
                // nextYIdx
                reader.ReadByte()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 資源追加地帯を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>資源追加地帯情報</returns>
        private static LogData ParsePopResourceLandData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // Two bytes, x then y.
            object[] data = {
                // xIdx
                reader.ReadByte(),
                // yIdx
                reader.ReadByte()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 初期資源地帯を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>[0]に件数、以降x,yの順</returns>
        private static LogData ParseInitResourceLandData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // Example: a count of 3 gives length (3 << 1) + 1 = 7, so data[0] = 3 and data[1..6]
            // hold x0, y0, x1, y1, x2, y2.
            byte count = reader.ReadByte();
            int length = (count << 1) + 1;
            object[] data = new object[length];
            data[0] = count;
            for (int i = 1; i < length; i++) {
                data[i] = reader.ReadByte();
            }
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 同期ユーザー情報を解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>同期ユーザー情報</returns>
        private static LogData ParseSyncUserInfoData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // Fifteen entries: three short and byte RTT pairs, three byte and byte FPS pairs, then
            // three int counters.
            object[] data = {
                // avRtt
                reader.ReadInt16(),
                reader.ReadByte(),
                // maxRtt
                reader.ReadInt16(),
                reader.ReadByte(),
                // minRtt
                reader.ReadInt16(),
                reader.ReadByte(),
                // avFps
                reader.ReadByte(),
                reader.ReadByte(),
                // maxFps
                reader.ReadByte(),
                reader.ReadByte(),
                // minFps
                reader.ReadByte(),
                reader.ReadByte(),
                // calcCount
                reader.ReadInt32(),
                // commandPlayerErrorCount
                reader.ReadInt32(),
                // commandTotalErrorCount
                reader.ReadInt32()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 同期コマンドを解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>同期コマンド情報</returns>
        private static LogData ParseSyncCommandData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // The generation time comes back as separate minute, second and hundredths bytes; the
            // hour and date were never stored.
            object[] data = {
                // id
                reader.ReadInt32(),
                // elapsedTime
                reader.ReadSingle(),
                // sequenceNo
                reader.ReadInt32(),
                // commandCode
                (char)reader.ReadByte(),
                // isPlayerCommand
                reader.ReadByte(),
                // 生成時刻(分)
                reader.ReadByte(),
                // 生成時刻(秒)
                reader.ReadByte(),
                // 生成時刻(1/100秒)
                reader.ReadByte(),
                // execStatus
                reader.ReadByte()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// 同期コマンドエラーを解析する
        /// </summary>
        /// <param name="reader">読み取り元</param>
        /// <returns>同期コマンドエラー情報</returns>
        private static LogData ParseSyncCommandErrorData(System.IO.BinaryReader reader, LogCommonData commonData) {
            // Same layout as the SyncCommand record, plus the length-prefixed message string at
            // the end.
            object[] data = {
                // id
                reader.ReadInt32(),
                // elapsedTime
                reader.ReadSingle(),
                // sequenceNo
                reader.ReadInt32(),
                // commandCode
                (char)reader.ReadByte(),
                // isPlayerCommand
                reader.ReadByte(),
                // 生成時刻(分)
                reader.ReadByte(),
                // 生成時刻(秒)
                reader.ReadByte(),
                // 生成時刻(1/100秒)
                reader.ReadByte(),
                // execStatus
                reader.ReadByte(),
                // exceptionMessage
                reader.ReadString()
            };
            return new LogData(commonData, data);
        }

        /// <summary>
        /// ログが元とするデータ型
        /// </summary>
        private enum DataType:byte
        {
            /// <summary>
            /// The value 0 is never written, because AddLog returns on None before writing
            /// anything.
            /// </summary>
            None,
            /// <summary>
            /// Values 1..7 are the stored type byte, so reordering these members would change how
            /// existing logs are read.
            /// </summary>
            Byte,
            Int16,
            Int32,
            Int64,
            Float,
            Double,
            String,
        }

        /// <summary>
        /// ログ種類
        /// </summary>
        public enum LogType : ushort
        {
            /// <summary>
            /// Each value is stored as a ushort in the record header and identifies the record in
            /// saved data. Only types with a case in ParseLogData have a structured payload.
            /// </summary>
            Fps = 1,
            Rtt = 2,
            Suspend = 3,
            Resume = 4,
            DeckInfo = 1000,
            BattleCondition = 1001,
            HeroSortie = 1002,
            BattleElapsedTime = 1003,
            WeaponSortie = 1004,
            BuildBuilding = 1005,
            UseSkill = 1006,
            GarrisonDamage = 1007,
            ConsumeResource = 1008,
            HarvestBrAdded = 1009,
            SkillBrAdded = 1010,
            DepletionResourceLand = 1011,
            ChangeResourceLand = 1012,
            PopResourceLand = 1013,
            InitResourceLand = 1014,
            BattleBreakStatus = 2998,
            BattleSummary = 2999,
            SyncUserInfo = 3000,
            SyncCommand = 3001,
            SyncCommandError = 3002,
            /// <summary>
            /// The largest ushort, used by AddLog(string).
            /// </summary>
            FreeText = 65535,
        }

        /// <summary>
        /// ログ共通部
        /// </summary>
        private struct LogCommonData {
            /// <summary>
            /// The constructor fills these in header order. At the end of the data ReadByte throws,
            /// which GetBattleInfo relies on to stop.
            /// </summary>
            public byte Version;
            public ushort LogType;
            public byte Hour;
            public byte Min;
            public byte Sec;

            public LogCommonData(System.IO.BinaryReader reader) {
                this.Version = reader.ReadByte();
                this.LogType = reader.ReadUInt16();
                this.Hour = reader.ReadByte();
                this.Min = reader.ReadByte();
                this.Sec = reader.ReadByte();
            }
        }

        /// <summary>
        /// ログ詳細
        /// </summary>
        private struct LogData
        {
            /// <summary>
            /// Holds CommonData.LogType cast to the enum, so type checks need no cast.
            /// </summary>
            public LogType Type;
            public LogCommonData CommonData;
            /// <summary>
            /// The layout depends on Type and is whatever the matching Parse method built.
            /// </summary>
            public object[] Data;

            public LogData(LogCommonData commonData, object[] data) {
                this.Type = (LogType)commonData.LogType;
                this.CommonData = commonData;
                this.Data = data;
            }
        }

        /// <summary>
        /// イベントログとして出力する使用オブジェクトの種類
        /// </summary>
        public enum BattleObjectType:byte {
            /// <summary>なにもなし</summary>
            None,
            /// <summary>英霊(master_hero)</summary>
            Hero,
            /// <summary>兵装(master_weapon_status)</summary>
            Weapon,
            /// <summary>施設(mater_building)</summary>
            Building,
            /// <summary>英霊スキル(master_hero_skill)</summary>
            HeroSkill,
        }
        #endregion
    }
}
