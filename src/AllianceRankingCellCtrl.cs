/*
 * Shows one alliance row in the ranking list and opens that alliance's profile when the row is
 * clicked. SetupRankingCell caches the alliance and fills the row's widgets, which the lazily
 * built component map finds by name under this transform. A click first raises OnAllianceSelected
 * with the cached ID. It then runs AllianceCheckCommand through the loading indicator, which
 * fetches the full alliance info and shows the profile only if the fetch returned one.
 */
using UnityEngine;
using Sisters;
using System;

public class AllianceRankingCellCtrl : MonoBehaviour {

	/// <summary>
	/// Set by SetupRankingCell; while it is still null, a click does nothing.
	/// </summary>
	private OtherAlliance allianceCache;

	public event Action<long> OnAllianceSelected;

	private ComponentMap _map;
	/// <summary>
	/// Built on first use, so the child widgets are looked up once per cell rather than on every
	/// setup.
	/// </summary>
	private ComponentMap Map {
		get {
			if (_map == null) {
				_map = new ComponentMap(transform, typeof(UIWidget));
			}
			return _map;
		}
	}

	public void SetupRankingCell(OtherAlliance allianceInfo) {
		allianceCache = allianceInfo;
		// The row counts as the player's own only when the player belongs to an alliance and its
		// ID matches this row's.
		bool isMy = false;
		if (Model.Instance.D.AllianceService.MyAlliance != null && allianceInfo.ID == Model.Instance.D.AllianceService.MyAlliance.ID)       {
			isMy = true;
		}
		if (isMy) {
			GetComponent<UISprite>().spriteName = "bg-list-horizon";
			Map.GetItem("You").SetActive(true);
			Map.GetItem("NameBackground").SetActive(true);
		} else {
			GetComponent<UISprite>().spriteName = "bg-list-horizon";
			Map.GetItem("You").SetActive(false);
			Map.GetItem("NameBackground").SetActive(false);
		}
		Map.GetItem<UISprite>("AllianceEmblem").spriteName = allianceInfo.CurrentEmblem.graphic;
		Map.GetItem<UILabel>("LevelLabel").text              = allianceInfo.Level.ToString();
		Map.GetItem<UISprite>("CountryFlagSprite").spriteName= allianceInfo.Country.SymbolGraphic;
		Map.GetItem<UILabel>("AllianceName").text            = allianceInfo.Name;
		Map.GetItem<UILabel>("LeaderNameLabel").text         = allianceInfo.MasterPerson.Name;
		Map.GetItem<UILabel>("MemberValueLabel").text        = allianceInfo.MemberCount.ToString();
		Map.GetItem<UILabel>("AlliancePointLabel").text      = allianceInfo.Rank.Point.ToString();

		// Ranks 1 to 3 show a decorated sprite and hide the number labels; any other rank shows
		// the number, so rank 7 hides the sprite and sets RankNum to "7".
		switch (allianceInfo.Rank.Rank) {
			case 1:
				Map.GetItem<UISprite>("RankNumDecorated").spriteName = "img-1st";
				Map.GetItem<UISprite>("RankNumDecorated").gameObject.SetActive(true);
				Map.GetItem<UILabel>("RankNum").gameObject.SetActive(false);
				Map.GetItem<UILabel>("RankLabel").gameObject.SetActive(false);
				break;
			case 2:
				Map.GetItem<UISprite>("RankNumDecorated").spriteName = "img-2nd";
				Map.GetItem<UISprite>("RankNumDecorated").gameObject.SetActive(true);
				Map.GetItem<UILabel>("RankNum").gameObject.SetActive(false);
				Map.GetItem<UILabel>("RankLabel").gameObject.SetActive(false);
				break;
			case 3:
				Map.GetItem<UISprite>("RankNumDecorated").spriteName = "img-3rd";
				Map.GetItem<UISprite>("RankNumDecorated").gameObject.SetActive(true);
				Map.GetItem<UILabel>("RankNum").gameObject.SetActive(false);
				Map.GetItem<UILabel>("RankLabel").gameObject.SetActive(false);
				break;
			default:
				Map.GetItem<UISprite>("RankNumDecorated").gameObject.SetActive(false);
				Map.GetItem<UILabel>("RankNum").text = allianceInfo.Rank.Rank.ToString();
				Map.GetItem<UILabel>("RankNum").gameObject.SetActive(true);
				Map.GetItem<UILabel>("RankLabel").gameObject.SetActive(true);
				break;
		}
	}

	public void OnRankingAllianceClick() {
		if (allianceCache == null) {
			return;
		}

		if (OnAllianceSelected != null) {
			OnAllianceSelected(allianceCache.ID);
		}

		// The profile opens only after the command reports done; a failed fetch leaves
		// allianceInfo null, so no profile is shown and the command's error dialog appears
		// instead.
		AllianceCheckCommand cmd = new AllianceCheckCommand(allianceCache.id);
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(cmd, () =>
		{
			if (cmd.allianceInfo != null) {
				OtherAllianceProfile.Show(cmd.allianceInfo);
			}
		}, true); 
	}

	/// <summary>
	/// Loading-indicator command that counts one started request in require and one reply in done,
	/// so isDone turns true once the service answers with either success or failure.
	/// </summary>
	public class AllianceCheckCommand : ILoadingIndicatorCommand
	{
		private int done;
		private int require;
		private long allianceID;
		public OtherAlliance allianceInfo;

		public AllianceCheckCommand(long id) {
			allianceID = id;
		}

		public bool isDone {
			get{ return done == require;}
		}

		public void Process() {
			require++;
			Model.Instance.D.AllianceService.GetOtherAllianceInfo(allianceID,
				(otherAlliance) => { 
					allianceInfo = otherAlliance;
					done++;
				}, 
				() => { 
					// Failure still counts as done so the loading indicator can finish, then tells
					// the player the alliance was not found.
					done++;
					UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES"),
						UICommonDialog.ButtonStyle.Positive,
						DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_OK"),
						null, true, null);
				});
		}
	}
}
