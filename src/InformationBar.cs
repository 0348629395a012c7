/*
 * Shows either a startup text or a remaining-time line with a description, chosen by DisplayType.
 * In both time modes a time of zero hides both parts.
 */
using DataModel;
using UnityEngine;

public class InformationBar : MonoBehaviour
{
	private const string ChangeTimeMsgKey = "CIVILIZATION_EXPAND_CHANGE_CONFIRM";

	private const string EvolveTimeMsgKey = "CIVILIZATION_SELECT_AGE_EVOLUTION_TIME";

	[SerializeField]
	private UILabel description;

	[SerializeField]
	private UILabel requiredTime;

	[SerializeField]
	private GameObject startupText;

	[SerializeField]
	private GameObject timeInfo;

	/// <summary>
	/// time is formatted with TimeFormat.RemainTime and is ignored for Startup. A type not listed
	/// in the switch leaves the bar unchanged.
	/// </summary>
	public void Show(DisplayType type, long time)
	{
		switch (type)
		{
		case DisplayType.Startup:
			DisplayForStartup();
			break;
		case DisplayType.ChangeTime:
			DisplayForChangeTime(time);
			break;
		case DisplayType.EvolveTime:
			DisplayForEvolveTime(time);
			break;
		}
	}

	public void Hide()
	{
		startupText.SetActive(false);
		timeInfo.SetActive(false);
	}

	/// <summary>
	/// Startup text and time info are shown exclusively, one at a time.
	/// </summary>
	private void DisplayForStartup()
	{
		startupText.SetActive(true);
		timeInfo.SetActive(false);
	}

	private void DisplayForChangeTime(long time)
	{
		if (time == 0L)
		{
			Hide();
			return;
		}
		startupText.SetActive(false);
		timeInfo.SetActive(true);
		requiredTime.text = TimeFormat.RemainTime(time);
		description.text = DMUtility.GetDicMappedString("CIVILIZATION_EXPAND_CHANGE_CONFIRM");
	}

	private void DisplayForEvolveTime(long time)
	{
		if (time == 0L)
		{
			Hide();
			return;
		}
		startupText.SetActive(false);
		timeInfo.SetActive(true);
		requiredTime.text = TimeFormat.RemainTime(time);
		description.text = DMUtility.GetDicMappedString("CIVILIZATION_SELECT_AGE_EVOLUTION_TIME");
	}

	public enum DisplayType
	{
		Startup,
		ChangeTime,
		EvolveTime
	}
}
