/*
 * Shows one objective's title, description, progress and reward thumbnails on a details screen and
 * offers a reward-list button. SetUp fills the screen and records the spawned thumbnails, which
 * the unspawn cleanup later closes and returns to the ResourceManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveDetails : UISceneNode
{
	public override string Name { get { return "OBJECTIVE_MAIN_TITLE"; } }
	private UISceneAttributes sceneAttributes = UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
	public override UISceneAttributes Attributes { get { return sceneAttributes; } }

	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UILabel description;
	[SerializeField]
	private UILabel progress;
	[SerializeField]
	private UISmartGrid grid;
	[SerializeField]
	private UIButtonAOE rewardButton;
	[SerializeField]
	private UIWidget baseDepth;

	[SerializeField]
	private Vector2 rewardThumbnailSize;

	private ItemBalloon currentBalloon;
	private readonly Vector3 balloonOffset = new Vector3(0, 52, 0);

	private IList<GameObject> rewardThumbnails;

	public void SetUp(DataModel.IPersonObjective objective, bool isCallHomeTop)
	{
		// The flag stays in the field across SetUp calls, so it is either set or cleared each time
		// to match isCallHomeTop.
		if(isCallHomeTop) {
			sceneAttributes |= UISceneAttributes.ResourcesUI;
		} else {
			sceneAttributes &= ~UISceneAttributes.ResourcesUI;
		}

		title.text = objective.Name;
		description.text = objective.Description;
		progress.text = string.Format("{0} / {1}", objective.ProgressValue, objective.Criterion);
		progress.gameObject.SetActive(objective.IsVisibleProgress);

		rewardThumbnails = new List<GameObject>();
		// Rewards are created last to first, so with rewards A, B and C the thumbnails are created
		// in the order C, B, A.
		for (var i = objective.Reward.Count - 1; i >= 0; i--) {
			var go = RewardThumbnailCtrl.CreateRewardThumbnail(objective.Reward[i], grid.transform, Daughters.CategoryEnum.PreBattle,
				rewardThumbnailSize, grid.depth, CommonBalloonBase.ArrowDirection.Top);
			rewardThumbnails.Add(go);
		}

		grid.Reposition();
		// The reward button appears only for an achieved objective that was opened from the home
		// top.
		rewardButton.gameObject.SetActive(objective.IsAchieved && isCallHomeTop);
	}

	public void OnRewardButtonClick()
	{
		// RewardList is told whether the current root scene is the home scene.
		bool isBack = (UISceneManager.Instance.Root.Name == UIHomeScene.HomeName);
		RewardList.Show(isBack);
	}

	public override void OnUnspawn()
	{
		base.OnUnspawn();

		CleanUp();
	}

	private void CleanUp()
	{
		foreach(var btn in rewardThumbnails) {
			btn.GetComponent<RewardThumbnailCtrl>().CloseBalloon();
			ResourceManager.Unspawn(btn);
		}
		rewardThumbnails.Clear();
	}
}
