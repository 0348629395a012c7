/*
 * Queues and runs battle commands so that both peers of a synced battle execute them in one agreed
 * order. A locally built command gets an id, enters the static queue as waiting (sequence 0) and
 * is logged. A command rebuilt from the peer goes through TryEnqueue, which takes its sequence
 * number from its position in the shared log, validates it, gives it a start time and sends the
 * outcome back. AppendResult applies such an outcome to the matching waiting local command. Update
 * then runs due commands in sorted order, and only when each sequence follows the last executed
 * one; it raises ExceptionEvent when the order breaks or a command waits too long. All state is
 * static and shared by every command, between Initialize and Finalize.
 */
using Battle.Log;
using DataModel;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle.SyncBattle.Core.Command
{
    /// <summary>
    /// Subclasses supply Validate (checked in TryEnqueue before scheduling), ValidateExec (checked
    /// in Update when the command is due, and it may call Fail), Execute and Send; the protected
    /// On* hooks run at enqueue, result, fail and clear.
    /// </summary>
    public abstract class SyncBaseCommand : IComparable<SyncBaseCommand>
    {
        /// <summary>
        /// A split happens when the live segment reaches 250 entries (200 + 50); each split moves
        /// exactly 200 entries into a new archived segment.
        /// </summary>
        private const int LOG_SPLIT_THRESHOLD = 200;
        private const int LOG_SPLIT_BUFFER = 50;
        /// <summary>
        /// Local id taken from nextId, which starts at 1; it stays 0 on a command built by the
        /// remote constructor, which stores the sender's id in enemyId instead.
        /// </summary>
        protected int id;
        protected int enemyId;
        /// <summary>
        /// Primary sort key of both the queue and the log; a locally built command takes it from
        /// serverTime.CurrentFromStartingPoint.
        /// </summary>
        protected double generatedTime;
        /// <summary>
        /// Stays 0 until TryEnqueue or AppendResult sets it; isReady treats 0 as not scheduled.
        /// </summary>
        protected double scheduledTime;

        protected bool done;
        protected bool fail;

        /// <summary>
        /// Cost summed by ExpectedUseResourceInQueue; stays 0 unless a subclass sets it.
        /// </summary>
        protected int expectedUseBr;

        /// <summary>
        /// 0 means the command still waits for its number (isWait); any other value is its place in
        /// the shared execution order.
        /// </summary>
        private int sequence;
        /// <summary>
        /// The local battalion's resources for a locally built command, the sender's value for a
        /// received one; Update pushes it to the enemy battalion before running an enemy command.
        /// </summary>
        private int br;

        private static int nextId = 1;

        #region static

        /// <summary>
        /// Re-sorted by CompareTo after every insert; Update walks it from the front and stops at
        /// the first command that cannot run yet.
        /// </summary>
        private static List<SyncBaseCommand> commandQueue;

        /// <summary>
        /// Index 0 is the live segment (CurrentLogs) and archived 200-entry blocks are appended
        /// after it, so Count - 1 is the number of archived blocks, used as a sequence offset.
        /// </summary>
        private static IList<List<SyncCommandLog>> commandLogs;

        static private BattleModel.BattleBattalionModel myBattalion;
        static private BattleModel.BattleBattalionModel enemyBattalion;


        /// <summary>
        /// Sequence of the last command executed or skipped as failed; the next one to run must be
        /// exactly one higher.
        /// </summary>
        static private int lastExecSequenceID;

        /// <summary>
        /// Read once in Initialize and used only to break ties in CompareTo.
        /// </summary>
        static private bool isHost;

        #endregion static
        #region event

        /// <summary>
        /// Initialize and Finalize both clear the handlers, so subscribers must attach after
        /// Initialize; this class raises only Discontinuity and WaitOverTime.
        /// </summary>
        public static event Action<ErrorStatus> ExceptionEvent;

        #endregion event

        public enum ErrorStatus
        {
            Discontinuity,
            WaitOverTime,
            ErrorCause,
            ReconnectionEnd
        }

        /// <summary>
        /// Base part of a locally built command: takes the next id, stamps time and resources, then
        /// queues itself as waiting and logs itself. It dereferences serverTime, so it needs a sync
        /// battle with a PhotonConnector instance, and Initialize must have run so the queue and
        /// log exist.
        /// </summary>
        protected SyncBaseCommand()
        {
            if (myBattalion == null)
            {
                myBattalion = BattleModel.BattleBattalionModel.Get(BattleCondition.MyArmy.GroupID);
            }
            id = nextId;
            generatedTime = serverTime.CurrentFromStartingPoint;
            br = myBattalion.BattleResources;
            nextId++;
            Set(this);
            SetLog(this);
        }

        /// <summary>
        /// Rebuilds a command received from the peer: the sender's id goes into enemyId, which
        /// marks it as an enemy command; nothing is queued or logged here, since TryEnqueue does
        /// that.
        /// </summary>
        protected SyncBaseCommand(int id, int sequence, double generatedTime, double scheduledTime, int br)
        {
            this.enemyId = id;
            this.sequence = sequence;
            this.generatedTime = generatedTime;
            this.scheduledTime = scheduledTime;
            this.br = br;
        }

        #region property

        public abstract char CommandCode { get; }

        /// <summary>
        /// Local ids start at 1, so a nonzero id decides; a received command falls back to enemyId.
        /// </summary>
        public int ID { get { return id == 0 ? enemyId : id; } }
        public bool IsEnemyCommand { get { return enemyId != 0; } }

        public int SequenceNo { get { return sequence; } }

        public double ScheduledTime { get { return scheduledTime; } }

        public double GeneratedTime { get { return generatedTime; } }

        public int BR { get { return br; } }

        /// <summary>
        /// Null outside a sync battle or without a PhotonConnector instance; the members that use
        /// it assume it is set.
        /// </summary>
        protected BattlePhotonServerTime serverTime { get { return DataModel.BattleCondition.IsSync && PhotonConnector.Instance != null ? PhotonConnector.Instance.ServerTime : null; } }

        public bool IsDone { get { return done; } }
        public bool IsFail { get { return fail; } }

        protected bool isEnemyCommand { get { return enemyId != 0; } }

        private bool isWait { get { return sequence == 0; } }
        private bool isWaitExec { get { return !isWait && !IsFail; } }

        /// <summary>
        /// True only for a sequenced, non-failed command whose nonzero start time is already behind
        /// the server clock.
        /// </summary>
        private bool isReady
        {
            get
            {
                return isWaitExec && Math.Abs(scheduledTime) > 0 && scheduledTime < serverTime.Current;
            }
        }
        /// <summary>
        /// How far the server clock is past the start time, or 0 when not ready; Update raises
        /// WaitOverTime once this exceeds 3 while ValidateExec keeps refusing.
        /// </summary>
        private double ReadyTime
        {
            get
            {
                if (isReady)
                {
                    return serverTime.Current - scheduledTime;
                }

                return 0;
            }
        }

        public static List<SyncCommandLog> CurrentLogs
        {
            get
            {
                // Null after Finalize or before the first Initialize.
                if (commandLogs == null || commandLogs.Count == 0) return null;
                return commandLogs[0];
            }
        }

        public static int LastExecSequenceID { get { return lastExecSequenceID; } }
        #endregion property

        #region public method

        // Called first
        public static void Initialize()
        {
            // Resets the queue, id counter, host flag, last executed sequence and cached
            // battalions for a new battle.
            if (commandQueue == null) commandQueue = new List<SyncBaseCommand>();
            commandQueue.Clear();
            SyncBaseCommand.nextId = 1;

            isHost = PhotonNetwork.isMasterClient;

            // Created only when missing, with one empty live segment, so entries logged before a
            // repeated Initialize are kept.
            if (commandLogs == null)
            {
                commandLogs = new List<List<SyncCommandLog>>();
                commandLogs.Add(new List<SyncCommandLog>());
            }

            lastExecSequenceID = 0;

            myBattalion = null;
            enemyBattalion = null;

            SyncBaseCommand.ExceptionEvent = null;
        }

        // Called SequentialUpdate
        public static void Update()
        {
            // Failed entries only advance the sequence counter. The pass stops at the first
            // command that is not ready, that ValidateExec refuses without failing, or whose
            // sequence does not follow the last one, so later commands never overtake it.
            if (!BattleBaseCtrl.SyncInstance.IsBattle)
            {
                return;
            }
            if (commandQueue == null || commandQueue.Count == 0) return;

            for (int i = 0, imax = commandQueue.Count; i < imax; i++)
            {
                if (commandQueue[i].IsFail)
                {
                    // A failed command still owns its sequence number, so it is consumed here to
                    // keep the count continuous.
                    CheckSequenceIsContinuity(commandQueue[i].sequence);
                    continue;
                }
                if (!commandQueue[i].isReady)
                {
                    break;
                }

                if (commandQueue[i].isEnemyCommand)
                {
                    if (enemyBattalion == null)
                    {
                        // Cached lazily and reset by Initialize and Finalize.
                        enemyBattalion = BattleModel.BattleBattalionModel.Get(BattleCondition.EnemyArmy.GroupID);
                    }
                    // The peer's resource value at sending time is applied before ValidateExec, so
                    // the enemy side's cost checks see it.
                    enemyBattalion.SyncBattleResource(commandQueue[i].BR);
                }

                // 自身の時刻では、まだ実行できない場合はループを抜ける
                if (!commandQueue[i].ValidateExec())
                {
                    // ValidateExec may have called Fail; the command is then consumed like any
                    // failed one and the pass goes on.
                    if (commandQueue[i].IsFail)
                    {
                        CheckSequenceIsContinuity(commandQueue[i].sequence);
                        continue;
                    }

                    // Example: start time 100.0 and server time 103.5 give ReadyTime 3.5, above 3,
                    // so WaitOverTime is raised; the command stays queued either way.
                    if (ExceptionEvent != null && commandQueue[i].ReadyTime > 3)
                    {
                        // ここまできたら例外レベル
                        BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.SyncCommandError, commandQueue[i], true, "WaitOverException cause");
                        ExceptionEvent.Invoke(ErrorStatus.WaitOverTime);
                    }

                    break;
                }
                else
                {
                    if (CheckSequenceIsContinuity(commandQueue[i].sequence))
                    {
                        commandQueue[i].Execute();
                        // done is set only after Execute returns, and the log entry is rewritten
                        // without re-sorting.
                        commandQueue[i].done = true;

                        ChangeLog(commandQueue[i], false);
                    }
                    else
                    {
                        // CheckSequenceIsContinuity has already raised Discontinuity; the command
                        // stays queued for a later pass.
                        BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.SyncCommandError, commandQueue[i], true, "Discontinuity cause");
                        break;
                    }
                }
            }
            // Done and failed commands leave the queue only here, after the pass, and each is
            // written to the battle log.
            commandQueue.RemoveAll(c =>
            {
                if (c.IsFail || c.IsDone)
                {
                    BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.SyncCommand, c, false, string.Empty);
                    return true;
                }

                return false;
            });

            BasicCommand.ExecuteCommands();
        }

        //　シーン終了時　設定リセット
        public static void Finalize()
        {
            // Unlike Initialize, this also drops the log list, so Initialize must run again before
            // any command is built or any log call is made.
            if (commandQueue != null) commandQueue.Clear();
            commandQueue = null;
            SyncBaseCommand.nextId = 1;

            isHost = false;

            if (commandLogs != null)
            {
                commandLogs.Clear();
            }
            commandLogs = null;
            lastExecSequenceID = 0;

            myBattalion = null;
            enemyBattalion = null;

            SyncBaseCommand.ExceptionEvent = null;
        }

        /// <summary>
        /// For a command built by the remote constructor: logs it, takes its sequence, then either
        /// schedules and queues it or marks it failed; the outcome goes to the log, to OnTryEnqueue
        /// and back to the peer.
        /// </summary>
        public void TryEnqueue()
        {
            SetLog(this);
            // Must follow SetLog, because GetSequenceID looks up this command's own entry.
            // Example: no archived segment and the entry sorted to index 4 gives sequence 5.
            this.sequence = GetSequenceID(this);

            if (this.Validate())
            {
                this.SetScheduleTime();
                SyncBaseCommand.Set(this);
            }
            else
            {
                this.fail = true;
            }

            ChangeLog(this);

            OnTryEnqueue();

            SendResult();
        }

        // コマンド受信時
        public static void AppendResult(int id, int sequence, double scheduleTime, bool fail)
        {
            // Only a local command still waiting matches, so a second result for the same id
            // throws: the first one gave it a nonzero sequence and Get skips it.
            var command = Get(id);
            if (command == null) throw new Exception("try get wait command fail > " + id + ", " + sequence);

            command.sequence = sequence;
            command.scheduledTime = scheduleTime;
            command.fail = fail;

            command.OnAppendResult();
            ChangeLog(command);
        }

        public static bool ExistCommandInQueue<T>() where T : SyncBaseCommand
        {
            if (commandQueue != null && commandQueue.Count > 0)
            {
                // Only commands that are neither failed nor done count.
                return commandQueue.Exists(c => !c.IsFail && !c.IsDone && c is T);
            }

            return false;
        }

        public static bool ExistCommandInQueue<T>(Predicate<T> predicate) where T : SyncBaseCommand
        {
            // A null predicate falls back to the type-only check.
            if (predicate == null) return ExistCommandInQueue<T>();

            if (commandQueue != null && commandQueue.Count > 0)
            {
                return commandQueue.Exists(c =>
                {
                    if (c.IsFail || c.IsDone)
                    {
                        return false;
                    }

                    var t = c as T;
                    return (t != null && predicate(t));
                });
            }

            return false;
        }

        public static int ExpectedUseResourceInQueue()
        {
            var total = 0;

            // Waiting commands count, and so do done ones until Update removes them at the end of
            // its pass.
            if (commandQueue != null && commandQueue.Count > 0)
            {
                foreach (var item in commandQueue)
                {
                    // 受け取ったらBRが減る、失敗していた場合は減らない
                    if (!item.IsFail)
                    {
                        total += item.expectedUseBr;
                    }
                }
            }

            return total;
        }

        public int CompareTo(SyncBaseCommand obj)
        {
            // Times within 1e-7 count as equal. Then same-side commands go by ID; across sides, a
            // waiting command goes after a sequenced one, and otherwise the host's command goes
            // first. Example: own A and enemy B at equal time, both sequenced: on the host A sorts
            // first, on the guest B (the host's) does.
            double step = (generatedTime - obj.generatedTime);
            if (Math.Abs(step) < 1e-07)
            {
                if (this.isEnemyCommand == obj.isEnemyCommand)
                {
                    return ID - obj.ID;
                }
                else
                {
                    if (this.isWait == obj.isWait)
                    {
                        if (IsEnemyCommand) return isHost ? 1 : -1;
                        return isHost ? -1 : 1;
                    }
                    else
                    {
                        return isWait ? 1 : -1;
                    }
                }
            }
            return step > 0 ? 1 : -1;
        }

        #endregion public method

        public static void Clear()
        {
            // 相手のログはほとんど確認不要なので一度だけキャッチ
            for (int i = commandLogs.Count - 1; 0 <= i; i--)
            {
                // 最終同期の番号を超えている　もしくは、List一周目でキューに未実行のコマンドが残っている場合
                commandLogs[i].RemoveAll(l => l.Sequence > LastExecSequenceID
                    || (commandQueue.Count > 0 && commandQueue.Exists(c => c.isEnemyCommand == l.IsEnemyCommand && c.ID == l.ID))
                );

                // 最終配列以外で空になったらクリアして解放できるようにする
                if (commandLogs.Count > 1 && commandLogs[i].Count == 0)
                {
                    commandLogs.RemoveAt(i);
                }
            }

            // Subclasses undo side effects in OnClear before the queue is emptied.
            foreach (var c in commandQueue)
            {
                c.OnClear();
            }

            commandQueue.Clear();
        }

        // コマンドの最終実行番号
        public static void SyncLastSequenceID(int sequenceID)
        {
            // Adopts the given number and drops live entries beyond it.
            lastExecSequenceID = sequenceID;

            // 同期も不要なログは削除
            CurrentLogs.RemoveAll(c => c.Sequence > sequenceID);
        }

        // シンクログ
        public static void SyncLog(SyncCommandLog command)
        {
            // Adds the given entry as it is, sorted into the live segment.
            SetLog(command);
        }

        // 全ログ取得
        public static SyncCommandLog[] GetLogs(int[] missingIds)
        {
            // Searches the live segment only; archived segments are not searched.
            if (missingIds == null || missingIds.Length == 0) return new SyncCommandLog[0];

            var log = CurrentLogs.FindAll(c => Extensions.Contains(missingIds, c.Sequence));
            if (log == null || log.Count == 0) return new SyncCommandLog[0];

            return log.ToArray();
        }

        public static int[] GetMissingSequenceIDs()
        {
            // Walks the live segment in its current order, expecting numbers from the archived
            // offset + 1, and collects the gaps; an entry with sequence 0 also uses up one
            // expected number. Example: no archive and entries 1, 2, 5 give [3, 4]; entries 1, 0,
            // 3 give [].
            var list = new List<int>(CurrentLogs.Count);
            var sequenceID = (commandLogs.Count - 1) * LOG_SPLIT_THRESHOLD + 1;
            for (int i = 0, imax = CurrentLogs.Count; i < imax; i++)
            {
                if (CurrentLogs[i].Sequence == 0 || CurrentLogs[i].Sequence == sequenceID)
                {
                    sequenceID++;
                    continue;
                }

                while (sequenceID < CurrentLogs[i].Sequence)
                {
                    list.Add(sequenceID);
                    sequenceID++;
                }
                sequenceID = CurrentLogs[i].Sequence + 1;
            }

            return list.ToArray();
        }
        /// <summary>
        /// The first part holds numbers still needed from the peer, the second the entries to send
        /// it.
        /// </summary>
        public static Daughters.Tuple<int[], SyncCommandLog[]> GetMissingSequenceIDs(int[] missingIDs)
        {
            var list = new List<SyncCommandLog>(GetLogs(missingIDs));

            var ids = new List<int>(CurrentLogs.Count);

            var arr = GetMissingSequenceIDs();
            for (int i = arr.Length - 1; 0 <= i; i--)
            {
                if (Extensions.Contains(missingIDs, arr[i]))
                {
                    // A number both peers lack becomes a failed placeholder, logged locally and
                    // sent, so continuity checks can skip it on both sides.
                    var e = SyncCommandLog.Empty(arr[i]);
                    list.Add(e);
                    SetLog(e);
                }
                else
                {
                    ids.Add(arr[i]);
                }
            }

            // Numbers up to LastExecSequenceID not covered by live entries or by gaps are
            // requested too. Example: no archive, LastExec 10, 6 live entries and 1 gap: i runs
            // from 8 to 10, adding 8, 9 and 10.
            var prev = (commandLogs.Count - 1) * LOG_SPLIT_THRESHOLD;
            var end = LastExecSequenceID - prev;
            if (CurrentLogs.Count < end)
            {
                for (int i = CurrentLogs.Count + ids.Count + 1, imax = end; i <= imax; i++)
                {
                    ids.Add(prev + i);
                }
            }

            return new Daughters.Tuple<int[], SyncCommandLog[]>(ids.ToArray(), list.ToArray());
        }

        protected virtual void OnTryEnqueue()
        {
        }

        protected virtual void OnAppendResult()
        {
        }

        protected virtual void OnFail()
        {
        }

        protected virtual void OnClear()
        {
        }

        public abstract bool ValidateExec();

        public abstract bool Validate();

        public abstract void Execute();

        public abstract void Send();

        protected void Fail()
        {
            // Used from ValidateExec: marks the failure, lets the subclass undo side effects, and
            // rewrites the log entry without re-sorting.
            fail = true;

            OnFail();
            ChangeLog(this, false);
        }

        static private SyncBaseCommand Get(int id)
        {
            if (commandQueue == null) return null;

            // Matches only local commands still waiting for a result; received commands keep id 0
            // and never match.
            return commandQueue.Find(c => c.id != 0 && c.id == id && c.isWait);
        }

        // コマンドキューに追加する
        static private void Set(SyncBaseCommand command)
        {
            // A received command has id 0, so Get returns null and it is always added; a local one
            // already waiting is not added twice.
            var exist = Get(command.id);
            if (exist != null)
            {
                return;
            }
            commandQueue.Add(command);
            commandQueue.Sort();
        }

        static private SyncCommandLog? GetLog(Predicate<SyncCommandLog> predicate)
        {
            // Searches the live segment only, and throws when the log list does not exist.
            if (commandLogs == null) throw new Exception("Get fail..commandLogs is not initialize.");

            var index = CurrentLogs.FindIndex(predicate);
            if (index < 0) return null;

            return CurrentLogs[index];
        }

        static private void SetLog(SyncBaseCommand command, bool needSort = true)
        {
            SetLog(command.ToLog(), needSort);
        }

        static private void SetLog(SyncCommandLog log, bool needSort = true)
        {
            CurrentLogs.Add(log);
            // Example: adding the 250th entry moves the first 200 in current order into a new
            // archived segment and leaves 50 live.
            if (CurrentLogs.Count >= LOG_SPLIT_THRESHOLD + LOG_SPLIT_BUFFER)
            {
                commandLogs.Add(CurrentLogs.GetRange(0, LOG_SPLIT_THRESHOLD));
                CurrentLogs.RemoveRange(0, LOG_SPLIT_THRESHOLD);
            }

            if (needSort) CurrentLogs.Sort();
        }

        static private void ChangeLog(SyncBaseCommand command, bool needSort = true)
        {
            // If no live entry matches, the new snapshot is simply added.
            RemoveLog(c => c.IsEnemyCommand == command.isEnemyCommand && c.ID == command.ID);

            SetLog(command, needSort);
        }

        static private void RemoveLog(Predicate<SyncCommandLog> predicate)
        {
            if (commandLogs == null) throw new Exception("Get fail..commandLogs is not initialize.");

            var index = CurrentLogs.FindIndex(predicate);
            if (index < 0) return;

            CurrentLogs.RemoveAt(index);
        }

        // これより先にしか処理できない時刻
        private void SetScheduleTime()
        {
            // 自分がコマンドを発行してから他端末からコマンドが送られてきた時用
            double calcMargin = Math.Max(serverTime.CurrentFromStartingPoint - this.generatedTime, 0);
            // Pushes the start later by the command's age. Example: generated at 10.0, 10.4 since
            // start now, server time 500.0: margin 0.4, start 500.4; a negative age counts as 0.
            this.scheduledTime = serverTime.Current + calcMargin;
        }

        static private int GetSequenceID(SyncBaseCommand command)
        {
            // 相手が生成したコマンドの、次の番号を発行（複数不一致が起きても問題なく処理できる）
            var seq = CurrentLogs.FindIndex(c => c.IsEnemyCommand && c.ID == command.ID) + 1;
            // When no matching entry exists, FindIndex gives -1, so only the offset is returned.
            seq += (commandLogs.Count - 1) * LOG_SPLIT_THRESHOLD;
            return seq;
        }

        static private bool CheckSequenceIsContinuity(int sequence)
        {
            // Accepts last + 1 at once. A larger number is accepted only when an entry for last +
            // 1 exists and the scan finds no non-failed entry before reaching the sequence or a
            // number with no entry. Example: last 4, sequence 7, entries 5 and 6 failed: accepted.
            // Entry 5 not failed, no entry 5, or a sequence at or below the last: Discontinuity
            // and false.
            if (sequence != lastExecSequenceID + 1)
            {
                // おそらく途中で不成功扱いになって垢欠番の可能性がある
                int nextId = lastExecSequenceID + 1;
                // The lambda captures nextId, so each lookup in the loop below uses the updated
                // number.
                SyncCommandLog? next = GetLog(c => c.Sequence == nextId);

                bool isMissing = next.HasValue && (nextId < sequence);
                if (isMissing) // 本当に欠番
                {
                    // 欠番の場合は失敗しているか確認する
                    for (; next.HasValue && nextId < sequence; next = GetLog(c => c.Sequence == nextId))
                    {
                        if (!next.Value.IsFail)
                        {
                            // 次の番号が存在しないことが確定、欠番ではない
                            isMissing = false;
                            break;
                        }
                        nextId++;
                    }
                }

                if (!isMissing)
                {
                    Debug.LogError("[exec]sequence is no continuity (" + lastExecSequenceID + "->" + sequence + ")");
                    if (ExceptionEvent != null)
                    {
                        ExceptionEvent.Invoke(ErrorStatus.Discontinuity);
                    }

                    return false;
                }
            }

            lastExecSequenceID = sequence;

            return true;
        }

        private void SendResult()
        {
            BattleBaseCtrl.SyncInstance.PhotonCommand.SendCommandResult(this);
        }

        private SyncCommandLog ToLog()
        {
            // A snapshot of the current state; later changes reach the log only through ChangeLog.
            return new SyncCommandLog(id, enemyId, generatedTime, sequence, done, fail);
        }
    }

    /// <summary>
    /// A struct, so every copy is independent; entries are updated by removing and re-adding them.
    /// </summary>
    public struct SyncCommandLog : IComparable<SyncCommandLog>
    {
        private int id;
        private int enemyId;

        private double generatedTime;

        private int sequence;

        private bool isDone;
        private bool isFail;

        public SyncCommandLog(int id, int enemyId, double generatedTime, int sequence, bool isDone, bool isFail)
        {
            this.id = id;
            this.enemyId = enemyId;
            this.generatedTime = generatedTime;
            this.sequence = sequence;
            this.isDone = isDone;
            this.isFail = isFail;
        }

        public int ID { get { return id == 0 ? enemyId : id; } }
        public double GeneratedTime { get { return generatedTime; } }
        public int Sequence { get { return sequence; } }

        public bool IsDone { get { return isDone; } }
        public bool IsFail { get { return isFail; } }

        public bool IsEnemyCommand { get { return enemyId != 0; } }

        static public SyncCommandLog Empty(int sequence)
        {
            // No id on either side, so it counts as a local command with ID 0; marked failed so
            // continuity checks step over it.
            return new SyncCommandLog(
                0,
                0,
                PhotonConnector.Instance.ServerTime.Current,
                sequence,
                false, true
            );
        }

        public int CompareTo(SyncCommandLog obj)
        {
            // Same ordering as SyncBaseCommand.CompareTo, with sequence 0 meaning waiting and the
            // host flag read from PhotonNetwork on each call instead of the cached one.
            double step = (GeneratedTime - obj.GeneratedTime);
            if (Math.Abs(step) < 1e-07)
            {
                if (this.IsEnemyCommand == obj.IsEnemyCommand)
                {
                    return ID - obj.ID;
                }
                else
                {
                    if (this.Sequence == 0 == (obj.Sequence == 0))
                    {
                        if (IsEnemyCommand) return PhotonNetwork.player.isMasterClient ? 1 : -1;
                        return PhotonNetwork.player.isMasterClient ? -1 : 1;
                    }
                    else
                    {
                        return Sequence == 0 ? 1 : -1;
                    }
                }
            }
            return step > 0 ? 1 : -1;
        }
    }
}
