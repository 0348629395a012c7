/*
 * Fills one side's alliance and player panel on the battle preparation screen from a
 * BattlePreparationPersonInfo. The isEnemy flag splits the sides: point-up icons can appear only
 * for an enemy with isPointUp set, and the dominance-evaluated icons are set only for the player's
 * own side. Glowing light sprites are passed to the screen's SetupDominanceEvaluateAnimation so
 * the screen drives their animation.
 */
using Sisters;
using UnityEngine;

public class BattlePreparationAllianceDominanceInfo : MonoBehaviour
{
	[SerializeField] private UISprite allianceEmblem;
	[SerializeField] private UISprite pointUpIcon;
	[SerializeField] private UISprite pointUpIconLight;
	[SerializeField] private UISprite countryFlagIcon;
	[SerializeField] private UILabel allianceName;
	[SerializeField] private UILabel rankLabel;

	[SerializeField] private UILabel playerName;
	[SerializeField] private UISprite civilizationIcon;
	[SerializeField] private UILabel civilizationAge;
	[SerializeField] private UILabel playerLevel;

	[SerializeField] private UISprite domiCivEvaluated;
	[SerializeField] private UISprite domiCivEvaluatedLight;

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	public void Setup(BattlePreparationScreen screen, BattlePreparationPersonInfo info, bool isEnemy, bool isPointUp = false)
	{
		this.allianceEmblem.spriteName = info.AllianceEmblemGraphic;
		// pointUpIcon is optional; when assigned, it starts hidden so a reused panel does not keep
		// an earlier state.
		if (this.pointUpIcon != null)
		{
			this.pointUpIcon.cachedGameObject.SetActive(false);
		}
		this.countryFlagIcon.spriteName = info.AllianceCountryFlagGraphic;
		this.allianceName.text = info.AllianceName;
		// A rank of 0 is shown as "---" instead of a number.
		this.rankLabel.text = info.AllianceRank == 0 ? "---" : info.AllianceRank.ToString();

		//! 敵側であり、ポイントアップフラグが立っている場合はアイコンを表示する
		if (this.pointUpIcon != null)
		{
			// The light icon is toggled with the base icon when it is assigned.
			bool isShow = (isEnemy && isPointUp);
			this.pointUpIcon.cachedGameObject.SetActive(isShow);
			if (this.pointUpIconLight != null) this.pointUpIconLight.cachedGameObject.SetActive(isShow);
			if (isShow && this.pointUpIconLight != null)
			{
				this.pointUpIconLight.cachedGameObject.SetActive(true);
				// The light sprite is only animated when the icon is actually shown.
				screen.SetupDominanceEvaluateAnimation(this.pointUpIconLight);
			}
		}

		this.civilizationIcon.spriteName = DMUtility.CivilizationToIconName(info.CivilizationId);
		this.civilizationAge.text = DMUtility.AgeToRomanNum(info.Age);
		this.playerName.text = info.Name;
		this.playerLevel.text = info.Level.ToString();

		// For an enemy panel the dominance-evaluated icons are left untouched, keeping whatever
		// state they already had.
		if (!isEnemy)
		{
			//! 敵以外(正しくは自分)の情報を表示する場合はドミナンスの文明評価を行ったかどうか表示する
			bool isSelectedDominanceCivilization = Model.Instance.D.DominanceService.IsDominanceCivilizationSelected();
			this.domiCivEvaluated.cachedGameObject.SetActive(isSelectedDominanceCivilization);
			this.domiCivEvaluatedLight.cachedGameObject.SetActive(isSelectedDominanceCivilization);
			// Animation starts only when the evaluation has been made, matching the icons just
			// shown.
			if (isSelectedDominanceCivilization)
			{
				screen.SetupDominanceEvaluateAnimation(this.domiCivEvaluatedLight);
			}
		}
	}
}
