/*
 * Drives a world map dominance banner that switches between two layouts. The open layout shows an
 * info panel, title sprites, class, rank and remaining time; the closed layout shows a title
 * button with a status text. Setup stores the dominance, its data and a click callback, picks the
 * BannerSetting whose Type matches pvp or alliance, then calls ChangeShowParts and
 * UpdateComponents. The dominance service's IsOpen flag decides which layout shows, while the
 * status text comes from the dominance's EventStatus. Each frame, Update refreshes the
 * remaining-time label, rewriting it only when the seconds value has changed.
 */
using DataModel;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ワールドマップ制覇画面
/// </summary>
public class WorldMapDominance : MonoBehaviour
{
    /// <summary>
    /// バナー設定
    /// </summary>
    [Serializable]
    public struct BannerSetting
    {
        /// <summary>
        /// Setup uses the first entry whose Type matches the dominance kind, and ChangeShowParts
        /// applies the sprite names and info title from it.
        /// </summary>
        public Sisters.DominanceType Type;
        /// <summary>
        /// Size of the title symbol as used by SetTitleSymbolAnchor. The width sets the right
        /// anchor offset, and half the height is placed above and below the vertical center.
        /// </summary>
        public int SymbolImgWidth;
        public int SymbolImgHeight;
        public string TitleOpenSpriteName;
        public string TitleSymbolSpriteName;
        public string InfoButtonIconSpriteName;
        /// <summary>
        /// This is a dictionary key, not display text: ChangeShowParts passes it through
        /// GetDicMappedString.
        /// </summary>
        public string InfoTitleText;
        public string CloseButtonBgSpriteName;
    }

    /// <summary>
    /// プログレス
    /// </summary>
    private enum Progress
    {
        /// <summary> なし </summary>
        None,
        /// <summary> 開催前 </summary>
        IsBeforeEvent,
        /// <summary> 開催中 </summary>
        IsDuringEvent,
        /// <summary> 開催後 </summary>
        IsAfterEvent,
        /// <summary> 終了 </summary>
        IsClose,
    }

    [SerializeField] private GameObject titleCloseObj;
    [SerializeField] private UIButtonAOE titleCloseButton;
    [SerializeField] private UISprite titleOpenSprite;
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UISprite titleSymbolSprite;
    [SerializeField] private GameObject infoObj;
    [SerializeField] private UILabel closeTitleLabel;
    [SerializeField] private UISprite closeTitleBackground;
    [SerializeField] private UILabel closeStatusLabel;
    [SerializeField] private UILabel openStatusLabel;
    [SerializeField] private UILabel classLabel;
    [SerializeField] private UILabel rankingLabel;
    [SerializeField] private GameObject remainingObject;
    [SerializeField] private UISprite infoButtonSprite;
    [SerializeField] private UILabel infoTitleLabel;
    /// <summary>
    /// Searched in order by Setup; may be empty or null, and Setup replaces null with an empty
    /// array.
    /// </summary>
    [SerializeField] private BannerSetting[] bannerSettings;

    private IDominance dominance;
    private IBaseDominanceData dominanceData;
    private Action onClickCallback;
    /// <summary>
    /// Last seconds value written to openStatusLabel. Setup resets it to long.MinValue so that the
    /// next UpdateRemainingSeconds call writes the label for any other value.
    /// </summary>
    private long remainingSeconds;
    private Progress progress;
    /// <summary>
    /// Event status last acted on. UpdateComponents compares it with the live status to decide
    /// whether the layout must be rebuilt.
    /// </summary>
    private DominanceEventStatus saveStatus;
    /// <summary>
    /// Matched banner setting. When no entry matches, it stays at the struct default: null sprite
    /// names, a null title key and zero sizes.
    /// </summary>
    private BannerSetting currentSetting;

    /// <summary>
    /// 制覇情報のセットアップ
    /// </summary>
    /// <param name="dominance">制覇情報</param>
    /// <param name="dominanceData">制覇根防衛戦データ情報</param>
    /// <param name="onClickCallback">クリックインベント</param>
    public void Setup(IDominance dominance, IBaseDominanceData dominanceData, Action onClickCallback)
    {
        this.dominance = dominance;
        this.dominanceData = dominanceData;
        this.onClickCallback = onClickCallback;
        // Saving the status here means the first UpdateComponents call sees no change, so
        // ChangeShowParts runs once during Setup rather than twice.
        this.saveStatus = dominance.EventStatus;
        titleLabel.text = dominance.Title;
        closeTitleLabel.text = dominance.Title;
        this.remainingSeconds = long.MinValue;
        this.progress = Progress.None;

        // Without passed data, falls back to the service's current data, but only while the
        // service reports open. Otherwise dominanceData stays null, and UpdateComponents tries
        // again when the status is OPEN.
        if (dominanceData == null)
        {
            IDominanceService dominanceService = Model.Instance.D.DominanceService;
            if (dominanceService.IsOpen)
            {
                this.dominanceData = dominanceService.DominanceData;
            }
        }

        Sisters.DominanceType type = Sisters.DominanceType.pvp;
        if (dominance.IsAllianceDominance)
        {
            type = Sisters.DominanceType.alliance;
        }
        // A null array becomes empty, so the loop below finds nothing and currentSetting keeps its
        // default.
        if (bannerSettings == null)
        {
            bannerSettings = new BannerSetting[0];
        }
        bool isFind = false;
        for (int i = 0, max = bannerSettings.Length; i < max; i++)
        {
            BannerSetting setting = bannerSettings[i];
            if (setting.Type == type)
            {
                this.currentSetting = setting;
                isFind = true;
                break;
            }
        }
        // Must run after currentSetting is chosen, because ChangeShowParts reads its sprite names
        // and title key.
        this.ChangeShowParts();

        UpdateComponents();
    }

    /// <summary>
    /// フェード対象を取得
    /// </summary>
    /// <returns>フェード対象</returns>
    public UIRect GetFadeTarget()
    {
        // Returns whichever root ChangeShowParts made visible, using the same IsOpen test.
        IDominanceService dominanceService = Model.Instance.D.DominanceService;
        if (dominanceService.IsOpen)
        {
            return infoObj.GetComponent<UIRect>();
        }
        else
        {
            return titleCloseObj.GetComponent<UIRect>();
        }
    }

    /// <summary>
    /// ボタンクリック
    /// </summary>
    public void OnButtonClick()
    {
        // A null callback makes the click a no-op.
        if (onClickCallback != null)
        {
            onClickCallback();
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // Polls every frame. The label is only rewritten when the value changes, so most frames do
        // no text work.
        UpdateRemainingSeconds();
    }

    /// <summary>
    /// コンポーネントを更新
    /// </summary>
    private void UpdateComponents()
    {
        // A status change since the last call rebuilds the layout before the status-specific
        // labels below are written.
        DominanceEventStatus status = dominance.EventStatus;
        if (this.saveStatus != status)
        {
            this.saveStatus = status;
            ChangeShowParts();
        }

        // ANNOUNCE and SUMMARY dim the close button, and RESULT brightens it. Any status not
        // listed leaves the labels unchanged.
        switch (status)
        {
            case DominanceEventStatus.ANNOUNCE:
                // 告知
                closeStatusLabel.text = DMUtility.GetDicMappedString("DOMINANCE_BANNER_COMING_SOON");
                titleCloseButton.SetBrightnessImmediate(false);
                break;
            case DominanceEventStatus.OPEN:
                // 開催中
                {
                    // Data may still be missing if Setup ran while the service was closed. Here it
                    // is taken from the service without checking IsOpen.
                    if (this.dominanceData == null)
                    {
                        IDominanceService dominanceService = Model.Instance.D.DominanceService;
                        this.dominanceData = dominanceService.DominanceData;
                    }
                    bool isAllianceDominance = dominance.IsAllianceDominance;
                    // The class text is empty for an alliance dominance; see GetClassText.
                    classLabel.text = GetClassText(isAllianceDominance);
                    rankingLabel.text = GetRankingText();

                    // Writes the time immediately instead of waiting for the next Update.
                    UpdateRemainingSeconds();
                }
                break;
            case DominanceEventStatus.SUMMARY:
                // 集計中
                closeStatusLabel.text = DMUtility.GetDicMappedString("DOMINANCE_BANNER_TOTALIZATION");
                titleCloseButton.SetBrightnessImmediate(false);
                break;
            case DominanceEventStatus.RESULT:
                // 結果発表中
                closeStatusLabel.text = DMUtility.GetDicMappedString("DOMINANCE_BANNER_RANKING_CHECK");
                titleCloseButton.SetBrightnessImmediate(true);
                break;
        }
    }

    /// <summary>
    /// 残り時間を更新
    /// </summary>
    private void UpdateRemainingSeconds()
    {
        // The value read here is the current one, and it replaces the cached value only when they
        // differ. For example, with 3600 cached and 3599 read, the label is rewritten; if 3599 is
        // read again on the next frame, nothing happens.
        long oldRemainingSeconds = dominance.EventRemainingSeconds;
        if (this.remainingSeconds != oldRemainingSeconds)
        {
            this.remainingSeconds = oldRemainingSeconds;
            openStatusLabel.text = TimeFormat.RemainTime(oldRemainingSeconds);
        }
    }

    /// <summary>
    /// 表示パーツを切り替えます
    /// </summary>
    private void ChangeShowParts()
    {
        // The info title is set in both layouts; the sprite assignments below depend on IsOpen.
        infoTitleLabel.text = DMUtility.GetDicMappedString(this.currentSetting.InfoTitleText);
        IDominanceService dominanceService = Model.Instance.D.DominanceService;
        if (dominanceService.IsOpen)
        {
            titleOpenSprite.spriteName = this.currentSetting.TitleOpenSpriteName;
            titleSymbolSprite.spriteName = this.currentSetting.TitleSymbolSpriteName;
            // Anchors are set after the symbol sprite name, and they are sized from
            // currentSetting.
            SetTitleSymbolAnchor();
            infoButtonSprite.spriteName = this.currentSetting.InfoButtonIconSpriteName;
            titleOpenSprite.cachedGameObject.SetActive(true);
            titleCloseObj.SetActive(false);
            infoObj.SetActive(true);
        }
        else
        {
            // In the closed layout only the close button background is restyled, and the open
            // sprite and info panel are hidden.
            closeTitleBackground.spriteName = this.currentSetting.CloseButtonBgSpriteName;
            titleOpenSprite.cachedGameObject.SetActive(false);
            titleCloseObj.SetActive(true);
            infoObj.SetActive(false);
        }
    }

    /// <summary>
    /// クラスを取得
    /// </summary>
    /// <param name="isAllianceDominance">アライアンス制覇 真 : 偽</param>
    private string GetClassText(bool isAllianceDominance)
    {
        // Returns an empty string for an alliance dominance or when no data is held.
        if (isAllianceDominance || this.dominanceData == null)
        {
            return string.Empty;
        }

        // Linear search of the tier divisions for the held DivisionId. The matched division's Name
        // is a dictionary key, and no match gives an empty string.
        int divisionId = this.dominanceData.DivisionId;
        for (int i = 0; i < dominance.TierDivisions.Count; ++i)
        {
            IDominanceTierDivision divition = dominance.TierDivisions[i];
            if (divisionId == divition.DivisionId)
            {
                return DMUtility.GetDicMappedString(divition.Name);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// ランキングを取得
    /// </summary>
    /// <returns>ランキング</returns>
    private string GetRankingText()
    {
        // Expects dominanceData to be set, which UpdateComponents tries to ensure just before
        // calling this. A rank of 0 is shown as dashes, and any other rank as its number, e.g. 12
        // becomes "12".
        int rankIndex = this.dominanceData.GetRank(Sisters.DominanceRankingAwardType.total);
        return rankIndex == 0 ? "----" : rankIndex.ToString();
    }

    /// <summary>
    /// タイトル記号のアンカーセットアップ
    /// </summary>
    private void SetTitleSymbolAnchor()
    {
        // All four anchors target the transform the left anchor already points at, so the symbol
        // stays attached to that object while its size changes.
        Transform trans = titleSymbolSprite.leftAnchor.target;
        // Half height by shift. For example, height 40 gives 20, so the bottom sits 20 below
        // center and the top 20 above. The left edge sits 4 from the target's left and the right
        // edge at width plus 4, e.g. 32 gives 36, which yields a 32-wide sprite.
        int symbolImgHeight = this.currentSetting.SymbolImgHeight >> 1;
        List<NGUIToolsAOE.AnchorSetting> settings = new List<NGUIToolsAOE.AnchorSetting>()
        {
            new NGUIToolsAOE.AnchorSetting(trans, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 4),
            new NGUIToolsAOE.AnchorSetting(trans, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Left, this.currentSetting.SymbolImgWidth + 4),
            new NGUIToolsAOE.AnchorSetting(trans, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Center, -symbolImgHeight),
            new NGUIToolsAOE.AnchorSetting(trans, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Center, symbolImgHeight),
        };
        NGUIToolsAOE.SetAnchors(titleSymbolSprite, settings);
    }
}
