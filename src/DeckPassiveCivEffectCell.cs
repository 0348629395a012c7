/*
 * Fills one list cell for a civilization-sourced passive effect. It sets the civilization icon,
 * shows the soldier class markers that apply together with a localized class label, and sets the
 * ability and total rate. DeckPassiveEffectDetail's list protocol spawns one of these cells for
 * each civilization row and calls Setup with the player's current civilization ID.
 */
using UnityEngine;
using Sisters;
using DataModel;
using Daughters;

public class DeckPassiveCivEffectCell : MonoBehaviour
{
    [SerializeField]
    private UISprite civIcon;
    [SerializeField]
    private UISmartGrid classGrid;
    [SerializeField]
    private GameObject classMilitia;
    [SerializeField]
    private GameObject classSpearman;
    [SerializeField]
    private GameObject classArcher;
    [SerializeField]
    private GameObject classCavalry;
    [SerializeField]
    private UILabel className;
    [SerializeField]
    private DeckUnitParameterCtrl paramCtrl;

    public void Setup(int civId, IDeckPassiveEffect effect)
    {
        civIcon.spriteName = DMUtility.CivilizationToIconName(civId, 1);

        // The all category turns on all four class markers, and each single category turns on only
        // its own marker. Any other category leaves the markers and the label as they were.
        switch(effect.SoldierCategory)
        {
            case SoldierCategory.all:
                classMilitia.SetActive(true);
                classSpearman.SetActive(true);
                classCavalry.SetActive(true);
                classArcher.SetActive(true);
                className.text = Model.Instance.D.UIDicMapping.Get("DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_ALL");
                break;
            case SoldierCategory.militia:
                classMilitia.SetActive(true);
                classSpearman.SetActive(false);
                classCavalry.SetActive(false);
                classArcher.SetActive(false);
                className.text = Model.Instance.D.UIDicMapping.Get("DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_SWORDSMAN");
                break;
            case SoldierCategory.spear_man:
                classMilitia.SetActive(false);
                classSpearman.SetActive(true);
                classCavalry.SetActive(false);
                classArcher.SetActive(false);
                className.text = Model.Instance.D.UIDicMapping.Get("DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_SPEARMAN");;
                break;
            case SoldierCategory.cavalry:
                classMilitia.SetActive(false);
                classSpearman.SetActive(false);
                classCavalry.SetActive(true);
                classArcher.SetActive(false);
                className.text = Model.Instance.D.UIDicMapping.Get("DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_CAVALRY");
                break;
            case SoldierCategory.archer:
                classMilitia.SetActive(false);
                classSpearman.SetActive(false);
                classCavalry.SetActive(false);
                classArcher.SetActive(true);
                className.text = Model.Instance.D.UIDicMapping.Get("DECK_ORGANIZE_ARMY_EFFECTS_LIST_SOLDIER_ARCHER");;
                break;
        }

        // The ability type and total rate come straight from the effect, as in the technology
        // cell.
        paramCtrl.Setup(effect.AbilityType, effect.TotalEffectRate, true);
        // Runs after the marker toggles, so the grid is laid out for the markers that are now
        // active.
        classGrid.Reposition();
    }
}
