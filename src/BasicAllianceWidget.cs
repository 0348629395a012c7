/*
 * Base for alliance screens: forwards Awake and Update to the virtual OnAwake and OnUpdate, and
 * exposes permission flags read from a function control object taken from the alliance service.
 * The control is fetched on first use of a Can property and fetched again whenever it reports
 * itself not enabled. CheckFunction shows the control's error message in a dialog when a flag is
 * false.
 */
using UnityEngine;
using DataModel;

/// <summary>
/// 同盟ノード_基礎.
/// </summary>
public abstract class BasicAllianceWidget : UISceneNode
{
	[SerializeField] protected UITexture	textureBG;

	IAllianceFunctionControl allianceFuncCtrl;

	protected bool CanEstablish
	{
		get
		{
			UpdateFuncCtrl();
			return allianceFuncCtrl.CanEstablish;
		}
	}

	protected bool CanLeave
	{
		get
		{
			UpdateFuncCtrl();
			return allianceFuncCtrl.CanLeave;
		}
	}

	protected bool CanJoin
	{
		get
		{
			UpdateFuncCtrl();
			return allianceFuncCtrl.CanJoin;
		}
	}

	protected bool CanDissolve
	{
		get
		{
			UpdateFuncCtrl();
			return allianceFuncCtrl.CanDissolve;
		}
	}

	protected bool CanKick
	{
		get
		{
			UpdateFuncCtrl();
			return allianceFuncCtrl.CanKick;
		}
	}

	protected string FuncCtrlErrorMessage
	{
		get
		{
			// No refresh happens here, so a Can property must have been read first or the control
			// is still null; CheckFunction(CanJoin) meets this because the argument is evaluated
			// before the call.
			return allianceFuncCtrl.ErrorMessage;
		}
	}

	/// <summary>
	/// オブジェクト作成時.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		OnAwake();
	}

	/// <summary>
	/// 毎フレーム処理.
	/// </summary>
	void Update()
	{
		// Refreshes only after a Can property has fetched a control, so screens that never read
		// one do no service lookups per frame.
		if (allianceFuncCtrl != null && !allianceFuncCtrl.IsEnabled)
		{
			UpdateFuncCtrl();
		}

		OnUpdate();
	}

	public static void ShowFunctionCtrlErrorDialog(string message)
	{
		// A null or empty message shows no dialog at all.
		if (string.IsNullOrEmpty(message))
			return;

		UICommonDialog.Show(message,
			UICommonDialog.ButtonStyle.Positive, 
			Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_DOMINANCE_NO_CHANGE_DES_OK"),
			(btnType) => { }, true, null);
	}

	#region Virtual methods

	/// <summary>
	/// オブジェクト作成時.
	/// </summary>
	protected virtual void OnAwake()
	{
	}

	/// <summary>
	/// 毎フレーム処理.
	/// </summary>
	protected virtual void OnUpdate()
	{
	}

	protected bool CheckFunction(bool enableFunction)
	{
		if (!enableFunction)
		{
			ShowFunctionCtrlErrorDialog(FuncCtrlErrorMessage);
		}

		return enableFunction;
	}	

	#endregion

	void UpdateFuncCtrl()
	{
		// An enabled control is kept; a missing or disabled one is replaced by a fresh one from
		// the service.
		if (allianceFuncCtrl != null && allianceFuncCtrl.IsEnabled)
			return;

		allianceFuncCtrl = Model.Instance.D.AllianceService.GetAllianceFunctionControl;
	}
}
