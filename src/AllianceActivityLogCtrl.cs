/*
 * Drives the alliance activity log screen. Pulling back refetches the latest entries and replaces
 * the list, while pulling the other way appends the next page only when the service reports one.
 * Both fetches show the loading indicator, stop it in the success callback, pass the entries to
 * AllianceActivityLogContent and then notify the pull control.
 */
using UnityEngine;
using Daughters;
using DataModel;

public class AllianceActivityLogCtrl : BasicAllianceListUI {
	[SerializeField] UIPullToRefresh uiPullToRefresh;

	string inputText;

	bool isRequest;
	bool isClose;
	bool debugCommentFlg = false;

	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		uiPullToRefresh.onPull += OnPullToRefresh;
	}

	public void OnRefresh()
	{
		DoRefresh();
	}

	public override void InitializeSet()
	{
		Setup();
	}


	/// <summary>
	/// Returning false tells the pull control that nothing will load, either after close or when no
	/// further page exists.
	/// </summary>
	bool OnPullToRefresh(UIPullToRefresh.Direction dir)
	{
		if (isClose)
		{
			return false;
		}

		if (dir == UIPullToRefresh.Direction.Back)
		{
			DoRefresh();
		}
		else
		{
			if (!Model.Instance.D.AllianceService.HasNextActivityList)
			{
				return false;
			}

			OnTailDragLoadingStart();
		}

		return true;

	}

	void Setup()
	{
		inputText = string.Empty;

		textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", CategoryEnum.Alliance);
		isRequest = !Model.Instance.D.AllianceService.IsAssistRequestCoolingDown();

		buttonCloseOverride = delegate() {
			// 表示中にリセットされ再表示されないように抑止
			isClose = true;

			(listCtrl as AllianceActivityLogContent).Empty();
			
			AllianceProfileCtrl.Show();
		};
		// Setup clears the flag so the screen accepts pulls again whenever it is set up anew.
		isClose = false;
	}

	void DoRefresh()
	{
		UISceneManager.StartIndicator();

		Model.Instance.D.AllianceService.GetLatestActivityList(
			(bbsList) =>
			{

				UISceneManager.StopIndicator();
				GetContent<AllianceActivityLogContent>().ResetData(bbsList);
				uiPullToRefresh.OnWillRefreshList();
			},
			AllianceProfileCtrl.OnNotInAlliance
		);
	}

	void OnTailDragLoadingStart()
	{
		UISceneManager.StartIndicator();

		Model.Instance.D.AllianceService.GetNextActivityList(
			(bbsList) =>
			{
				UISceneManager.StopIndicator();
				GetContent<AllianceActivityLogContent>().ResetData(bbsList, true);
				uiPullToRefresh.OnWillRefreshList();
			},
			AllianceProfileCtrl.OnNotInAlliance
		);
	}
}
