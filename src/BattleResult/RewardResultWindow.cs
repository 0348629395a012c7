/*
 * Shows the resources gained in a battle, counting each displayed total up from its before value
 * to its after value, plus up to five extra reward icons. Initialize fills the labels with the
 * starting values. Show fades and slides the panel in, and LateUpdate starts counting only once
 * the slide completes. Counting ends with OnCompleteUpdate, either when all four totals reach
 * their targets or when SkipAnimation jumps straight to them; CheckOver colours any resource
 * flagged didThrown. Completing the fade-out unspawns the icons.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using UnityEngine;
using ResourceSet = DataModel.ResourceSet;

namespace BattleResult
{
	public class RewardResultWindow : ResultWindow
	{
		/// <summary>
		/// Cap on the number of extra reward icons created; entries past the fifth in the gathered
		/// list are not shown.
		/// </summary>
		private const Int32 MaxRewardIconNumber = 5;

		//--- SerializeField ---
		[SerializeField, NullCheck]
		private UILabelAOE wood;
		[SerializeField, NullCheck]
		private UILabelAOE food;
		[SerializeField, NullCheck]
		private UILabelAOE stone;
		[SerializeField, NullCheck]
		private UILabelAOE gold;

		[SerializeField, NullCheck]
		private UILabelAOE addWood;
		[SerializeField, NullCheck]
		private UILabelAOE addFood;
		[SerializeField, NullCheck]
		private UILabelAOE addStone;
		[SerializeField, NullCheck]
		private UILabelAOE addGold;

		[SerializeField, NullCheck]
		private UISmartGrid rateGrid;

		[SerializeField, NullCheck]
		private UILabel tierRateLabel;
		[SerializeField, NullCheck]
		private UILabel boostRateLabel;

		[SerializeField, NullCheck]
		private GameObject cautionText;
		[SerializeField, NullCheck]
		private GameObject otherRewardsRoot;
		[SerializeField, NullCheck]
		private UISmartGrid rewardsParent;
		#region private items
		[SerializeField, NullCheck]
		private UILabelAOE.FontColorType eventColor;
		[SerializeField, NullCheck]
		private UILabelAOE.FontColorType boostColor;
		[SerializeField, NullCheck]
		private UILabelAOE.FontColorType overColor;
		#endregion

		/// <summary>
		/// Icons spawned by SetRewards; they are unspawned and the list is cleared when the
		/// fade-out completes.
		/// </summary>
		private List<GameObject> rewardIcons = new List<GameObject>();
		/// <summary>
		/// myResource holds the values currently displayed and is advanced each frame toward
		/// afterResource, the fixed target set in SetResourceReward.
		/// </summary>
		private ResourceSet myResource;
		private ResourceSet afterResource;
		/// <summary>
		/// True from the end of the slide-in until counting finishes or is skipped; LateUpdate does
		/// nothing while it is false.
		/// </summary>
		private Boolean isUpdate;

		/// <summary>
		/// Slide positions used when the battle was won; on a loss, CalcInPosition and
		/// CalcOutPosition drop the x component.
		/// </summary>
		private static readonly Vector3 OutPosition = new Vector3(110f, 1f, 0f);
		private static readonly Vector3 InPosition = new Vector3(110f, -29f, 0f);

		private static readonly Vector2 RewardIconSize = new Vector2(96, 96);

		public override Boolean CanAnimationSkip { get { return true; } }

		private void LateUpdate()
		{
			// Step added to every resource each frame. For example, food going from 1000 to 1120
			// shows 1050, 1100, then 1150 clamped to 1120.
			const int CntUpUnit = 50;
			if (!this.isUpdate) return;

			myResource.Add(CntUpUnit, CntUpUnit, CntUpUnit, CntUpUnit);
			// CheckOver runs after the add but before the clamp, so a resource already at its
			// target is flagged on the first counting frame.
			CheckOver();
			// Arguments go in food, wood, stone, gold order, as in the ResourceSet constructor.
			// Each one is clamped so no displayed total passes its after value.
			myResource.Set(Mathf.Min(this.myResource.Food, this.afterResource.Food), Mathf.Min(this.myResource.Wood, this.afterResource.Wood), Mathf.Min(this.myResource.Stone, this.afterResource.Stone), Mathf.Min(this.myResource.Gold, this.afterResource.Gold));
			this.wood.Label.text = this.myResource.Wood.ToString();
			this.food.Label.text = this.myResource.Food.ToString();
			this.stone.Label.text = this.myResource.Stone.ToString();
			this.gold.Label.text = this.myResource.Gold.ToString();

			// Counting stops only when all four totals equal their targets, so the resource with
			// the largest gap sets how long the count runs.
			if (this.myResource.Food == this.afterResource.Food && this.myResource.Wood == this.afterResource.Wood &&
			    this.myResource.Stone == this.afterResource.Stone && this.myResource.Gold == this.afterResource.Gold)
			{
				this.isUpdate = false;
				this.OnCompleteUpdate();
			}
		}

		public override void Initialize(BattleResults results)
		{
			base.Initialize(results);
			this.SetDisplayData();

			// Counting is started later, by OnCompleteSlide, once the panel is in place.
			isUpdate = false;
		}

		public override void Show()
		{
			base.Show();
			this.gameObject.SetActive(true);
			this.PanelFadeIn();
			this.PanelSlide();

			// Hidden when shown; CheckOver turns it on once a resource with didThrown set reaches
			// its target.
			cautionText.SetActive(false);
		}

		public override void Hide()
		{
			this.PanelFadeOut();
		}

		public override void SkipAnimation()
		{
			base.SkipAnimation();
			// Only a skip during counting jumps to the final values. A skip before the slide ends
			// changes nothing here, and counting still starts when the slide completes.
			if (this.isUpdate)
			{
				this.ShowImmediate();
				this.OnCompleteUpdate();
			}
		}

		protected override void PanelSlide()
		{
			PanelSlide(CalcInPosition(isWin), CalcOutPosition(isWin));
		}

		protected override void OnCompleteSlide()
		{
			base.OnCompleteSlide();

			this.isUpdate = true;
		}

		protected override void OnCompleteFadeOut()
		{
			base.OnCompleteFadeOut();
			this.gameObject.SetActive(false);

			foreach (GameObject item in rewardIcons)
			{
				ResourceManager.Unspawn(item);
			}
			rewardIcons.Clear();
		}

		private void SetDisplayData()
		{
			this.SetResourceReward();
			this.SetOtherReward();
		}

		private void SetResourceReward()
		{
			IPlayerService playerService = Model.Instance.D.PlayerService;
			// A resource takes its before and after values from the battle result only when it
			// reports a change. Otherwise both equal the player's current amount, so that resource
			// does not count up.
			this.myResource = new ResourceSet(
				results.Food.didChange ? results.Food.before : playerService.Food,
				results.Wood.didChange ? results.Wood.before : playerService.Wood,
				results.Stone.didChange ? results.Stone.before : playerService.Stone,
				results.Gold.didChange ? results.Gold.before : playerService.Gold);
			this.afterResource = new ResourceSet(
				results.Food.didChange ? results.Food.after : playerService.Food,
				results.Wood.didChange ? results.Wood.after : playerService.Wood,
				results.Stone.didChange ? results.Stone.after : playerService.Stone,
				results.Gold.didChange ? results.Gold.after : playerService.Gold);

			this.wood.Label.text = this.myResource.Wood.ToString();
			this.food.Label.text = this.myResource.Food.ToString();
			this.stone.Label.text = this.myResource.Stone.ToString();
			this.gold.Label.text = this.myResource.Gold.ToString();

			this.addWood.Label.text = String.Format("(+{0})", results.Wood.delta);
			this.addFood.Label.text = String.Format("(+{0})", results.Food.delta);
			this.addStone.Label.text = String.Format("(+{0})", results.Stone.delta);
			this.addGold.Label.text = String.Format("(+{0})", results.Gold.delta);

			tierRateLabel.gameObject.SetActive(results.IsEvent);
			if (results.IsEvent)
			{
				tierRateLabel.text = String.Format(DMUtility.GetDicMappedString("BATTLE_RESULT_RESOUCE_BONUS_TEXT"), results.EventParameter);
				// The event colour marks resources with a positive delta or with didThrown set.
				// When a boost also applies, the boost block below runs afterwards and its colour
				// replaces this one.
				if (results.Wood.delta > 0 || results.Wood.didThrown) addWood.FontColor = eventColor;
				if (results.Food.delta > 0 || results.Food.didThrown) addFood.FontColor = eventColor;
				if (results.Stone.delta > 0 || results.Stone.didThrown) addStone.FontColor = eventColor;
				if (results.Gold.delta > 0 || results.Gold.didThrown) addGold.FontColor = eventColor;
			}
			boostRateLabel.gameObject.SetActive(results.IsBoostedResource);
			if (results.IsBoostedResource)
			{
				boostRateLabel.text = String.Format(DMUtility.GetDicMappedString("BOOST_ITEM_RESOURCE_RESULT_TEXT"), DMUtility.UINumberFormatter(results.ResourceBoostPercentRate, true, 0u, true, DMUtility.UINFSignPlusMinus.plusMinus, false));
				if (results.Wood.delta > 0 || results.Wood.didThrown) addWood.FontColor = boostColor;
				if (results.Food.delta > 0 || results.Food.didThrown) addFood.FontColor = boostColor;
				if (results.Stone.delta > 0 || results.Stone.didThrown) addStone.FontColor = boostColor;
				if (results.Gold.delta > 0 || results.Gold.didThrown) addGold.FontColor = boostColor;
			}

			// Either rate label may have just been shown or hidden, so the grid is laid out again.
			rateGrid.Reposition();
		}

		private void SetOtherReward()
		{
			// Extra rewards appear only for campaign, rob and chronicle battles. A rob battle
			// without result data falls back to the win reward list for
			// PlayerService.TireClassMId.
			Boolean hasReward = results.IsCampaignBattle || results.IsBattleRob || results.IsChronicle;
			otherRewardsRoot.SetActive(hasReward);
			if (hasReward)
			{
				if (results.OtherRewardResults != null)
				{
					SetRewards(results.OtherRewardResults);
				}
				else if (results.IsBattleRob)
				{
					SetRewards(Model.Instance.D.BattleRobService.GetWinRewardList(Model.Instance.D.PlayerService.TireClassMId));
				}
			}
		}

		private void SetRewards(OtherRewardResults results)
		{
			// Rewards are gathered in a fixed order: gem, heroes, technologies, titles, social
			// points, civilization points, items. Under the five-icon cap, the later kinds are the
			// first to be left out.
			List<OtherReward> rewardList = new List<OtherReward>();

			Int32 gem = results.Gem;
			if (gem > 0) rewardList.Add(OtherReward.OfGem(gem));

			List<Int32> heroes = results.HeroIds;
			if (heroes.Count > 0) rewardList.AddRange(OtherReward.OfHeroes(heroes));

			List<Int32> technologies = results.TechnologyIds;
			if (technologies.Count > 0) rewardList.AddRange(OtherReward.OfTechnologies(technologies));

			List<PersonReward> titles = results.TitleRewards;
			if (titles.Count > 0) rewardList.AddRange(OtherReward.OfTitles(titles));

			Int32 socialPoint = results.SocialPoint;
			if (socialPoint > 0) rewardList.Add(OtherReward.OfSocialPoint(socialPoint));

			Int32 civilizationPoint = results.CivilizationPoint;
			if (civilizationPoint > 0) rewardList.Add(OtherReward.OfCivilizationPoint(civilizationPoint));

			List<OtherRewardResults.RewardItem> itemList = results.RewardItems;
			if (itemList.Count > 0) rewardList.AddRange(OtherReward.OfItems(itemList));

			rewardIcons.Clear();
			Transform parent = rewardsParent.transform;
			for (Int32 i = 0; i < rewardList.Count && i < MaxRewardIconNumber; i++)
			{
				// Icons are drawn one depth above the grid.
				GameObject rewardIcon = RewardThumbnailCtrl.CreateRewardThumbnail(rewardList[i], parent, Daughters.CategoryEnum.BattleResult, RewardIconSize, this.rewardsParent.depth + 1);
				this.rewardIcons.Add(rewardIcon);
			}
			this.rewardsParent.Reposition();
		}

		private Vector3 CalcInPosition(Boolean isWin)
		{
			// On a loss the x component is removed; for example, (110, -29, 0) becomes (0, -29,
			// 0).
			return isWin ? InPosition : InPosition - (Vector3.right * InPosition.x);
		}

		private Vector3 CalcOutPosition(Boolean isWin)
		{
			return isWin ? OutPosition : OutPosition - (Vector3.right * OutPosition.x);
		}

		/// <summary>
		/// Called from SkipAnimation. It clears isUpdate so LateUpdate stops, shows the final
		/// totals at once, and then applies the over colours.
		/// </summary>
		private void ShowImmediate()
		{
			this.isUpdate = false;
			myResource.Set(afterResource.Food, afterResource.Wood, afterResource.Stone, afterResource.Gold);
			this.wood.Label.text = this.myResource.Wood.ToString();
			this.food.Label.text = this.myResource.Food.ToString();
			this.stone.Label.text = this.myResource.Stone.ToString();
			this.gold.Label.text = this.myResource.Gold.ToString();
			CheckOver();
		}

		private void CheckOver()
		{
			// A resource is flagged only when didThrown is set and its displayed value has reached
			// the target. Both of its labels switch to the over colour and the caution text
			// appears.
			if (results.Wood.didThrown && myResource.Wood >= afterResource.Wood)
			{
				wood.FontColor = overColor;
				addWood.FontColor = overColor;
				cautionText.SetActive(true);
			}
			if (results.Food.didThrown && myResource.Food >= afterResource.Food)
			{
				food.FontColor = overColor;
				addFood.FontColor = overColor;
				cautionText.SetActive(true);
			}
			if (results.Stone.didThrown && myResource.Stone >= afterResource.Stone)
			{
				stone.FontColor = overColor;
				addStone.FontColor = overColor;
				cautionText.SetActive(true);
			}
			if (results.Gold.didThrown && myResource.Gold >= afterResource.Gold)
			{
				gold.FontColor = overColor;
				addGold.FontColor = overColor;
				cautionText.SetActive(true);
			}
		}
	}
}
