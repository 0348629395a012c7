using System;
using DataModelImplements;

namespace DataModel
{
	/// <summary>
	/// SNS投稿用データ
	/// </summary>
	public enum PostSnsType
	{
		/// <summary>
		/// Values start at 1, so a zero PostSnsType names no network.
		/// </summary>
		facebook = 1,
		google_plus = 2,
		twitter = 3,
	}

	/// <summary>
	/// Decides when to offer social posting and sends the captured image.
	/// </summary>
	public interface ISnsPostService
	{
		/// <summary>
		/// Pair this with DidPromptPosting so the prompt is recorded once shown.
		/// </summary>
		bool ShouldPromptPosting { get; }
		/// <summary>
		/// img holds the encoded screenshot bytes; callback runs after the post attempt.
		/// </summary>
		void PostContent(PostSnsType snsType, byte[] img, Action callback);
		void DidPromptPosting();
		string GetDefaultText();
		bool ShouldCaptureLevelClear(CampaignLevel level);
		/// <summary>
		/// リーダー見習いに付けたとき
		/// </summary>
		/// <returns>true: 投稿する</returns>
		bool ShouldCapture(IHero hero);
		/// <summary>
		/// 昇進時に投稿するか
		/// </summary>
		/// <returns><c>true</c>: 投稿する</returns>
		bool ShouldCapturePromotion (int division);
	    /// <summary>
	    /// ゲームタイトル画面
	    /// </summary>
	    /// <returns><c>true</c>: 投稿する</returns>
		bool ShouldCaptureGameTitle();
		/// <summary>
		/// 年齢上げ最大時
		/// </summary>
		/// <returns><c>true</c>: 投稿する</returns>
		bool ShouldCaptureMaxAge();

	}
}
