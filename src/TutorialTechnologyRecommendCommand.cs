/// <summary>
/// Fills a tutorial window message that recommends a technology. The message template is filled
/// with the player's current civilization name and a localized label for the technology's soldier
/// category. The filled text is written into every TutorialWindowParts found in the supplied parts.
/// Everything happens in the constructor. The step then reports itself complete at once, blocks
/// default tap handling, does not change screens, and uses a tap collider placed in screen
/// coordinates.
/// </summary>
internal class TutorialTechnologyRecommendCommand : AbstractTutorialCommand
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TutorialTechnologyRecommendCommand(
        AbstractTutorialParts[] parts,
        DataModel.ITutorial info,
        ITutorialNode node, UIButtonAOE button,
        UnityEngine.Transform effectRoot)
        : base(node, button, effectRoot)
    {
        // The tutorial's target value is cast to int and used as the key for the tutorial
        // technology.
        DataModel.ITutorialTechnology tutorialTechnology = Model.Instance.D.TutorialService.GetTutorialTechnology((int)info.TargetValue.Value);
        DataModel.ICivilization civilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;

        string unitType = string.Empty;
        // Only four categories map to a dictionary key. Any other category leaves unitType empty,
        // so placeholder {1} becomes an empty string.
        switch (tutorialTechnology.soldierCategory)
        {
            case Sisters.SoldierCategory.militia:
                unitType = DMUtility.GetDicMappedString("TUTORIAL_GET_TECHNOLOG_SWORDSMAN");
                break;
            case Sisters.SoldierCategory.spear_man:
                unitType = DMUtility.GetDicMappedString("TUTORIAL_GET_TECHNOLOG_SPEARMAN");
                break;
            case Sisters.SoldierCategory.cavalry:
                unitType = DMUtility.GetDicMappedString("TUTORIAL_GET_TECHNOLOG_CAVALRY");
                break;
            case Sisters.SoldierCategory.archer:
                unitType = DMUtility.GetDicMappedString("TUTORIAL_GET_TECHNOLOG_ARCHER");
                break;
            default:
                break;
        }
        // The template uses {0} for the civilization name and {1} for the unit label. For example,
        // "{0} can train {1}" with the archer category yields the civilization name and the archer
        // text.
        var message = string.Format(info.Message, civilization.Name, unitType);
        foreach (var part in parts)
        {
            // This uses Unity's implicit bool conversion on the cast result. Parts of another
            // type, and null or destroyed parts, are skipped.
            if (part as TutorialWindowParts)
            {
                var p = (TutorialWindowParts)part;
                // Writes straight to the part's label. A later Show on that part sets the label
                // from info.Message again.
                p.message = message;
            }
        }
    }

    /// <summary>
    /// 指定したオブジェクトをタップした時に他のイベントを無効にするかどうか
    /// falseなら、たとえばUIScrollViewの操作もできる
    /// </summary>
    public override bool NeedPreventDefault
    {
        get { return true; }
    }

    /// <summary>
    /// 画面を遷移させる処理かどうか
    /// </summary>
    public override bool IsChangeSceen
    {
        get { return false; }
    }

    /// <summary>
    /// 次へ進めるかどうか
    /// </summary>
    public override bool IsComplete
    {
        get { return true; }
    }

    /// <summary>
    /// 画面上の座標をターゲットにしたTapColliderかどうか
    /// </summary>
    public override bool IsTapColliderOnScreen
    {
        get { return true; }
    }
}
