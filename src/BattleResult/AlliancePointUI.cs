/*
 * Shows the alliance reward point and after-battle rank, or only the not-allied text when the
 * results are null.
 */
using DataModel;
using Sisters;
using UnityEngine;

namespace BattleResult {
    public class AlliancePointUI : MonoBehaviour {
        [SerializeField]
        private UILabel alliancePoint;
        [SerializeField]
        private UILabel allianceRank;
        [SerializeField]
        private GameObject pointRoot;
        [SerializeField]
        private GameObject rankRoot;
        [SerializeField]
        private UILabel notAlliedText;

        private AllianceResults results;

        public void Setup(AllianceResults results) {
            this.results = results;
            SetupDisplay();
        }

        private void SetupDisplay() {
            if (results == null) {
                pointRoot.SetActive(false);
                rankRoot.SetActive(false);
                notAlliedText.enabled = true;
            }
            else {
                pointRoot.SetActive(true);
                rankRoot.SetActive(true);
                notAlliedText.enabled = false;
                // Both values are shown as raw numbers, with no placeholder for zero.
                alliancePoint.text = results.RewardPoint.ToString();
                allianceRank.text = results.AfterRank.ToString();
            }
        }
    }
}
