/*
 * Fills one list cell for a technology-sourced passive effect with its icons, a localized target
 * name, and its ability and total rate.
 */
using UnityEngine;
using Sisters;
using DataModel;
using Daughters;

public class DeckPassiveTechEffectCell : MonoBehaviour
{
    [SerializeField]
    private UISprite techIcon;
    [SerializeField]
    private UISprite techClassIcon;
    [SerializeField]
    private UISprite classIcon;
    [SerializeField]
    private UILabel className;
    [SerializeField]
    private DeckUnitParameterCtrl paramCtrl;

    public void Setup(IDeckPassiveEffect effect)
    {
        this.techIcon.spriteName = effect.AbilityType.ToTechnologyBackName();
        this.techClassIcon.spriteName = effect.SoldierCategory.ToSpriteIconName(false);
        this.classIcon.spriteName = effect.SoldierCategory.ToSpriteIconName(false);

        // Names the specific soldier type when the effect targets one, and otherwise names the
        // whole soldier category.
        if (effect.IsEffectTargetSoldierType)
        {
            className.text = Model.Instance.D.UIDicMapping.Get(effect.SoldierType.ToSoldierTypeNameKey());
        }
        else
        {
            className.text = Model.Instance.D.UIDicMapping.Get(effect.SoldierCategory.ToSoldierCategoryNameKey());
        }

        paramCtrl.Setup(effect.AbilityType, effect.TotalEffectRate, true);
    }
}
