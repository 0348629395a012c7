/*
 * Result window that lists the boost items applied in the battle. Initialize fills one
 * BoostItemCtrl per applied item and hides the unused ones. Show activates the object, fades the
 * panel in and slides it between positions chosen by isWin. Hide only starts the fade-out, and the
 * object is deactivated when the fade-out completes. SkipAnimation goes straight to
 * OnCompleteUpdate.
 */
using DataModel;
using UnityEngine;

namespace BattleResult
{
    public class BoostItemResultWindow : ResultWindow
    {
        #region Fields
        [SerializeField]
        private BoostItemCtrl[] boostItemCtrls;

        /// <summary>
        /// Both positions share x = 110, and the in position sits 30 units below the out position.
        /// </summary>
        private static readonly Vector3 OutPosition = new Vector3(110, 1, 0);
        private static readonly Vector3 InPosition = new Vector3(110, -29, 0);
        #endregion

        #region Override
        public override void Initialize(BattleResults results)
        {
            base.Initialize(results);
            Setup();
        }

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

        public override void SkipAnimation()
        {
            base.SkipAnimation();

            OnCompleteUpdate();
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
        #endregion

        #region Private
        /// <summary>
        /// count stays 0 when HasApplyItem is false, which hides every control. Controls beyond the
        /// item count are hidden. For example, 2 items with 4 controls show controls 0 and 1 and
        /// hide 2 and 3. Items beyond the array length are not shown.
        /// </summary>
        private void Setup()
        {
            int count = 0;

            if (results.HasApplyItem)
            {
                count = results.ApplyItems.Count;
            }

            for (int i = 0; i < boostItemCtrls.Length; i++)
            {
                if (count <= i)
                {
                    boostItemCtrls[i].gameObject.SetActive(false);
                    continue;
                }

                boostItemCtrls[i].gameObject.SetActive(true);
                IMyItem item = results.ApplyItems[i];
                boostItemCtrls[i].Setup(
                    item.Atlas,
                    Daughters.CategoryEnum.BattleResult,
                    item.Graphic,
                    item.Name,
                    item.UseMessage);
            }
        }

        /// <summary>
        /// On a loss the x component is removed, so (110, -29, 0) becomes (0, -29, 0). A win uses
        /// the position as it is.
        /// </summary>
        private Vector3 CalcInPosition(bool isWin)
        {
            return isWin ? InPosition : InPosition - Vector3.right * InPosition.x;
        }

        /// <summary>
        /// Same rule for the out position: on a loss (110, 1, 0) becomes (0, 1, 0).
        /// </summary>
        private Vector3 CalcOutPosition(bool isWin)
        {
            return isWin ? OutPosition : OutPosition - Vector3.right * OutPosition.x;
        }
        #endregion
    }
}
