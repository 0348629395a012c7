/*
 * Fills the age, level and experience labels for one civilization. A locked civilization shows
 * "--" for age and level but still shows experience. The integer overload sets only the level and
 * hides the experience object, leaving the age label as it was.
 */
using DataModel;
using UnityEngine;

public class CivilizationStatusBar : MonoBehaviour
{
	[SerializeField]
	private UILabel ageTitle;

	[SerializeField]
	private UILabel age;

	[SerializeField]
	private UILabel level;

	[SerializeField]
	private UILabel exp;

	[SerializeField]
	private GameObject expObj;

	public void Init(ICivilization civilization)
	{
		if (civilization.IsLocked)
		{
			this.SetCivilizationAgeForLocked();
			this.SetCivilizationLevelForLocked();
		}
		else
		{
			this.SetCivilizationAge(civilization.Age);
			this.SetCivilizationLevel(civilization.Level);
		}
		this.SetCivilizationExp(civilization.CurrentLevelExp, civilization.NextLevelExp, civilization.Exp);
		this.expObj.SetActive(true);
	}

	public void Init(int civilizationLevel)
	{
		this.SetCivilizationLevel(civilizationLevel);
		this.expObj.SetActive(false);
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}

	private void SetCivilizationAge(int value)
	{
		this.age.text = DMUtility.AgeToRomanNum(value);
	}

	private void SetCivilizationLevel(int value)
	{
		this.level.text = value.ToString();
	}

	private void SetCivilizationAgeForLocked()
	{
		this.age.text = "--";
	}

	private void SetCivilizationLevelForLocked()
	{
		this.level.text = "--";
	}

	private void SetCivilizationExp(int current, int next, int userExp)
	{
		// Shows progress inside the current level. With current 100, next 250 and userExp 160, the
		// text is "60 / 150".
		this.exp.text = string.Format("{0} / {1}", userExp - current, next - current);
	}
}
