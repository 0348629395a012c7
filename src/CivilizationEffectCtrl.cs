/*
 * Fills one effect row: a header built from mapped text and the serialized index, the description,
 * and the value. When a next effect is given, its value and a comparison result are also passed to
 * StatusChangeCtrl. Rate values are shown as the absolute value of Ratio; other values use Value.
 */
using UnityEngine;
using DataModel;

public class CivilizationEffectCtrl : MonoBehaviour {

    public void Setup(ICivilizationEffect effect, ICivilizationEffect nextEffect = null) {
        headerLabel.text = string.Format(DMUtility.GetDicMappedString("AGE_EVOLVE_DETAILES_SKILL_TEXT"), index);
        descriptionLabel.text = effect.Description;
        string nextValue = null;
        int comparedResult = 0;
        // The current effect's IsRateValue decides the format of both the current and the next
        // value.
        string value = effect.IsRateValue ? this.formatValue(effect.Ratio) : effect.Value.ToString();
        if (nextEffect != null) {
            nextValue = effect.IsRateValue ? this.formatValue(nextEffect.Ratio) : nextEffect.Value.ToString();
            // With no next effect, nextValue stays null and comparedResult stays 0.
            comparedResult = effect.CompareTo(nextEffect);
        }
        values.Setup(value, nextValue, comparedResult, true, false);
        grid.Reposition();
    }

    private string formatValue(double value) {
        return DMUtility.UINumberFormatter(System.Math.Abs(value), true, 0, true, DMUtility.UINFSignPlusMinus.normal, true);
    }

    public UIWidget Widget { get { return this.grid; } }

    public GameObject CachedGameObject {
        get {
            // The cache is cleared in OnDisable, so the next access reads gameObject again.
            return this.cachedGameObject ?? (this.cachedGameObject = this.gameObject);
        }
    }

    private void OnDisable() {
        this.cachedGameObject = null;
    }

    #region Fields

    [SerializeField]
    private int index;

    [SerializeField]
    private UISmartGrid grid;

    [SerializeField]
    private UILabel headerLabel;

    [SerializeField]
    private UILabel descriptionLabel;

    [SerializeField]
    private StatusChangeCtrl values;

    private GameObject cachedGameObject;
    #endregion
}
