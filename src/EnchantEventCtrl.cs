using System;
using UnityEngine;
using DataModel;
using DataModel.TroopsClasses;

/// <summary>
/// Event panel of the enchant screen (prefab HeroEnchantEvent), spawned only while a merge event is
/// open. Each of the three merge events (success rate up, experience up, cost down) has its own row
/// that shows while that event runs, with its rate change and remaining time.
/// </summary>
public class EnchantEventCtrl : MonoBehaviour
{
	[SerializeField]
	private GameObject bonusEventRoot;
	[SerializeField]
	private UILabel bonusRateLabel;
	[SerializeField]
	private UILabel bonusTimeLabel;
	[SerializeField]
	private GameObject expEventRoot;
	[SerializeField]
	private UILabel expRateLabel;
	[SerializeField]
	private UILabel expTimeLabel;
	[SerializeField]
	private GameObject costEventRoot;
	[SerializeField]
	private UILabel costRateLabel;
	[SerializeField]
	private UILabel costTimeLabel;

	public void Setup()
	{
		UpdateForEvent();
	}

	/// <summary>
	/// Called every few frames by HeroEnchantViewCtrl; a row hides as soon as its event ends.
	/// </summary>
	public void UpdateForEvent()
	{
		IDeckService service = Model.Instance.D.DeckService;
		UpdateRow(bonusEventRoot, bonusRateLabel, bonusTimeLabel, service.IsMergeBonusEventNow ? service.GetMergeProbabilityRate() : null);
		UpdateRow(expEventRoot, expRateLabel, expTimeLabel, service.IsMergeExpEventNow ? service.GetMergeExpEventRate() : null);
		UpdateRow(costEventRoot, costRateLabel, costTimeLabel, service.IsMergeCostEventNow ? service.GetMergeCostEventParameter() : null);
	}

	/// <summary>
	/// The rate shows as a signed percentage of the change: 1.5 gives "+50%", a cost rate of 0.8
	/// gives "-20%".
	/// </summary>
	private static void UpdateRow(GameObject root, UILabel rateLabel, UILabel timeLabel, MergeEvent mergeEvent)
	{
		root.SetActive(mergeEvent != null);
		if (mergeEvent == null)
		{
			return;
		}
		rateLabel.text = string.Format("{0:+0;-0;0}%", Math.Round(mergeEvent.AdditionalPercentRate * 100));
		timeLabel.text = TimeFormat.RemainTime(mergeEvent.RemainingTime);
	}
}
