/*
 * Network and frame-rate statistics for a sync battle. Every 10 seconds OnUpdate samples Photon
 * ping and the current frame's rate, and keeps running averages with max and min. Command error
 * counts are kept alongside. WriteLog passes all values to Logger, and ToString renders them as
 * comma-separated JSON-style pairs without braces.
 */
using UnityEngine;
using MiroNia.Common;

namespace Battle.Log
{
    public class SyncUserInfo : BaseLog
    {
        private float avRtt;
        private float maxRtt;
        private float minRtt;
        private float avFps;
        private float maxFps;
        private float minFps;
        private int calcCount;
        private int commandPlayerErrorCount;
        private int commandTotalErrorCount;

        protected override float UpdateInterval
        {
            get { return 10; }
        }

        public void IncrementErrorCount(bool isPlayerCommand)
        {
            if (isPlayerCommand)
            {
                ++this.commandPlayerErrorCount;
            }
            ++this.commandTotalErrorCount;
        }

        public override void WriteLog()
        {
            Logger.AddSyncUserInfoLog(
                this.avRtt,
                this.maxRtt,
                this.minRtt,
                this.avFps,
                this.maxFps,
                this.minFps,
                this.calcCount,
                this.commandPlayerErrorCount,
                this.commandTotalErrorCount
            );
        }

        public override string ToString()
        {
            return "\"rtt\":" + this.avRtt.ToString("F2") +
                ",\"maxrtt\":" + this.maxRtt.ToString("F2") +
                ",\"minrtt\":" + this.minRtt.ToString("F2") +
                ",\"fps\":" + this.avFps.ToString("F2") +
                ",\"maxfps\":" + this.maxFps.ToString("F2") +
                ",\"minfps\":" + this.minFps.ToString("F2") +
                ",\"cnt\":" + this.calcCount +
                ",\"pErr\":" + this.commandPlayerErrorCount +
                ",\"tErr\":" + this.commandTotalErrorCount;
        }

        protected override void OnUpdate()
        {
            this.calcCount++;

            var rtt = PhotonNetwork.GetPing();
            // The rate is taken from the single current frame, not averaged over the interval.
            var fps = 1f / Time.deltaTime;
            // The running mean uses 1/n, so avg += (x - avg) / n. For example, with avg 100 at n=2
            // and a sample of 60, the average becomes 80; the first sample at n=1 sets it
            // directly.
            var rate = 1f / this.calcCount;

            // RTT
            this.avRtt += (rtt - this.avRtt) * rate;
            this.maxRtt = Mathf.Max(rtt, this.maxRtt);
            // 0 stands for no sample yet. A sample of exactly 0 is therefore replaced by the next
            // one.
            if (this.minRtt == 0)
            {
                this.minRtt = rtt;
            }
            else
            {
                this.minRtt = Mathf.Min(rtt, this.minRtt);
            }

            // FPS
            this.avFps += (fps - this.avFps) * rate;
            this.maxFps = Mathf.Max(fps, this.maxFps);
            if (this.minFps == 0)
            {
                this.minFps = fps;
            }
            else
            {
                this.minFps = Mathf.Min(fps, this.minFps);
            }
        }
    }
}
