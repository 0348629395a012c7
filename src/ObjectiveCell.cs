/*
 * Fills one row of the objective list from an objective and raises OnObjectiveSelected when the
 * row's detail button is tapped. Setup must run before OnDetailClick, because the click handler
 * reads the objective and home-top flag that Setup stores. Setup fills the name, the progress, up
 * to goRewards.Length reward slots, the new badge and a time label that depends on the tab. On
 * click, an expired limited objective only shows a notice and reports true after the dialog is
 * answered, while any other objective reports false and opens the details screen with the same
 * objective and flag.
 */
using UnityEngine;

public class ObjectiveCell : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private GameObject goNewBadge;
	[SerializeField]
	private GameObject goTime;
	[SerializeField]
	private UILabel labelTime;
	[SerializeField]
	private GameObject goProgress;
	[SerializeField]
	private UILabel progress;
	[SerializeField]
	private GameObject[] goRewards;
	[SerializeField]
	private UISprite[] spriteRewards;
	[SerializeField]
	private UILabel[] labelRewards;

	private DataModel.IPersonObjective objective;
	private bool isCallHomeTop;

	public event System.Action<DataModel.IPersonObjective, bool> OnObjectiveSelected;

	public void Setup(DataModel.IPersonObjective objective, ObjectiveList.TabMode mode, bool isCallHomeTop)
	{
		this.objective = objective;
		this.isCallHomeTop = isCallHomeTop;

		nameLabel.text = objective.Name;
		goProgress.SetActive(objective.IsVisibleProgress);

		progress.text = string.Format(
			DMUtility.GetDicMappedString("OBJECTIVE_DETAILS_MISSION_PROGRESS"), objective.ProgressValue, objective.Criterion
		);

		// Slots are filled in reverse, so slot i shows reward rewardNum - i - 1. With 3 slots and
		// 2 rewards, slot 0 shows reward 1, slot 1 shows reward 0, and slot 2 gets -1 and is
		// hidden.
		var rewardNum = Mathf.Min(goRewards.Length, objective.Reward.Count);

		for (var i = 0; i < goRewards.Length; i++) {
			var count = rewardNum - i - 1;
			if (0 <= count) {
				var reward = objective.Reward[count];

				switch (reward.GameElementType) {
				case Sisters.GameElementType.food:
				case Sisters.GameElementType.gold:
				case Sisters.GameElementType.wood:
				case Sisters.GameElementType.stone:
				case Sisters.GameElementType.social_point:
				case Sisters.GameElementType.money:
				case Sisters.GameElementType.civilization_point:
				case Sisters.GameElementType.item:
				case Sisters.GameElementType.person_title:
					spriteRewards[i].atlas = LoadAtlasHelper.Get("Prefabs/Atlas/ui-ItemAtlas", Daughters.CategoryEnum.Objective);
					break;
				case Sisters.GameElementType.hero:
					spriteRewards[i].atlas = LoadThumbnailHelper.Get(reward.Graphic, Daughters.CategoryEnum.Objective);
					break;
				// Any reward type not listed above, including building or alliance types, hides
				// its slot and the row setup continues.
				default:
					goRewards[i].SetActive(false);
					continue;
				}

				spriteRewards[i].spriteName = reward.Graphic;
				labelRewards[i].text = reward.Amount.ToString();
				goRewards[i].SetActive(true);
			} else {
				goRewards[i].SetActive(false);
			}
		}

		goNewBadge.SetActive(objective.IsNew);

		// The Event tab shows the remaining time, the Achieved tab shows the achieved date only
		// for achieved objectives, and every other tab hides the time label.
		switch (mode) {
		case ObjectiveList.TabMode.Event:
			goTime.SetActive(true);
			labelTime.text = TimeFormat.RemainTime(objective.RemainingSeconds);
			break;

		case ObjectiveList.TabMode.Achieved:
			goTime.SetActive(objective.IsAchieved);

			if (objective.IsAchieved) {
				labelTime.text = new LocalDateTime(objective.ArchivedDate).ToString();
			}
			break;

		default:
			goTime.SetActive(false);
			break;
		}
	}

	public void OnDetailClick()
	{
		// A limited objective with zero or negative seconds left counts as expired, and the
		// selection event for it fires only from the dialog's callback.
		if (objective.IsLimited && objective.RemainingSeconds <= 0) {
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("OBJECTIVE_ERROR_DIALOG_OUT_OF_PERIOD_DES"), UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString("OBJECTIVE_ERROR_DIALOG_OUT_OF_PERIOD_OK"),
				(result) => {
					if(OnObjectiveSelected != null) {
						OnObjectiveSelected(objective, true);
					}
				}
			);
		} else {
			if(OnObjectiveSelected != null) {
				OnObjectiveSelected(objective, false);
			}

			UISceneManager.Instance.AddScreen(
				"Prefabs/Objective/ObjectiveDetails",
				new TransitionBottom(),
				Daughters.CategoryEnum.Objective,
				(go) => {
					// The flag stored by Setup is passed on, so the details screen decides its
					// resource bar and reward button from the same value as this row.
					go.GetComponent<ObjectiveDetails>().SetUp(objective, isCallHomeTop);
				}
			);
		}
	}
}
