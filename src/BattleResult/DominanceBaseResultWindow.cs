/*
 * Shared base for the dominance result windows. Show activates the object, fades the panel in and
 * slides it between positions chosen by isWin. Hide starts a fade-out, and the object is
 * deactivated when the fade-out completes. When the slide completes, the NextWindowEvent hook
 * runs. It is empty here, so each subclass decides whether to move on at that point.
 */
using DataModel;
using UnityEngine;

namespace BattleResult
{
    /// <summary>
    /// intermediary between other normal result windows and other dominance result windows.
    /// 通常のリザルトウィンドウとドミナンスのリザルトウィンドウの中継地点
    /// </summary>
    public class DominanceBaseResultWindow : ResultWindow
    {
        #region Const
        private static readonly Vector3 OutPosition = new Vector3(110, 1, 0);
        private static readonly Vector3 InPosition = new Vector3(110, -29, 0);
        #endregion

        #region Override
        public override void Show()
        {
            base.Show();

            this.gameObject.SetActive(true);

            PanelFadeIn();
            PanelSlide();
        }

        public override void Hide()
        {
            PanelFadeOut();
        }

        protected override void PanelSlide()
        {
            PanelSlide(CalcInPosition(isWin), CalcOutPosition(isWin));
        }

        protected override void OnCompleteFadeOut()
        {
            base.OnCompleteFadeOut();

            this.gameObject.SetActive(false);
        }

        protected override void OnCompleteSlide()
        {
            base.OnCompleteSlide();

            NextWindowEvent();
        }
        #endregion

        #region Virtual
        /// <summary>
        /// Called after every completed slide. Overrides call OnCompleteUpdate to advance, or
        /// return to wait.
        /// </summary>
        protected virtual void NextWindowEvent()
        {
        }
        #endregion

        #region Private
        /// <summary>
        /// On a loss x is zeroed: (110, -29, 0) becomes (0, -29, 0) here, and (110, 1, 0) becomes
        /// (0, 1, 0) for the out position.
        /// </summary>
        private Vector3 CalcInPosition(bool isWin)
        {
            return isWin ? InPosition : InPosition - Vector3.right * InPosition.x;
        }

        private Vector3 CalcOutPosition(bool isWin)
        {
            return isWin ? OutPosition : OutPosition - Vector3.right * OutPosition.x;
        }
        #endregion
    }
}
