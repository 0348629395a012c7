/*
 * Fills an enchant result panel by comparing a hero before and after enchanting. Setup is the
 * entry point and runs three steps. It shows the squad size change, then toggles one icon per
 * soldier category, then fills three bonus-parameter rows through SetupBonusParam. The category
 * and bonus types come from the after-enchant hero, while values are read from both heroes.
 */
using Sisters;
using UnityEngine;

public class HeroEnchantResultCtrl : MonoBehaviour
{
    [SerializeField]
    private StatusChangeCtrl squadSizeValues;

    [SerializeField]
    private UISmartGrid targetIconGrid;
    [SerializeField]
    private GameObject targetMilitiaIcon;
    [SerializeField]
    private GameObject targetSpearManIcon;
    [SerializeField]
    private GameObject targetCavalryIcon;
    [SerializeField]
    private GameObject targetArcherIcon;

    [SerializeField]
    private GameObject param1Area;
    [SerializeField]
    private UISprite param1Icon;
    [SerializeField]
    private UILabel param1Name;
    [SerializeField]
    private StatusChangeCtrl param1Values;

    [SerializeField]
    private GameObject param2Area;
    [SerializeField]
    private UISprite param2Icon;
    [SerializeField]
    private UILabel param2Name;
    [SerializeField]
    private StatusChangeCtrl param2Values;

    [SerializeField]
    private GameObject param3Area;
    [SerializeField]
    private UISprite param3Icon;
    [SerializeField]
    private UILabel param3Name;
    [SerializeField]
    private StatusChangeCtrl param3Values;

    public void Setup(DataModel.IHero beforeHero, DataModel.IHero afterEnchantHero)
    {
        var squadSizeBefore = beforeHero.NumberOfSoldier;
        var squadSizeAfter = afterEnchantHero.NumberOfSoldier;
        // CompareTo yields -1 when the squad grows, 0 when unchanged and 1 when it shrinks. For
        // example, 100 to 120 gives -1.
        squadSizeValues.Setup(squadSizeBefore.ToString(), squadSizeAfter.ToString(), squadSizeBefore.CompareTo(squadSizeAfter), true, false);

        var type = afterEnchantHero.SoldierCategory;
        // The all category lights every icon, while any other category lights only its matching
        // icon. A category matching none of the four hides them all.
        if (type == Sisters.SoldierCategory.all)
        {
            targetMilitiaIcon.SetActive(true);
            targetSpearManIcon.SetActive(true);
            targetCavalryIcon.SetActive(true);
            targetArcherIcon.SetActive(true);
        }
        else
        {
            targetMilitiaIcon.SetActive(type == Sisters.SoldierCategory.militia);
            targetSpearManIcon.SetActive(type == Sisters.SoldierCategory.spear_man);
            targetCavalryIcon.SetActive(type == Sisters.SoldierCategory.cavalry);
            targetArcherIcon.SetActive(type == Sisters.SoldierCategory.archer);
        }
        // Reposition runs after all toggles so the grid lays out the icons with their final active
        // states.
        targetIconGrid.Reposition();

        // Each row pairs the after hero's bonus type with that slot's add rate from both heroes.
        SetupBonusParam(param1Area, param1Icon, param1Name, param1Values, afterEnchantHero.BonusParameter1, beforeHero.Parameter1AddRate, afterEnchantHero.Parameter1AddRate);
        SetupBonusParam(param2Area, param2Icon, param2Name, param2Values, afterEnchantHero.BonusParameter2, beforeHero.Parameter2AddRate, afterEnchantHero.Parameter2AddRate);
        SetupBonusParam(param3Area, param3Icon, param3Name, param3Values, afterEnchantHero.BonusParameter3, beforeHero.Parameter3AddRate, afterEnchantHero.Parameter3AddRate);
    }

    private void SetupBonusParam(GameObject boostArea, UISprite iconSprite, UILabel nameLabel, StatusChangeCtrl values, Sisters.HeroBonusParameterType type, double? before, double? after)
    {
        // A none type hides the row and skips formatting, so the rates may be null here.
        if (type == Sisters.HeroBonusParameterType.none)
        {
            boostArea.SetActive(false);
            return;
        }

        boostArea.SetActive(true);
        iconSprite.spriteName = type.ToSpriteIconName();
        nameLabel.text = DMUtility.GetDicMappedString(type.GetParamenterName());

        // For any other type, both rates must hold values, because reading Value on an empty
        // nullable throws InvalidOperationException.
        var numFormatBefore = DMUtility.UINumberFormatter(before.Value, true, 2u, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
        var numFormatAfter = DMUtility.UINumberFormatter(after.Value, true, 2u, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
        // For minus-direction types the comparison is reversed, so a falling value gets the sign a
        // rise gets for other types. For example, going from 0.1 to 0.2 gives -1 normally but 1
        // when minus-direction.
        var compareResult = (type.IsMinusDirection()) ? after.Value.CompareTo(before.Value) : before.Value.CompareTo(after.Value);

        values.Setup(numFormatBefore, numFormatAfter, compareResult, true, false);
    }
}
