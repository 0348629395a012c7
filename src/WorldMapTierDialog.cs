/*
 * Dialog showing the player's tier: the current points on a gauge between the demotion and
 * promotion thresholds, the previous, current and next tier banners, and any promotion-streak
 * condition. Show opens the prefab and calls Setup, which reads TierInformation once and then
 * fills the gauge, the tiers and the condition in that order. The bottom and top classes hide the
 * demotion or promotion side and the matching neighbour tier. A background tap or the Back key
 * closes it.
 */
using UnityEngine;
using Sisters;

/// <summary>公開連帯戦 ティアダイアログ</summary>
public class WorldMapTierDialog : UISceneNode
{
    /// <summary>ゲージ画像の最低長さ</summary>
    private const int MinBarLength = 256;

    /// <summary>ゲージ画像の最長長さ</summary>
    private const int MaxBarLength = 720;

    /// <summary>ランクゲージ画像のデフォルト減少長さ</summary>
    private const int BarLength = 464;

    /// <summary>ランクゲージ画像の最小長さの基準値</summary>
    private const int MinRankBarDiff = 200;

    /// <summary>現在値の記号と数値</summary>
    [SerializeField]
    private UILabel totalPoint;

    /// <summary>数値表示に使うグリッド</summary>
    [SerializeField]
    private UISmartGrid pointGrid;

    /// <summary>数値表示に使うウィジェット（リサイズ）</summary>
    [SerializeField]
    private UIWidget pointWidget;

    /// <summary>現在値のアイコン</summary>
    [SerializeField]
    private UISprite pointIcon;

    /// <summary>左の茶色い背景ゲージ画像</summary>
    [SerializeField]
    private GameObject leftGauge;

    /// <summary>左の角の背景画像</summary>
    [SerializeField]
    private GameObject leftEdge;

    /// <summary>右の紫色の背景ゲージ画像</summary>
    [SerializeField]
    private GameObject rightGauge;

    /// <summary>右の角の背景画像</summary>
    [SerializeField]
    private GameObject rightEdge;

    /// <summary>紫色の境目線画像</summary>
    [SerializeField]
    private GameObject promotionBorderLine;

    /// <summary>茶色の境目線画像</summary>
    [SerializeField]
    private GameObject demotionBorderLine;

    /// <summary>紫色の数値</summary>
    [SerializeField]
    private UILabel promotionPoint;

    /// <summary>茶色の数値</summary>
    [SerializeField]
    private UILabel demotionPoint;

    /// <summary>バー画像</summary>
    [SerializeField]
    private UIWidget bar;

    /// <summary>昇格カウンター</summary>
    [SerializeField]
    private UILabel promotionCounter;

    /// <summary>移行条件テキスト</summary>
    [SerializeField]
    private UILabel conditionText;

    /// <summary>現在ランク周りのオブジェクトの親</summary>
    [SerializeField]
    private GameObject currentTier;

    /// <summary>一つ前ランク周りのオブジェクトの親</summary>
    [SerializeField]
    private GameObject prevTier;

    /// <summary>一つ後ランク周りのオブジェクトの親</summary>
    [SerializeField]
    private GameObject nextTier;

    /// <summary>現在ランクの茶色いバナー下地</summary>
    [SerializeField]
    private UISprite currentTierBG;

    /// <summary>一つ前ランクの黒バナー下地</summary>
    [SerializeField]
    private UISprite prevTierBG;

    /// <summary>一つ後ランクの黒バナー下地</summary>
    [SerializeField]
    private UISprite nextTierBG;

    /// <summary>現在ランクのバナータイトル</summary>
    [SerializeField]
    private UILabel currentTierTitle;

    /// <summary>現在ランクのバナーアイコン</summary>
    [SerializeField]
    private UISprite currentTierIcon;

    /// <summary>現在ランクのタイトル表示に使うグリッド</summary>
    [SerializeField]
    private UISmartGrid currentTierGrid;

    /// <summary>タイトル表示に使うウィジェット（リサイズ）</summary>
    [SerializeField]
    private UIWidget currentTierWidget;

    /// <summary>ティア関連の情報</summary>
    private global::DataModel.ITierInformation tierInfo;

    /// <summary>UISceneNode</summary>
    public override string Name
    {
        get { return "tier dialog"; }
    }

    /// <summary>UISceneNode</summary>
    public override UISceneAttributes Attributes
    {
        get { return UISceneAttributes.StrongDialog; }
    }

    /// <summary>表示</summary>
    public static void Show()
    {
        UISceneManager.Instance.AddScreen(
            "Prefabs/WorldMap/WorldMapTierDialog",
            new TransitionDialog(),
            global::Daughters.CategoryEnum.PreBattle,
            go => go.GetComponent<WorldMapTierDialog>().Setup(),
            false,
            false);
    }

    /// <summary>
    /// Backキー押下時の処理
    /// </summary>
    public override void OnBackKey()
    {
        OnClickScreen();
    }

    /// <summary>
    /// 背景クリック時の処理
    /// </summary>
    public void OnClickScreen()
    {
        UISceneManager.Instance.RemoveScreen(false);
    }

    /// <summary>
    /// 各種パーツのセットアップ
    /// </summary>
    private void Setup()
    {
        tierInfo = Model.Instance.D.PlayerService.TierInformation;
        SetupGauge();
        SetupTiers();
        SetupCondition();
    }

    /// <summary>
    /// ゲージ情報設定
    /// </summary>
    private void SetupGauge()
    {
        // 現在ティア値
        totalPoint.text = tierInfo.CurrentPoint.ToString();

        // ゲージ上部の現在値表記
        var width = pointIcon.width + totalPoint.width;
        // The wrapper width is the icon width plus the label width after the new text is set, and
        // the grid is then repositioned inside it.
        pointWidget.SetDimensions(width, pointIcon.height);
        pointGrid.Reposition();

        // ゲージ下部の降格点線部分のバナー下地
        leftGauge.SetActive(!tierInfo.IsBottomClass);
        // In the bottom class the left edge piece replaces the brown demotion gauge; the top class
        // does the same on the right.
        leftEdge.SetActive(tierInfo.IsBottomClass);

        // ゲージ下部の昇格点線部分のバナー下地
        rightGauge.SetActive(!tierInfo.IsTopClass);
        rightEdge.SetActive(tierInfo.IsTopClass);

        // ゲージ上部・下部の境目線
        demotionBorderLine.SetActive(!tierInfo.IsBottomClass);
        promotionBorderLine.SetActive(!tierInfo.IsTopClass);

        // ゲージ下部の境目数値
        demotionPoint.text = tierInfo.DemotionPoint.ToString();
        promotionPoint.text = tierInfo.PromotionPoint.ToString();

        // ゲージ
        float ptMax = tierInfo.PromotionPoint - tierInfo.DemotionPoint;
        float ptMin = tierInfo.DemotionPoint - tierInfo.CurrentPoint;
        // ptLength is negative while the current points are above the demotion point, and reaches
        // -1 at the promotion point.
        var ptLength = ptMin / ptMax;
        // In the bottom class the bar starts at 256 - 200 = 56 instead of 256.
        var minLength = tierInfo.IsBottomClass ? MinBarLength - MinRankBarDiff : MinBarLength;
        var pos = bar.transform.localPosition;
        pos.x = -minLength;
        bar.transform.localPosition = pos;
        // With demotion 1000, promotion 2000 and current 1500, ptLength is -0.5 and the width is
        // 256 + 232 = 488; at 2000 the width is 720, which equals MaxBarLength.
        bar.width = (int)(minLength + (-BarLength * ptLength));
    }

    /// <summary>
    /// ティア関連情報設定
    /// </summary>
    private void SetupTiers()
    {
        // 降格あり
        prevTier.SetActive(!tierInfo.IsBottomClass);

        // 昇格あり
        nextTier.SetActive(!tierInfo.IsTopClass);

        // 降格・昇格ティア設定
        prevTierBG.spriteName = EnumExtension.ToSpriteName(tierInfo.LowerClassGrade, false);

        // 現在の階級
        currentTierBG.spriteName = EnumExtension.ToSpriteName(tierInfo.CurrentClassGrade, false);
        // The next-tier sprite is set even when the top class hides that banner.
        nextTierBG.spriteName = EnumExtension.ToSpriteName(tierInfo.UpperClassGrade, false);
        currentTierTitle.text = tierInfo.CurrentClassName;
        currentTierIcon.spriteName = EnumExtension.ToTierIconSpriteName(tierInfo.CurrentClassGrade, false);

        // 中央のタイトル表記
        var width = currentTierIcon.width + currentTierTitle.width;
        // The title wrapper takes its width from the icon plus the title, and its height from the
        // current tier background sprite.
        currentTierWidget.SetDimensions(width, currentTierBG.height);
    }

    /// <summary>
    /// ティア昇格条件設定
    /// </summary>
    private void SetupCondition()
    {
        // The counter and condition appear only while waiting for promotion; with 1 of 3 wins the
        // counter reads "<label> 1 / 3" and the condition format is filled with 3.
        if (tierInfo.IsWaitForPromotion)
        {
            this.promotionCounter.enabled = true;
            var winTimesText = DMUtility.GetDicMappedString("BATTLE_TEIR_RESULT_WIN_AMOUNT");
            var currentWinTimes = tierInfo.CurrentConsecutiveCount;
            var winTimes = tierInfo.RequiredConsecutiveCount;
            promotionCounter.text = string.Format(
                "{0} {1} / {2}",
                winTimesText,
                currentWinTimes,
                winTimes);

            conditionText.enabled = true;
            var pointCounterFormat = DMUtility.GetDicMappedString(
                "BATTLE_TEIR_RESULT_CLASS_PROMOTION_CONDITION_TEXT");
            // The localized format takes the required consecutive count as {0}.
            conditionText.text = string.Format(pointCounterFormat, winTimes);
        }
        else
        {
            this.promotionCounter.enabled = false;
            conditionText.enabled = false;
        }
    }
}
