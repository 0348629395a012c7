/*
 * Age-evolution progress display that reports Type.AgeEvolve and sets a civilization icon from an
 * id through DMUtility.CivilizationToIconName.
 */
using UnityEngine;

/// <summary>
/// 進化状態を更新.
/// </summary>
public class EvolvingAgeProgressCtrl : BuildingProgressCtrl
{
    [SerializeField]
    private UISprite civilizationIcon;

    public override Type ProgressType
    {
        get
        {
            return Type.AgeEvolve;
        }
    }

    public void SetCivilizationIcon(int civilizationId)
    {
        this.civilizationIcon.spriteName
            = DMUtility.CivilizationToIconName(civilizationId, 1);
    }
}
