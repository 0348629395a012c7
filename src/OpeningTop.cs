/*
 * Registers itself as the scene manager's root when awakened; on start it opens name registration
 * and advances tutorial progress if the battle tutorial just ended, otherwise calls Joga.Show.
 */
using UnityEngine;

public class OpeningTop : UISceneNode
{
	public override string Name { get { return "OpeningTop"; } }
	public override UISceneAttributes Attributes { get { return UISceneAttributes.None; } }

	protected override void Awake()
	{
		base.Awake();
		
		UISceneManager.Instance.Root = this;

	}

	void Start()
	{
		if (Model.Instance.TutorialModel.Progress == TutorialModel.ProgressEnum.BattleTutorialEnd)
		{
			Model.Instance.TutorialModel.Progress = TutorialModel.ProgressEnum.InputPlayerInfo;
			RegisterUI.Show();
		}
		else
		{
			Joga.Show();
		}
	}
}
