/*
 * Fills one drop-table row for a hero. It sets the civilization icon, the skill icon and its
 * frame, the name, the drop probability and an optional pickup-rate label, which is shown only
 * when the hero's weighting exceeds one.
 */
using UnityEngine;

/// <summary>
/// 確率表 排出キャラクタースロット
/// 共通
/// </summary>
public class SecretBoxProbabilityHero : MonoBehaviour
{
	[SerializeField] private UISprite civilizationIcon;

	[SerializeField] private UISprite skillIcon;

	[SerializeField] private UISprite skillIconFrame;

	[SerializeField] private UILabel heroNameLabel;

	[SerializeField] private UILabel weightingLabel;

	[SerializeField] private UILabel dropRateLabel;

	/// <summary>
	/// Setup the specified hero.
	/// </summary>
	/// <param name="hero">Hero.</param>
	public void Setup (DataModel.ISecretBoxDropHero hero)
	{
		civilizationIcon.spriteName = DMUtility.CivilizationToIconName (hero.CivilizationMId, 0);

		// スキル
		if (hero.Skill != null)
		{
			skillIcon.spriteName = DMUtility.SkillIconName (hero.Skill);
			skillIconFrame.spriteName = DMUtility.SkillIconFrameName (hero.Skill);
		}
		else
		{
			// With no skill, only the icon's GameObject is deactivated, and the frame sprite keeps
			// whatever it had.
			skillIcon.gameObject.SetActive (false);
		}

		heroNameLabel.text = hero.Name;

		dropRateLabel.text = DMUtility.UINumberFormatter (hero.Probability, true, 3, false, DMUtility.UINFSignPlusMinus.normal, true);

		// 重み度対象
		var weightingRate = (int)hero.WeightingRate;
		// The rate is cut down to an int before the check. A rate of 1.9 becomes 1 and hides the
		// label, while 3.0 shows the label with the value 3.
		if (weightingRate > 1)
		{
			weightingLabel.gameObject.SetActive (true);
			weightingLabel.text = string.Format (DMUtility.GetDicMappedString ("GACHA_LIST_LINEUP_PICKUP_RATE"), weightingRate);
		}
		else
		{
			weightingLabel.gameObject.SetActive (false);
		}
	}
}
