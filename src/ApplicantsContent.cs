/*
 * Supplies the pending join applications to the list view and draws each one with the member
 * list's AllyCell prefab through its applicant overload. Its PreloadCommand fetches the background
 * texture, the thumbnails and the application list, and the screen then passes that list to
 * SetupListMember. Tapping a row records the applicant's position in startIndex.
 */
using Daughters;
using DataModel;
using Sisters;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 盟申請者一覧画面コンテンツ
/// </summary>
public class ApplicantsContent : AllianceContentProvide
{
	private	IList<AllianceJoinAppWithPersonInfo> allyMemberList;

	public ApplicantsContent(Transform root, UIJITContent listView) : base(root, listView)
	{
	}

	public override int Len
	{
		get{ return allyMemberList.Count; }
	}

	public override int StartIndex
	{
		// Clamped when read, e.g. a stored 6 with 4 applicants yields 3; an empty list yields -1.
		get{ return Math.Min(this.startIndex, Len - 1); }
	}

	protected override string ListEmptyKey
	{
		get
		{
			return "ALLIANCE_ERROR_BLANK_PENDING_LIST_DES";
		}
	}

	public override string Name
	{
		get{return "ALLIANCE_PENDING_LIST_MAIN_TITLE";}
	}

	public override string CellPrefabPath
	{
		get
		{
			return "Prefabs/Alliance/AllyCell";
		}
	}

	public void SetupListMember(IList<AllianceJoinAppWithPersonInfo> _members)
	{
		this.allyMemberList = _members;
	}

	protected override void CellAt(int index, GameObject _cell)
	{
		AllianceJoinAppWithPersonInfo member = this.allyMemberList[index];
		var cell = _cell.GetComponent<AllyCell>();
		var heroAtlas = LoadThumbnailHelper.Get(
			this.allyMemberList[index].person.IconGraphic,
			CategoryEnum.Alliance);
		cell.SetUp(this.allyMemberList[index], heroAtlas);
		// Paired with the removal in Retire so that a reused cell does not fire duplicate
		// handlers.
		cell.OnPersonSelected += OnPersonSelected;
	}

	private void OnPersonSelected(int personId)
	{
		// Resets to 0 when the ID is absent; otherwise keeps the first match.
		this.startIndex = 0;
		for (int i = 0, n = this.allyMemberList.Count; i < n; i++)
		{
			if (personId == this.allyMemberList[i].person.ID)
			{
				//IDが一致したら
				this.startIndex = i;
				break;
			}
		}
	}


	#region AbstractContent

	public override void Retire(UIWidget cell)
	{
		cell.GetComponent<AllyCell>().OnPersonSelected -= OnPersonSelected;
		base.Retire(cell);
	}

	#endregion

	public static PreloadCommand GetPrelaodCommand()
	{
		return new PreloadCommand();
	}

	public class PreloadCommand : ILoadingIndicatorCommand
	{
		private int required = 0;
		private int done = 0;
		public IList<AllianceJoinAppWithPersonInfo> requestMemberList;

		public bool isDone
		{
			get{ return done == required; }
		}

		public void Process()
		{
			// Counts the same way as the member preload: required rises before each step starts
			// and done rises after it finishes, so isDone waits on the texture (when it is
			// missing), the thumbnails and the application list.
			if (!ResourceManager.ReserveIfContains(
				"ui-background.unity3d|bg-window-hero"))
			{
				++required;
				ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero", PriorityEnum.Asynchronous, lifeTime:LifeTimeEnum.Medium, onCompleted:LoadComplete);
			}
			++required;
			LoadThumbnailHelper.Load(() => { ++done; });

			++required;
			Model.Instance.D.AllianceService.GetAllianceJoinApplicationList(
				(list)=>
				{
					requestMemberList = list;
					LoadComplete(null, null);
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
		private void LoadComplete(Type type, string name)
		{
			++done;
		}

	}

}
