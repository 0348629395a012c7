/*
 * Decides at random whether a game event should lead to a social-media share prompt, and remembers
 * at most one captured event. It builds the share text from that event and posts to the chosen
 * network. Every ShouldCapture method refuses while something is held, so the first event to pass
 * its chance stays until DidPromptPosting or PostContent clears it.
 */
using System;
using DataModel;

namespace DataModelImplements
{
	public class SnsPostService : ISnsPostService
	{
		private const int RARITY_SR = 5;
		private const int RATE_BASE = 1000000;
		
		private System.Random random;
		
		private IHero capturedHero;
		private CampaignLevel capturedLevel;
		/// <summary>
		/// -1 means nothing is captured for the division and civilization fields, so 0 is a valid
		/// captured value.
		/// </summary>
		private int capturedDivision = -1;
		private bool capturedTitle = false;
		private int capturedMaxAgeCiv = -1;
		
		public SnsPostService()
		{
			random = new System.Random();
			anyCapturedData = false;
		}
		
		// 何かキャプチャしていれば、true
		private bool anyCapturedData
		{
			get
			{
				return capturedHero != null || capturedLevel != null || -1 < capturedDivision ||
					capturedTitle || -1 < capturedMaxAgeCiv;
			}
			// Assigning false clears all five captures; assigning true does nothing.
			set
			{
				if(value == false)
				{
					capturedHero = null;
					capturedLevel = null;
					capturedDivision = -1;
					capturedTitle = false;
					capturedMaxAgeCiv = -1;
				}
			}
		}

		private bool TestChance(int probability)
		{
			// Next returns 0 to 999999 and the test passes when the draw is at most the
			// probability, so 500000 passes on 500001 of the 1,000,000 outcomes.
			return random.Next(RATE_BASE) <= probability;
		}
		
		// 宣伝ポップアップを表示するかどうか
		public bool ShouldPromptPosting { get { return anyCapturedData; } }
		
		public void DidPromptPosting()
		{
			anyCapturedData = false;
		}
		
		// ステージクリア時
		public bool ShouldCaptureLevelClear(CampaignLevel level)
		{
			if(anyCapturedData)
			{
				return false;
			}
			
			// Levels already cleared at this difficulty are never captured.
			if(G.campaignService.HasCleared(level.CampaignScenarioID, level.Difficulty))
			{
				return false;
			}
			
			if(TestChance(G.constant.SNS_SHARE_CAMPAIGN_RATE))
			{
				capturedLevel = level;
				return true;
			}
			
			return false;
		}
		
		// 仲間登録時
		public bool ShouldCapture(IHero hero)
		{
			if(anyCapturedData)
			{
				return false;
			}
			
			// Only heroes of rarity 5 or higher qualify.
			if(hero.Rarity < RARITY_SR)
			{
				return false;
			}
			
			if(TestChance(G.constant.SNS_SHARE_SECRET_BOX_RATE))
			{
				capturedHero = hero;
				return true;
			}
			
			return false;
		}
		
		// 階級昇格時
		public bool ShouldCapturePromotion(int division)
		{
			if(anyCapturedData)
			{
				return false;
			}
			
			if(TestChance(G.constant.SNS_SHARE_BATTLE_DIVISON_UP))
			{
				capturedDivision = division;
				return true;
			}

			return false;
		}
		
		// タイトル獲得時
		public bool ShouldCaptureGameTitle()
		{
			if(anyCapturedData)  // 他に何かキャプチャしていたら更新しない。
			{
				return false;
			}
			
			if(TestChance(G.constant.SNS_SHARE_FIRST_LOGIN_RATE))
			{
				capturedTitle = true;
				return true;
			}
			
			return false;
		}
		
		// 時代の最終段階に到達した
		public bool ShouldCaptureMaxAge()
		{
			if(anyCapturedData)  // 他に何かキャプチャしていたら更新しない。
			{
				return false;
			}
			
			// Only the maximum age qualifies, and the current civilization's id is what the text
			// later names.
			if(G.playerCivilization.CurrentCivilization.GetIncreaseAgeStatus() != IncreaseAgeStatus.MAX_AGE)
			{
				return false;
			}
			
			if(TestChance(G.constant.SNS_SHARE_AGE_MAX_RATE))
			{
				capturedMaxAgeCiv = G.playerCivilization.CurrentCivilization.CivilizationID;
				return true;
			}
			
			return false;
		}
		
		public void PostContent(PostSnsType postSnsType, byte[] img, Action callback)
		{
			// A null callback becomes a no-op, so the network call always receives one.
			var action = callback ?? (() => {});
			if(postSnsType == PostSnsType.facebook)
			{
				G.facebookApiRemote.Post(img, GetDefaultText(), action);
			}
			else if(postSnsType == PostSnsType.google_plus)
			{
				G.googlePlusApiRemote.Post(img, GetDefaultText(), action);
			}
			else if(postSnsType == PostSnsType.twitter)
			{
				G.twitterApiRemote.Post(img, GetDefaultText(), action);
			}
			
			// The post text was built while the capture was still held; an unrecognised network
			// type posts nothing but still clears.
			anyCapturedData = false; // 1つ投稿したら残りの画像はいらない
		}
		
		public string GetDefaultText()
		{
			// Only one capture can be held at a time, so just one branch applies; with nothing
			// captured the text is empty.
			if(capturedHero != null)
			{
				return string.Format(
					G.uiDicMapping.Get("WORD_SNS_SHARE_GACHA_HIGH_RARITY"),
					G.playerService.Name,
					capturedHero.Name
				);
			}
			else if(capturedLevel != null)
			{
				return string.Format(
					G.uiDicMapping.Get("WORD_SNS_SHARE_CAMPAIGN"),
					G.playerService.Name,
					G.campaignMRepos.GetWorldMapScenarioMaster(capturedLevel.CampaignScenarioID).Subject
				);
			}
			else if(0 <= capturedDivision)
			{
				return string.Format(
					G.uiDicMapping.Get("WORD_SNS_SHARE_BATTLE_DIVISON_UP"),
					G.playerService.Name,
					capturedDivision
				);
			}
			else if(capturedTitle)
			{
				return string.Format(
					G.uiDicMapping.Get("WORD_SNS_RECOMMEND_FIRST_LOGIN"),
					G.playerService.Name,
					G.technologyMRepos.GetCivilizationMaster(G.playerService.MainCivilizationID).Name
				);
			}
			else if(0 <= capturedMaxAgeCiv)
			{
				return string.Format(
					G.uiDicMapping.Get("WORD_SNS_SHARE_AGE_MAX"),
					G.playerService.Name,
					G.technologyMRepos.GetCivilizationMaster(capturedMaxAgeCiv).Name
				);
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
