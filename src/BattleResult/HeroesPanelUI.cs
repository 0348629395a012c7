/*
 * Fills a row of hero slots from a BattleResults and animates them. Initialize must run first: it
 * takes the hero results and sizes the tween array to the slot count. It also hides unused slots
 * and fills the others with the level before the battle at zero alpha. Show then fades each filled
 * slot in with a staggered delay, and each fade's completion calls ShowAfterLevel to swap in the
 * new level and the level-up mark. SkipAnimation ends any running fades and sets every filled slot
 * to its final state at once. Slot i always shows heroResults[i].
 */
using DataModel;
using Daughters;
using UnityEngine;

namespace BattleResult
{
    /// <summary>
    /// 英雄パネル
    /// One slot for each deck hero with its picture, the experience it gained and its level; the
    /// slots fade in one after another, then show the level after the battle and mark a level-up.
    /// </summary>
    public class HeroesPanelUI : MonoBehaviour
    {
        /// <summary>
        /// Seconds that one slot's fade takes.
        /// </summary>
        private const float FadeInDuration = 0.4f;
        /// <summary>
        /// Added delay per slot index: slot 3 starts fading at 0.3 s and is fully shown at 0.7 s.
        /// </summary>
        private const float SlotDelayTime = 0.1f;

        /// <summary>
        /// The slot, texture, label and mark arrays are parallel and indexed by slot; each must be
        /// at least as long as slots.
        /// </summary>
        [SerializeField]
        private UIWidget[] slots;

        [SerializeField]
        private UITexture[] heroTextures;

        [SerializeField]
        private UILabel[] expLabels;

        [SerializeField]
        private UILabel[] levelLabels;

        [SerializeField]
        private GameObject[] levelUpMarks;

        /// <summary>
        /// Start empty so GetResult answers null for every slot before Initialize.
        /// </summary>
        private HeroResults[] heroResults = new HeroResults[0];
        private GoTween[] fadeAnims = new GoTween[0];

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(BattleResults results)
        {
            // A missing hero list means every slot is hidden.
            heroResults = results.HeroResults ?? new HeroResults[0];
            // One tween per slot; an entry is null while that slot has no running fade.
            fadeAnims = new GoTween[slots.Length];
            for (int i = 0; i < slots.Length; i++) {
                HeroResults r = GetResult(i);
                // Slots beyond the heroes the battle reported, or with a null result, are hidden.
                // Their level-up mark is still reset on the line below.
                slots[i].cachedGameObject.SetActive(r != null);
                levelUpMarks[i].SetActive(false);
                if (r == null) {
                    continue;
                }
                heroTextures[i].mainTexture = LoadHeroSpriteHelper.Get(r.SpriteName, CategoryEnum.BattleResult);
                expLabels[i].text = string.Format("+{0}", r.RewardExp);
                // The level before the battle shows first; ShowAfterLevel replaces it when the
                // slot's fade ends.
                levelLabels[i].text = r.BeforeLevel.ToString();
                // Filled slots start transparent so that Show can fade them in.
                slots[i].alpha = 0f;
            }
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {
            for (int i = 0; i < slots.Length; i++) {
                if (GetResult(i) == null) {
                    continue;
                }
                // The loop variable is copied so that each completion callback keeps its own slot
                // index rather than the final value of i.
                int index = i;
                fadeAnims[i] = UIAnimationUtil.FadeIn(slots[i], FadeInDuration, SlotDelayTime * i, GoEaseType.CubicOut, () => ShowAfterLevel(index));
            }
        }

        /// <summary>
        /// 演出スキップ
        /// </summary>
        public void SkipAnimation()
        {
            // Each entry is cleared before the tween is completed and destroyed, and each filled
            // slot is then forced to full alpha with its final level. Every filled slot ends in
            // its final state whether or not its fade had started or finished.
            for (int i = 0; i < slots.Length; i++) {
                if (fadeAnims[i] != null) {
                    GoTween anim = fadeAnims[i];
                    fadeAnims[i] = null;
                    anim.complete();
                    anim.destroy();
                }
                if (GetResult(i) != null) {
                    slots[i].alpha = 1f;
                    ShowAfterLevel(i);
                }
            }
        }

        private void ShowAfterLevel(int index)
        {
            // Clears the tween entry so that a later SkipAnimation does not complete a fade that
            // has already ended; setting the label and the mark again is harmless.
            fadeAnims[index] = null;
            HeroResults r = GetResult(index);
            levelLabels[index].text = r.AfterLevel.ToString();
            levelUpMarks[index].SetActive(r.IsLevelUp);
        }

        private HeroResults GetResult(int index)
        {
            // Indexes past the reported heroes count as empty slots.
            return index < heroResults.Length ? heroResults[index] : null;
        }
    }
}
