/*
 * Alliance result window that passes the battle results to its experience panel and fills the
 * name, emblem, reward point and rank from the player's current alliance. Show fades and slides
 * the window in, and the experience panel starts animating after the slide only when
 * CanAnimationSkip is true. Hide hides the panel and fades the window out, and the object is
 * deactivated once the fade-out ends.
 */
using Sisters;
using UnityEngine;

namespace BattleResult {
    public class AllianceResultWindow : ResultWindow {
        [SerializeField]
        private AllianceExpPanelUI expPanel;
        [SerializeField]
        private UILabel allianceNameLabel;
        [SerializeField]
        private UISprite allianceIcon;
        [SerializeField]
        private UILabel pointLabel;
        [SerializeField]
        private UILabel rankingLabel;

        /// <summary>
        /// Shown in place of a number when the alliance has no Rank.
        /// </summary>
        private const string noDataRank = "------";

        /// <summary>
        /// Slide target and start positions for a win. For a loss the x component is removed.
        /// </summary>
        private static readonly Vector3 OutPosition = new Vector3(110f, 1f, 0f);
        private static readonly Vector3 InPosition = new Vector3(110f, -29f, 0f);

        public override void Initialize(global::DataModel.BattleResults results) {
            base.Initialize(results);
            expPanel.Initialize(results);

            var alliance = Model.Instance.D.AllianceService.MyAlliance;
            allianceNameLabel.text = alliance.Name;
            allianceIcon.spriteName = alliance.CurrentEmblem.graphic;
            // Reads AllianceResults without a null check, so this window expects the player to be
            // allied.
            pointLabel.text = results.AllianceResults.RewardPoint.ToString();
            rankingLabel.text = alliance.Rank != null ? alliance.Rank.Rank.ToString() : noDataRank;
        }
        public override void Show() {
            base.Show();
            gameObject.SetActive(true);
            PanelFadeIn();
            PanelSlide();
        }

        public override void Hide() {
            expPanel.Hide();
            PanelFadeOut();
        }

        // アニメーション中にタップされた時などに呼ばれる
        public override void SkipAnimation() {
            base.SkipAnimation();
            expPanel.SkipAnimation();
            // Skipping stops the base and panel animations first, then marks the update complete.
            OnCompleteUpdate();
        }

        protected override void PanelSlide() {
            PanelSlide(CalcInPosition(isWin), CalcOutPosition(isWin));
        }

        protected override void OnCompleteFadeOut() {
            base.OnCompleteFadeOut();
            gameObject.SetActive(false);
        }

        protected override void OnCompleteSlide() {
            base.OnCompleteSlide();
            if (!CanAnimationSkip) { return; }
            expPanel.Show();
        }

        private Vector3 CalcInPosition(bool isWin) {
            // On a loss, InPosition (110, -29, 0) becomes (0, -29, 0). OutPosition works the same
            // way, becoming (0, 1, 0).
            return ((isWin) ? InPosition : InPosition - Vector3.right * InPosition.x);
        }

        private Vector3 CalcOutPosition(bool isWin) {
            return ((isWin) ? OutPosition : OutPosition - Vector3.right * OutPosition.x);
        }
    }
}
