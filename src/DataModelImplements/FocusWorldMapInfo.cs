/*
 * Holds which world-map target to focus on (a kind, a scenario ID and pin coordinates) and
 * converts it to and from a comma-separated text of four fields. Each Set method fills all four
 * fields for one kind, and Deserialize rebuilds an instance from the text that Serialize produces.
 */
namespace DataModelImplements
{
	using DataModel;

	/// <summary>
	/// フォーカスしたワールドマップの位置情報
	/// </summary>
	public class FocusWorldMapInfo : IFocusWorldMapInfo
	{
		#region Constructor
		public FocusWorldMapInfo() { }
		#endregion Constructor

		private static readonly string serializeFormat = "{0},{1},{2},{3}";

		/// <summary>
		/// フォーカスしたワールドマップの種別
		/// </summary>
		public FocusWorldMapType FocusType { get; private set; }

		/// <summary>
		/// キャンペーンシナリオID
		/// </summary>
		public int CampaignScenarioId { get; private set; }

		/// <summary>
		/// X座標
		/// </summary>
		public int PinX { get; private set; }

		/// <summary>
		/// Y座標
		/// </summary>
		public int PinY { get; private set; }

		public string Serialize()
		{
			// The kind is written by its enum name, e.g. "AsyncBattle,1,30,-4", and Deserialize
			// parses the same layout back.
			return string.Format(serializeFormat, FocusType, CampaignScenarioId, PinX, PinY);
		}

		public static FocusWorldMapInfo Deserialize(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			// Empty entries are removed, so "AsyncBattle,,30,-4" yields three fields and returns
			// null; any fields past the fourth are ignored.
			string[] dataArray = text.Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
			if (dataArray.Length < 4)
			{
				return null;
			}

			FocusWorldMapInfo info = null;
			// An unknown kind name or a non-numeric field throws inside this block, and the partly
			// filled object is discarded in favour of null.
			try
			{
				info = new FocusWorldMapInfo();
				info.FocusType = (FocusWorldMapType)System.Enum.Parse(typeof(FocusWorldMapType), dataArray[0]);
				info.CampaignScenarioId = System.Convert.ToInt32(dataArray[1]);
				info.PinX = System.Convert.ToInt32(dataArray[2]);
				info.PinY = System.Convert.ToInt32(dataArray[3]);
			}
			catch (System.Exception)
			{
				info = null;
			}

			return info;
		}

		/// <summary>
		/// 最新キャンペーンシナリオにフォーカスする設定。座標はダミー。
		/// </summary>
		public void SetFocusNewestCampaignScenario()
		{
			this.FocusType = FocusWorldMapType.NewestCampaign;
			this.CampaignScenarioId = 1;
			this.PinX = 0;
			this.PinY = 0;
		}

		/// <summary>
		/// クリアしたキャンペーンシナリオにフォーカスする設定。
		/// </summary>
		public void SetFocusClearedCampaignScenario(int scenarioId)
		{
			this.FocusType = FocusWorldMapType.ClearedCampaign;
			this.CampaignScenarioId = scenarioId;
			this.PinX = 0;
			this.PinY = 0;
		}

		/// <summary>
		/// 非同期ライバルにフォーカスする設定。
		/// </summary>
		public void SetFocusAsyncBattleRival(int x, int y)
		{
			this.FocusType = FocusWorldMapType.AsyncBattle;
			this.CampaignScenarioId = 1;
			this.PinX = x;
			this.PinY = y;
		}

		/// <summary>
		/// ドミナンスライバルにフォーカスする設定。
		/// </summary>
		public void SetFocusDominanceRival(int x, int y)
		{
			this.FocusType = FocusWorldMapType.Dominance;
			this.CampaignScenarioId = 1;
			this.PinX = x;
			this.PinY = y;
		}
	}
}
