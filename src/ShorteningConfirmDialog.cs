/*
 * Shows a gem-payment dialog for finishing a timed job early. Show first preloads an atlas bundle
 * behind the loading indicator and then adds the dialog screen. Init must run next: it fills the
 * labels and stores the cost, the gem count, the callback and a snapshot of the target building's
 * status. On the shorten click, live city state is compared with that snapshot to catch work that
 * finished while the dialog was open. If nothing has finished, the gem count is checked, and only
 * then is the callback run. OnActive and OnHidden share the isShow flag, which decides whether the
 * close callback fires.
 */
using System;
using UnityEngine;

/// <summary>
/// 時間短縮ダイアログ
/// </summary>
public class ShorteningConfirmDialog : UISceneNode
{
	#region Constants
	/// <summary>
	/// Title and description keys used by the short Init overload, which has no caller-supplied
	/// text.
	/// </summary>
	private const string CommonTitleKey = "CITY_DIALOG_CONFIRM_BOOST_TITLE";
	private const string CommonDescKey = "CITY_DIALOG_CONFIRM_BOOST_DES";
	#endregion

	#region Serialize
	[SerializeField] private UILabel costValue;
	[SerializeField] private UILabel currentValue;
	[SerializeField] private UILabel title;
	[SerializeField] private UILabel titleDescription;
	[SerializeField] private UILabel thumbnailDescription;
	[SerializeField] private UILabel costLabel;
	[SerializeField] private UILabel currentLabel;
	[SerializeField] private UILabel shortenLabel;
	[SerializeField] private UILabel cancelLabel;
	[SerializeField] private UIButtonAOE closeButton;
	[SerializeField] private GameObject titleObject;
	[SerializeField] private GameObject thumbnailObject;
	[SerializeField] private UISprite thumbnailSprite;
	#endregion

	#region Properties
	public override string Name
	{
		get
		{
			return "ShorteningConfirm";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}
	#endregion

	#region Members
	/// <summary>
	/// Cost and current gems are fixed at Init time; the shorten click compares these stored values
	/// and does not read the wallet again.
	/// </summary>
	private int costGem;
	private int currentGem;
	private Action callback;
	/// <summary>
	/// This field starts false, but both Init overloads default it to true, so it stays false only
	/// when a caller passes false.
	/// </summary>
	private bool isAutoClose = false;
	private Action onTurnedHidden;
	/// <summary>
	/// Set false by Init and true by OnActive, so onTurnedHidden fires only if the dialog actually
	/// became active.
	/// </summary>
	private bool isShow;
	private bool isMaxSameTimeBuildNum;
	private bool isSoldierTrain;
	/// <summary>
	/// Building status captured when Init ran; the shorten click compares it with the live status
	/// to choose the level-up error text.
	/// </summary>
	private Sisters.BuildingStatus showBuildingStatus;
	private DataModel.IOtherBuilding targetBuilding;
	#endregion

	#region Command
	/// <summary>
	/// Loading-indicator command that reports done once every bundle it requested has finished
	/// loading.
	/// </summary>
	private class PreloadCommand : ILoadingIndicatorCommand
	{
		readonly string atlasBundleName;
		int required = 0;
		int done = 0;

		public PreloadCommand(string atlasBundleName)
		{
			this.atlasBundleName = atlasBundleName;
		}

		public bool isDone
		{
			get
			{
				// With nothing requested, 0 == 0, so the command is done at once when the bundle
				// was already reserved.
				return this.done == this.required;
			}
		}

		public void Process()
		{
			// A load request is added only when the bundle is not already held; otherwise required
			// stays 0.
			if (ResourceManager.ReserveIfContains(this.atlasBundleName) == false) {
				++this.required;
				ResourceManager.AddLoadRequest<GameObject>(atlasBundleName, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.Medium, LoadComplete);
			}
		}

		private void LoadComplete(Type t, string n)
		{
			++this.done;
		}
	}
	#endregion

	#region Method
	/// <summary>
	/// The dialog prefab is added only after the preload command reports done, and setup receives
	/// the new GameObject so the caller can call Init on it.
	/// </summary>
	public static void Show(string atlasBundleName, Action<UnityEngine.GameObject> setup = null)
	{
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(
			new PreloadCommand(atlasBundleName),
			() =>
			{
				UISceneManager.Instance.AddScreen("Prefabs/SceneHome/UI/ShorteningConfirmDialog", new TransitionDialog(), Daughters.CategoryEnum.Common, setup);
			},
			true);
	}

	/// <summary>
	/// シーンが開かれたときの初期処理
	/// </summary>
	/// <param name="targetBuilding">対象建物</param>
	/// <param name="costGem">短縮にかかるジェム</param>
	/// <param name="currentGem">現在所持してるジェム</param>
	/// <param name="callback">短縮のときのコールバック（本当は第三引数として短縮の処理を呼びたかった）</param>
	/// <param name="isAutoClose">短縮ボタン押下後のダイアログの自動クローズの可否</param>
	/// <param name="isMaxSameTimeBuildNum">最大建設数増加フラグ</param>
	public void Init(DataModel.IOtherBuilding targetBuilding, int costGem, int currentGem, Action callback, bool isAutoClose = true, bool isMaxSameTimeBuildNum = false)
	{
		var title = DMUtility.GetDicMappedString(CommonTitleKey);
		var description = DMUtility.GetDicMappedString(CommonDescKey);

		// Delegates to the full overload with the common boost text, no thumbnail and no hidden
		// callback.
		this.Init(targetBuilding, title, description, costGem, currentGem, callback, isAutoClose, isMaxSameTimeBuildNum);
	}

	/// <summary>
	/// シーンが開かれたときの初期処理
	/// </summary>
	/// <param name="title">短縮対象のタイトル</param>
	/// <param name="description">短縮対象の説明</param>
	/// <param name="costGem">短縮にかかるジェム</param>
	/// <param name="currentGem">現在所持してるジェム</param>
	/// <param name="callback">短縮のときのコールバック（本当は第三引数として短縮の処理を呼びたかった）</param>
	/// <param name="isAutoClose">短縮ボタン押下後のダイアログの自動クローズの可否</param>
	/// <param name="isMaxSameTimeBuildNum">最大建設数増加フラグ</param>
	/// <param name="onTurnedHidden">終了時コールバック</param>
	public void Init(DataModel.IOtherBuilding targetBuilding, string title, string description, int costGem, int currentGem, Action callback, bool isAutoClose = true, bool isMaxSameTimeBuildNum = false, Action onTurnedHidden = null, bool isThumnail = false, string thumnailAtlasName = null, string thumnailSpriteName = null)
	{
		// The check runs before any field is written, so a failed call leaves the dialog's
		// previous state in place.
		if (callback == null)
		{
			throw new UnityEngine.UnityException("you must implement callback of shortening process.");
		}
		#region Init value
		this.targetBuilding = targetBuilding;
		this.isMaxSameTimeBuildNum = isMaxSameTimeBuildNum;
		this.costGem = costGem;
		this.currentGem = currentGem;
		this.callback = callback;

		this.costValue.text = costGem.ToString();
		this.currentValue.text = currentGem.ToString();
		this.title.text = title;
		this.isAutoClose = isAutoClose;
		this.onTurnedHidden = onTurnedHidden;

		//サムネイル用箇所
		if (isThumnail == true)
		{
			thumbnailObject.SetActive(true);
			titleObject.SetActive(false);
			// The atlas is fetched with ResourceManager.Get and used with no null check, so the
			// bundle must already be loaded; Show's preload does that when given the same bundle
			// name.
			thumbnailSprite.atlas = ResourceManager.Get<UnityEngine.GameObject>(thumnailAtlasName).GetComponent<UIAtlas>();
			thumbnailSprite.spriteName = thumnailSpriteName;
			thumbnailDescription.text = description;

			// The thumbnail layout uses the multi-build-capacity label set, and the plain layout
			// below uses the boost label set.
			costLabel.text = DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_COST");
			currentLabel.text = DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_CURRENT");
			shortenLabel.text = DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_SHORTEN");
			cancelLabel.text = DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_CANCEL");
		}
		else
		{
			thumbnailObject.SetActive(false);
			titleObject.SetActive(true);
			titleDescription.text = description;

			costLabel.text = DMUtility.GetDicMappedString("CITY_DIALOG_CONFIRM_BOOST_COST_GEM");
			currentLabel.text = DMUtility.GetDicMappedString("CITY_DIALOG_CONFIRM_BOOST_CURRENT_GEM");
			shortenLabel.text = DMUtility.GetDicMappedString("CITY_DIALOG_CONFIRM_BOOST_SHORTEN_BTN");
			cancelLabel.text = DMUtility.GetDicMappedString("CITY_DIALOG_CONFIRM_BOOST_CANCEL_BTN");
		}

		if (targetBuilding != null)
		{
			// Snapshot of the status at open time, used later to tell a finished level-up apart
			// from other finished work.
			this.showBuildingStatus = targetBuilding.Status;
			this.isSoldierTrain = false;

			var trainBuild = Model.Instance.D.City.GetProduceSoldierBuilding(targetBuilding.BuildingId);
			if (trainBuild != null)
			{
				// True while the building still has soldiers that are not ready; for example, 3
				// unready gives true and 0 gives false.
				this.isSoldierTrain = 0 < trainBuild.NumberNotReady;
			}
		}

		this.isShow = false;
		#endregion
	}

	/// <summary>短縮ボタン押下時の処理</summary>
	public void OnShortenButtonClicked()
	{
		// 完了済みエラー確認処理
		bool isFinishedError = false;
		var finishedTitle = "CITY_ERROR_DIALOG_BUILDING_FINISHED_DES";
		var finishedBtn = "CITY_ERROR_DIALOG_BUILDING_FINISHED_OK";
		//建築建設数の増加の場合
		if (this.isMaxSameTimeBuildNum)
		{
			// The error is set when IsMaxSameTimeBuildNum no longer returns true.
			isFinishedError = !Model.Instance.D.City.IsMaxSameTimeBuildNum();
			//レベル変更のエラー確認
			if (isFinishedError && this.showBuildingStatus == Sisters.BuildingStatus.RAISING_LEVEL)
			{
				finishedTitle = "CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_DES";
				finishedBtn = "CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_OK";
			}
		}
		else if (this.targetBuilding != null)
		{
			// 進化チェック
			var category = this.targetBuilding.BuildingCategory;
			// The town centre is checked for age evolution instead of building status, unless it was
			// raising its own level.
			if (category == Sisters.BuildingCategory.town_center && this.showBuildingStatus != Sisters.BuildingStatus.RAISING_LEVEL)
			{
				// The town-centre error is raised when the current civilisation is no longer
				// increasing its age.
				isFinishedError = !Home.Util.IsAgeIncreasingCurrentCiv();
				finishedTitle = "CITY_ERROR_DIALOG_AGE_EVOLVE_FINISHED_DES";
				finishedBtn = "CITY_ERROR_DIALOG_AGE_EVOLVE_FINISHED_OK";
			}
			else
			{
				// 兵士訓練処理
				if (isSoldierTrain)
				{
					isFinishedError = false;
					var trainBuild = Model.Instance.D.City.GetProduceSoldierBuilding(this.targetBuilding.BuildingId);
					if (trainBuild != null)
					{
						// Training counts as finished once no soldiers remain unready; if the
						// building lookup returns null, no error is raised.
						isFinishedError = 0 == trainBuild.NumberNotReady;
					}

					// エラー時の文言を出力
					if (isFinishedError)
					{
						finishedTitle = "CITY_ERROR_DIALOG_SOLDIER_TRAINING_FINISHED_DES";
						finishedBtn = "CITY_ERROR_DIALOG_SOLDIER_TRAINING_FINISHED_OK";
					}
				}
				else
				{
					// ステータスが作業中でない場合は、エラーを表示
					isFinishedError = this.targetBuilding.Status != Sisters.BuildingStatus.UNDER_CONSTRUCTION && this.targetBuilding.Status != Sisters.BuildingStatus.RAISING_LEVEL;
					//レベル変更のエラー確認
					if (isFinishedError && this.showBuildingStatus == Sisters.BuildingStatus.RAISING_LEVEL)
					{
						finishedTitle = "CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_DES";
						finishedBtn = "CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_OK";
					}
				}
			}

			// This clears the field, so a later click in the same dialog skips all building checks
			// and goes straight to the gem check.
			targetBuilding = null;
		}

		// エラー文言の表示
		if (isFinishedError)
		{
			UICommonDialog.Show
			(
				DMUtility.GetDicMappedString(finishedTitle),
				DMUtility.GetDicMappedString(finishedBtn),
				null,
				null,
				UICommonDialog.ButtonType.Positive,
				null,
				true,
				null,
				null
			);
		}
		// ジェムが足りないときはジェムを買うダイアログを出す
		else if (costGem > currentGem)
		{
			// Uses the values stored at Init; for example, cost 30 with 20 held opens the buying
			// dialog for 30.
			SimpleBuyingDialog.ShowVirtualMoney(costGem);
		}
		else
		{
			// メモリ確保を抑えるためここでnullにしておく
			callback.Invoke();
			callback = null;

			if (isAutoClose)
			{
				// With auto-close on, every screen above the root is removed and the resource
				// header is hidden.
				UISceneManager.Instance.RemoveUntilRoot(true, false);
				UISceneManager.Instance.ResourcesUI.RemoveHeader(false);
			}
		}
	}

	/// <summary>キャンセルボタン押下時の処理</summary>
	public void OnCancelButtonClicked()
	{
		UISceneManager.Instance.RemoveScreen(false);
	}

	/// <summary>バックキー押下時の処理</summary>
	public override void OnBackKey()
	{
		// The close button is disabled until the tutorial is cleared, so the back key does nothing
		// during the tutorial.
		if (closeButton.isEnabled)
		{
			OnCancelButtonClicked();
		}
	}

	protected override void OnHidden()
	{
		base.OnHidden();

		// Fires only if OnActive ran, so a dialog hidden before it became active does not trigger
		// the callback.
		if (isShow && onTurnedHidden != null)
		{
			onTurnedHidden();
		}
	}

	protected override void OnShowing()
	{
		base.OnShowing();

		bool tutorialClear = Model.Instance.D.PlayerService.IsTutorialClear;
		// Cancelling is blocked until the tutorial is cleared, and the brightness is set at once
		// to match the enabled state.
		closeButton.isEnabled = tutorialClear;
		closeButton.SetBrightnessImmediate(tutorialClear);
	}

	protected override void OnActive()
	{
		base.OnActive();

		isShow = true;
	}
	#endregion
}
