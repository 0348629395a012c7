/*
 * Hosts the experience panel and the heroes panel: Initialize passes the battle results to both,
 * and Show activates the window, fades it and slides it in. The two panels start their own shows
 * only when the slide completes. The experience panel's finish is routed to OnCompleteUpdate, and
 * Hide stops the panel before fading the window out, deactivating it when that fade ends.
 */
using UnityEngine;

namespace BattleResult
{
    /// <summary>
    /// 経験値ウィンドウ
    /// </summary>
    public class ExpResultWindow : ResultWindow
    {
        /// <summary>
        /// Slide end points; for a loss each loses its x offset, so (110, -29, 0) becomes (0, -29,
        /// 0) and (110, 1, 0) becomes (0, 1, 0).
        /// </summary>
        private static readonly Vector3 OutPosition = new Vector3(110f, 1f, 0f);
        private static readonly Vector3 InPosition = new Vector3(110f, -29f, 0f);

        [SerializeField]
        private ExpPanelUI expPanel;

        [SerializeField]
        private HeroesPanelUI heroesPanel;

        /// <summary>
        /// 初期化
        /// </summary>
        void Awake()
        {
            // Wired in Awake, so the handler is in place before any Initialize or Show.
            expPanel.HandleFinish = OnCompleteUpdate;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize(DataModel.BattleResults results)
        {
            base.Initialize(results);
            expPanel.Initialize(results);
            heroesPanel.Initialize(results);
        }

        /// <summary>
        /// 表示
        /// </summary>
        public override void Show()
        {
            base.Show();
            gameObject.SetActive(true);
            PanelFadeIn();
            PanelSlide();
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public override void Hide()
        {
            // The panel is hidden first so its gauge sounds stop before the fade-out.
            expPanel.Hide();
            PanelFadeOut();
        }

        /// <summary>
        /// 演出スキップ
        /// </summary>
        public override void SkipAnimation()
        {
            base.SkipAnimation();
            expPanel.SkipAnimation();
            heroesPanel.SkipAnimation();
        }

        /// <summary>
        /// トランジションによってラウンド背景を破棄するタイミングに合わせてイベント
        /// </summary>
        public void SetTransitionBackgroundAction(System.Action handler)
        {
            expPanel.SetBeforeTransitionBackgroundAction(handler);
        }

        /// <summary>
        /// パネルのスライド
        /// </summary>
        protected override void PanelSlide()
        {
            PanelSlide(CalcInPosition(isWin), CalcOutPosition(isWin));
        }

        /// <summary>
        /// フェードアウト完了時
        /// </summary>
        protected override void OnCompleteFadeOut()
        {
            base.OnCompleteFadeOut();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// スライド完了時
        /// </summary>
        protected override void OnCompleteSlide()
        {
            base.OnCompleteSlide();
            if (!CanAnimationSkip) {
                return;
            }
            expPanel.Show();
            heroesPanel.Show();
        }

        /// <summary>
        /// Slide 開始位置(Hide)
        /// </summary>
        private Vector3 CalcInPosition(bool isWin)
        {
            return isWin ? InPosition : InPosition - (Vector3.right * InPosition.x);
        }

        /// <summary>
        /// Slide 終了位置(Hide)
        /// </summary>
        private Vector3 CalcOutPosition(bool isWin)
        {
            return  isWin ? OutPosition : OutPosition - (Vector3.right * OutPosition.x);
        }
    }
}
