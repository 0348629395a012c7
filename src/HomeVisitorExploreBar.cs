/*
 * Fills a header bar with one of two readouts, the visitor explore count against its cap or the
 * player's social point total, and shows only the matching panel while hiding the other.
 */
using UnityEngine;

public class HomeVisitorExploreBar : MonoBehaviour {

	[SerializeField]
	private GameObject limitInfo;

	[SerializeField]
	private GameObject socialPointInfo;

	[SerializeField]
	private UILabel limitLabel;
	[SerializeField]
	private UILabelAOE limitLabelAOE;

	[SerializeField]
	private UILabel socialPointLabel;

	public enum ExploreBarType
	{
		Limit,
		SocialPoint
	}

	public void ShowExploreBar(ExploreBarType type)
	{
		if (type == ExploreBarType.Limit) {
			int current = Model.Instance.D.AllianceService.GetCurrentVisitorExploreCount ();
			int max = Model.Instance.D.AllianceService.GetVisitorLimitExplore ();

			limitLabel.text = string.Format("{0}/{1}", current, max);

			// At or past the cap the count turns to the warning color, e.g. 5/5 or 6/5; 4/5 keeps
			// the default color.
			if (current >= max) {
				limitLabelAOE.FontColor = UILabelAOE.FontColorType.WarningLight;
			} else {
				limitLabelAOE.FontColor = UILabelAOE.FontColorType.Default;
			}

			limitInfo.SetActive(true);
			socialPointInfo.SetActive(false);
		} else if (type == ExploreBarType.SocialPoint) {
			socialPointLabel.text = Model.Instance.D.PlayerService.SocialPoint.ToString ();

			limitInfo.SetActive(false);
			socialPointInfo.SetActive(true);
		} else {
			throw new UnityException ("shouldnt happen");
		}
	}
}
