/*
 * Shows the join applications for the player's alliance. The first showing binds the list the
 * content already holds, while later showings fetch a fresh application list from the service
 * behind a loading indicator and rebind it. The member count comes from the service's cached
 * MyAlliance.
 */
using DataModel;
using Sisters;
using UnityEngine;

/// <summary>
/// 盟申請者一覧画面
/// </summary>
public class Applicants : BasicAllianceListUI
{
	private	bool						isInited = false;

	[SerializeField]
	private UILabel memberCount;

	private	ApplicantsContent applicantsContents;

	public override UISceneAttributes Attributes
	{
		get
		{
			return
				  UISceneAttributes.ButtonBack
				| UISceneAttributes.ResourcesUI
				| UISceneAttributes.WeakHeader
				| UISceneAttributes.WeakFrame;
		}
	}

	public override void InitializeSet()
	{
		// Cached once here for use by the later show handlers.
		applicantsContents = GetContent<ApplicantsContent>();
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		if(isInited)
		{
			RebuildList();
		}
		else
		{
			isInited = true;
			applicantsContents.SetupListView();
		}

		SetupBuildApplicantsList();
	}

	protected override void OnActive()
	{
		base.OnActive ();

		//BG
		this.textureBG.gameObject.SetActive(true);
		textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.CategoryEnum.Alliance);
	}

	private void RebuildList()
	{
		UISceneManager.StartIndicator(true);
		// The second and third callbacks hand off to AllianceProfileCtrl when the service reports
		// the player is not in the alliance or is not its master.
		Model.Instance.D.AllianceService.GetAllianceJoinApplicationList(
			(list)=>{
				applicantsContents.SetupListMember(list);
				applicantsContents.SetupListView();
				UISceneManager.StopIndicator();
			},
			()=>
			{
				AllianceProfileCtrl.OnNotInAlliance();
			}, 
			()=>
			{
				AllianceProfileCtrl.OnNotMasterOfAlliance();
			});
	}

	private void SetupBuildApplicantsList()
	{
		PrivateAlliance selfAlliance = Model.Instance.D.AllianceService.MyAlliance; 
		memberCount.text = string.Format(
				"{0}/{1}",
				selfAlliance.member_count,
				selfAlliance.max_member);
	}
}
