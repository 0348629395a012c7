/*
 * Base for one experience readout: a gained-value label plus, for the gauge type, a slider, a
 * level label and current/next text. Initialize sets the starting numbers, then each AddExp raises
 * currentExp and redraws. When the fill reaches the requirement, SetRatio carries the excess over,
 * plays the level-up effect and calls HandleEffectStart, which the owner uses to raise Level and
 * supply the next requirement through SetNextExp. SetImmediate draws final values at once, and
 * subclasses can override the bonus text and event mode.
 */
using UnityEngine;

namespace BattleResult
{
    /// <summary>
    /// 経験値UIの基幹クラス(Parent)
    /// </summary>
    public class ExpUI : MonoBehaviour
    {
        /// <summary>
        /// Value shows only the gained amount; ValueAndGauge also drives the slider and the
        /// current/next text.
        /// </summary>
        public enum ExpType
        {
            Value,                  // 獲得経験値
            ValueAndGauge,          // 獲得経験値とゲージ
        }

        [SerializeField]
        private UISlider sliderScript;

        [SerializeField]
        private UILabel expValue;

        [SerializeField]
        private UILabel eventValue;

        [SerializeField]
        private UILabel nextValue;

        [SerializeField]
        private LvUpEffectUI levelUp;

        [SerializeField]
        private UILabelAOE levelValue;

        [SerializeField]
        private ExpType type;

        /// <summary>
        /// Raised when a fill completes a level and before SetValue redraws, so a handler that
        /// changes Level and nextExp is reflected in the same call.
        /// </summary>
        public System.Action HandleEffectStart;
        /// <summary>
        /// Relayed from the level-up effect's own finish callback, wired in Start.
        /// </summary>
        public System.Action HandleEffectFinish;

        private int level;
        private int earnedExp;
        private int currentExp;
        private int nextExp;
        private bool isBoostedExp;

        /// <summary>
        /// レベルプロパティ
        /// </summary>
        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// レベルアップ必要経験値プロパティ
        /// </summary>
        public int NeedExp
        {
            // Zero whenever either value is negative, otherwise the gap; next 100 and current 40
            // give 60.
            get {
                if (nextExp < 0 || currentExp < 0) {
                    return 0;
                }
                return nextExp - currentExp;
            }
        }

        /// <summary>
        /// 獲得経験値上昇判定プロパティ
        /// </summary>
        public bool IsBoostedExp
        {
            get { return isBoostedExp; }
            set { isBoostedExp = value; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Start()
        {
            if (sliderScript == null) {
                // 本体にスクリプトがなかったときのために自身含めて子要素から検索
                sliderScript = GetComponentInChildren<UISlider>();
            }

            // Value-type readouts never set the slider.
            if (type != ExpType.Value) {
                SetSliderRatio();
            }

            if (levelUp != null) {
                levelUp.HandleEffectFinish = OnEffectFinished;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(int earned, int level, int current, int next)
        {
            this.earnedExp = earned;
            this.level = level;
            // Initialize clears the boost flag, so IsBoostedExp must be set after it.
            isBoostedExp = false;
            currentExp = current;
            nextExp = next;
            SetRatio();
            SetValue();
        }

        /// <summary>
        /// 経験値の加算
        /// </summary>
        public void AddExp(int value)
        {
            currentExp += value;
            // Writes the level before SetRatio may raise it; SetValue then writes the level again,
            // so a level-up shows within the same call.
            levelValue.Label.text = level.ToString();
            SetRatio();
            SetValue();
        }

        /// <summary>
        /// 必要経験値の設定
        /// </summary>
        public void SetNextExp(int value)
        {
            this.nextExp = value;
        }

        /// <summary>
        /// 即時表示
        /// </summary>
        public void SetImmediate(int earned, int current, int next, bool isLvup)
        {
            // Only the gauge type responds to this overload; the value type uses
            // SetImmediate(int).
            if (type != ExpType.ValueAndGauge) {
                return;
            }

            this.earnedExp = earned;
            this.currentExp = current;
            this.nextExp = next;
            SetRatioImmediate();
            SetValue();

            // Uses Blink instead of the Play used during a normal fill.
            if (isLvup) {
                levelUp.Blink();
            }
        }

        /// <summary>
        /// 即時表示
        /// </summary>
        public void SetImmediate(int earned)
        {
            if (type != ExpType.Value) {
                return;
            }

            this.earnedExp = earned;
            SetValue();
        }

        /// <summary>
        /// 表示項目取得用関数
        /// </summary>

        // 経験値用
        protected string GetExpValue(int exp)
        {
            return string.Format("+{0}", exp);
        }

        // イベントモード判定
        protected virtual bool isEventMode()
        {
            return false;
        }

        // ボーナス値用
        protected virtual string GetBonusValue()
        {
            return string.Empty;
        }

        // レベル用
        protected string GetLevelValue()
        {
            return level.ToString();
        }

        // 次のレベル用
        protected string GetNextValue()
        {
            int c = currentExp;
            int n = nextExp;
            // Without a positive requirement the text reads 0 / 0 instead of the raw numbers.
            if (nextExp <= 0) {
                c = 0;
                n = 0;
            }
            return string.Format("{0} / {1}", c, n);
        }
        
        /// <summary>
        /// 経験値のレート設定
        /// </summary>
        private void SetRatio()
        {
            if (type == ExpType.Value) {
                return;
            }

            float ratio = 0f;
            // A non-positive requirement shows a full bar with no level-up.
            if (nextExp <= 0) {
                ratio = 1f;
            } else {
                ratio = Mathf.Clamp((float)currentExp / (float)nextExp, 0f, 1f);
                // A full bar means a level is reached: the requirement is subtracted so the excess
                // carries over, e.g. current 105 of 100 leaves 5, while the slider still shows
                // full for this call.
                if (ratio == 1f) {
                    currentExp -= nextExp;
                    levelValue.FontColor = UILabelAOE.FontColorType.StatusUpLight;
                    if (type != ExpType.Value) {
                        levelUp.Play();
                    }
                    if (HandleEffectStart != null) {
                        HandleEffectStart();
                    }
                }
            }
            
            if (sliderScript != null) {
                sliderScript.value = ratio;
            }
        }

        /// <summary>
        /// 経験値のレート設定(即時完了)
        /// </summary>
        private void SetRatioImmediate()
        {
            SetSliderRatio();
        }

        /// <summary>
        /// 経験値のレート設定(即時完了用)
        /// </summary>
        private void SetSliderRatio()
        {
            float ratio = 0f;
            if (nextExp <= 0) {
                ratio = 1f;
            } else {
                ratio = Mathf.Clamp((float)currentExp / (float)nextExp, 0f, 1f);
            }
            
            if (sliderScript != null) {
                sliderScript.value = ratio;
            }
        }

        /// <summary>
        /// 表示の設定
        /// </summary>
        private void SetValue()
        {
            expValue.text = GetExpValue(earnedExp);

            // Boost takes priority over event mode. Boosted shows yellow with the bonus text,
            // event mode shows light green, and otherwise the default color is used with the bonus
            // label hidden.
            if (isBoostedExp) {
                expValue.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Yellow;
                if (eventValue != null) {
                    eventValue.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Yellow;
                    eventValue.gameObject.SetActive(true);
                    eventValue.text = GetBonusValue();
                }
            } else if (isEventMode()) {
                expValue.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.LightGreen;
                if (eventValue != null) {
                    eventValue.gameObject.SetActive(true);
                    eventValue.text = GetBonusValue();
                }
            } else {
                expValue.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Default;
                if (eventValue != null) {
                    eventValue.gameObject.SetActive(false);
                }
            }

            levelValue.Label.text = GetLevelValue();

            if (type == ExpType.ValueAndGauge) {
                nextValue.text = GetNextValue();
            }
        }

        /// <summary>
        /// エフェクト再生が完了した
        /// </summary>
        private void OnEffectFinished()
        {
            if (HandleEffectFinish != null) {
                HandleEffectFinish();
            }
        }
    }
}
