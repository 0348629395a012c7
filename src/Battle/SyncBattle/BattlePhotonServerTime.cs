/*
 * Keeps a per-frame estimate of the Photon server clock, corrected by half the round-trip time,
 * and runs queued actions once that clock reaches their time. Update counts down and re-requests
 * the server timestamp about every five seconds. Update then refreshes the cached time and fires
 * the actions that are due. Current, DeltaTime and the action queue all read the same `current`
 * value, which UpdateTime changes at most once per frame and never moves backwards by one second
 * or less. DeltaTime stays unchanged until SetStartingPoint has given the timer a nonzero origin.
 */
using System.Collections.Generic;
using Daughters;
using UnityEngine;
using System;

namespace Battle.SyncBattle
{
    /// <summary>
    /// バトルのタイマー
    /// Updateを使っているので、継承可能
    /// </summary>
    public class BattlePhotonServerTime : MonoBehaviour
    {
        /// <summary>
        /// タイムスタンプ取得の最小間隔
        /// </summary>
        private const float TimestampIntervalMinimum = 5.0f;

        /// <summary>
        /// 時間巻き戻り判別閾値
        /// </summary>
        private const float TimeLeapThreshold = 1f;

        /// <summary>
        /// Tolerance for treating `startingPoint` and `preDeltaTimePoint` as unset, that is as
        /// zero.
        /// </summary>
        public const double Epsilon = 0.0000001;

        /// <summary>
        /// 最後に現在時刻を更新したフレーム
        /// </summary>
        private int lastUpdatedFrameNo = 0;

        /// <summary>
        /// 現在時刻
        /// </summary>
        private double current = 0.0;

        /// <summary>
        /// Timerの起点時間
        /// </summary>
        private double startingPoint = 0.0;

        /// <summary>
        /// Timerのデルタタイム計算中に使用する
        /// </summary>
        private double preDeltaTimePoint = 0.0;

        /// <summary>
        /// タイムスタンプ取得再試行待機時間
        /// </summary>
        private float remainingTimeUntilFetchServer;

        /// <summary>
        /// 特定時間に呼び出されるActionの保持用
        /// </summary>
        private Queue<Daughters.Tuple<double, Action>> syncTimeActions;

        /// <summary>
        /// デルタタイムの保持用
        /// </summary>
        private double preDelta;

        /// <summary>
        /// Each read advances the delta bookkeeping. A second read in the same frame sees the same
        /// cached time, so it returns 0.
        /// </summary>
        public float DeltaTime
        {
            get
            {
                this.UpdateDeltaTime();
                return (float)this.preDelta;
            }
        }

        /// <summary>
        /// Timerの起点時間からの現在時刻
        /// </summary>
        public double CurrentFromStartingPoint
        {
            // Reading Current refreshes the cached time first, so this is measured against this
            // frame's clock.
            get { return Current - StartingPoint; }
        }

        /// <summary>
        /// 現在時刻
        /// </summary>
        public double Current
        {
            get
            {
                // Only the first read in a frame changes `current`; later reads in that frame
                // return the cached value.
                UpdateTime();
                return current;
            }
        }

        /// <summary>
        /// 次に現在時刻が更新される予定時刻
        /// </summary>
        public double NextScheduledTime
        {
            get
            {
                // Example: with current at 100.0 and an 80 ms ping, the result is 100.08.
                return Current + RTT;
            }
        }

        /// <summary>
        /// 更新前の時刻
        /// </summary>
        public double Previous { get; private set; }

        /// <summary>
        /// Timerの起点時間
        /// </summary>
        public double StartingPoint
        {
            get
            {
                return this.startingPoint;
            }
        }

        /// <summary>
        /// Ping値を取得
        /// </summary>
        public float RTT
        {
            get
            {
                // GetPing gives milliseconds; the factor converts to seconds, so 80 becomes 0.08.
                return PhotonNetwork.GetPing() * 0.001f;
            }
        }

        /// <summary>
        /// 補正されていないサーバー時刻
        /// </summary>
        private double RawServerTime
        {
            get
            {
                return PhotonNetwork.time;
            }
        }

        /// <summary>
        /// 毎フレーム実行
        /// </summary>
        private void Update()
        {
            // The countdown is clamped at 0. Reaching 0 triggers a fetch, and the fetch resets the
            // countdown to the 5 second minimum.
            remainingTimeUntilFetchServer = Math.Max(remainingTimeUntilFetchServer - Time.deltaTime, 0f);

            if (remainingTimeUntilFetchServer == 0f)
            {
                FetchServerTime();
            }

            // Refreshed before the queue check, so the due-time comparisons below use this frame's
            // time.
            UpdateTime();

            //ここに、時間によって呼び出す処理を足せば、非同期で処理が行われます
            if (this.syncTimeActions != null && 0 < this.syncTimeActions.Count)
            {
                // The count is captured up front, so at most that many heads are examined this
                // frame. Only the head is peeked, so actions fire strictly in the order they were
                // enqueued: one action that is not yet due holds back every action behind it, even
                // those already due.
                int count = this.syncTimeActions.Count;
                for (int i = count; 0 < i; i--)
                {
                    if (this.syncTimeActions.Peek().A <= this.current)
                    {
                        this.syncTimeActions.Dequeue().B();
                    }
                }
            }
        }

        /// <summary>
        /// タイムスタンプの起点取得
        /// </summary>
        public void FetchServerTime()
        {
            // A manual call also restarts the countdown, which postpones the next automatic fetch.
            remainingTimeUntilFetchServer = TimestampIntervalMinimum;
            PhotonNetwork.FetchServerTimestamp();
        }

        /// <summary>
        /// バトルの起動がスタートしたタイミングで呼び出す
        /// </summary>
        public void SetStartingPoint(double additionalTime = 0)
        {
            // A positive additionalTime puts the origin in the future, so CurrentFromStartingPoint
            // stays negative until that time arrives. A result of zero is later read as "no origin
            // set".
            this.startingPoint = Current + additionalTime;
        }

        /// <summary>
        /// ここに、時間によって呼び出す処理を登録できます
        /// </summary>
        public void SetTimerAction(double settingTime, Action action)
        {
            // A null action is dropped with a warning rather than queued.
            if (action == null)
            {
                Debug.LogWarning("[SetTimerAction] action is null");
                return;
            }

            if (this.syncTimeActions == null)
            {
                // The queue is created on first use; Update and ClearAction both accept a null
                // queue.
                this.syncTimeActions = new Queue<Daughters.Tuple<double, Action>>();
            }

            // Appended without sorting by time, so the order of registration decides the order of
            // firing.
            this.syncTimeActions.Enqueue(new Daughters.Tuple<double, Action>(settingTime, action));
        }

        /// <summary>
        /// 時間起動するようにしている処理を破棄する
        /// </summary>
        public void ClearAction()
        {
            if (this.syncTimeActions == null || this.syncTimeActions.Count == 0)
            {
                return;
            }

            this.syncTimeActions.Clear();
        }

        /// <summary>
        /// 現在時刻更新
        /// 誤差が大きい場合は、過去・未来へずれることもある
        /// フレーム数等から、lastUpdatedTickによる制御を推奨
        /// </summary>
        private void UpdateTime()
        {
            // While disconnected, or once this frame has already been updated, `current` keeps its
            // old value.
            if (!PhotonNetwork.connected || Time.frameCount == this.lastUpdatedFrameNo)
            {
                return;
            }

            // Previous is overwritten even when `current` ends up unchanged below.
            this.Previous = this.current;

            // サーバー送信時間と受信時間の差分の半分を取得時刻に足し、
            // 送信時刻と受信時刻の平均値に修正
            // サーバーと受信クライアント間の平均的な時刻
            var network = this.RawServerTime + this.RTT * 0.5f;

            // The time may only move forward. A small backward step is absorbed: with Previous
            // 10.0 and network 9.7, the gap is 0.3 ≤ 1, so `current` stays at 10.0. A larger gap,
            // such as network 8.5 (gap 1.5), is accepted as a real jump back.
            if (this.Previous <= network)
            {
                this.current = network;
            }
            else if (this.Previous - network > TimeLeapThreshold)
            {
                this.current = network;
                Debug.LogWarning("[Timer] ".Yellow().Bold() + "Back to the past.");
            }
            // Marks this frame as done so repeated reads within it do not resample the network
            // time.
            this.lastUpdatedFrameNo = Time.frameCount;
        }

        /// <summary>
        /// デルタタイム更新
        /// </summary>
        private void UpdateDeltaTime()
        {
            // 開始時間が0の場合、デルタタイムは0とする
            if (Math.Abs(this.startingPoint) <= Epsilon)
            {
                // With no origin set, preDelta keeps its previous value, which starts at 0.
                return;
            }

            // 最初の1回はstartingPointからの時間をデルタタイムとする
            if (Math.Abs(this.preDeltaTimePoint) <= Epsilon)
            {
                // Example: with the origin at 100.0 and the clock at 100.5, the first delta is
                // 0.5.
                this.preDeltaTimePoint = this.CurrentFromStartingPoint;
                this.preDelta = this.preDeltaTimePoint;
            }
            else
            {
                // 最初の1回以降は、前回時間との差分をデルタタイムとする
                this.preDelta = this.CurrentFromStartingPoint - this.preDeltaTimePoint;
                // Running sum that keeps preDeltaTimePoint equal to the latest elapsed time.
                // Example: from 0.5, an elapsed time of 0.52 gives a delta of 0.02 and leaves the
                // point at 0.52.
                this.preDeltaTimePoint += this.preDelta;
            }
        }
    }
}
