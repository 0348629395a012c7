/*
 * Header bar that shows the player's social point total. Show makes sure the prefab is loaded and
 * inserts the bar only when no replacement header is present. Refresh re-reads the total only when
 * the current replacement header is this bar, and Hide removes the header.
 */
using UnityEngine;

public class HeroSellSocialPointBar : MonoBehaviour
{
	[SerializeField]
	private UILabel socialPointLabel;

	public static void Show()
	{
		if (!ResourceManager.ReserveIfContains("Prefabs/HeroList/HeroSellSocialPointBar"))
		{
			ResourceManager.AddLoadRequest("Prefabs/HeroList/HeroSellSocialPointBar",
				Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
		}

		// ヘッダーに差し込む
		if (UISceneManager.Instance.ResourcesUI.GetReplacementHeader() == null) {
			// Adding only when no replacement header exists keeps repeated Show calls from
			// stacking bars or replacing another header.
			UISceneManager.Instance.ResourcesUI.AddHeader<HeroSellSocialPointBar>("Prefabs/HeroList/HeroSellSocialPointBar").Setup();
		}
	}

	public static void Refresh()
	{
		GameObject headerObj = UISceneManager.Instance.ResourcesUI.GetReplacementHeader();
		if (headerObj == null) {
			return;
		}

		HeroSellSocialPointBar heroSellSocialPointBar = headerObj.GetComponent<HeroSellSocialPointBar>();
		// Another header type may be in place, in which case nothing is refreshed.
		if (heroSellSocialPointBar == null) {
			return;
		}
		heroSellSocialPointBar.Setup();
	}

	public static void Hide()
	{
		UISceneManager.Instance.ResourcesUI.RemoveHeader();
	}

	public void Setup()
	{
		this.socialPointLabel.text = Model.Instance.D.PlayerService.SocialPoint.ToString();
	}
}
