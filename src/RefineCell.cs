/*
 * One toggleable row of a sort or filter column; it shows a label and an optional icon and reports
 * (Index, selected) to the column's callback. In single-select mode, tapping a cell that is
 * already selected re-reports the selection instead of clearing it, and a deselection is never
 * reported. Subclasses customise the initial selection and the sound rule.
 */
using UnityEngine;

public class RefineCell : MonoBehaviour 
{
	[SerializeField]
	private UILabel  label;
	[SerializeField]
	private UISprite icon;
	[SerializeField]
	private GameObject activeSprite;
	public int Index { get; private set; }
	public bool IsReset { get; private set; }
	protected bool IsSelected;
	private System.Action<int, bool> onSelected;
	protected bool IsToggleActive{ get{ return activeSprite.activeSelf; } set{ activeSprite.SetActive(value); } }
	private bool isSingleSelected = false;
	[SerializeField]
	private string soundEvent = "Play_UI_CELLSELECT";
	/// <summary>
	/// By default, re-clicks in single-select mode are silent; in multi-select mode, clicks play
	/// the sound through ExecuteSelectCtrl.
	/// </summary>
	protected virtual bool IsSelectedPlaySE{ get { return !isSingleSelected; } }

	public virtual void Setup( int index, SortDialog.SortCellParam param, System.Action<int, bool> selectedCallback, bool isInitSelect = false, bool isLabelDicKey = false, bool isSingleSelected = false )
	{
		this.isSingleSelected = isSingleSelected;
		activeSprite.SetActive( false );
		Index = index;
		IsReset = param.IsReset;
		label.text = isLabelDicKey ? DMUtility.GetDicMappedString( param.Label ) : param.Label;
		// The icon is hidden when no sprite name is given.
		icon.enabled = !string.IsNullOrEmpty( param.SpriteName );
		icon.spriteName = param.SpriteName;
		onSelected = selectedCallback;
		InitSelectCtrl( isInitSelect );
	}

	public virtual void OnClick()
	{
		// Re-reports the current selection without toggling it.
		if(isSingleSelected && IsSelected)
		{
			if(null != onSelected)
			{
				if(IsSelectedPlaySE)
				{
					SoundManager.Instance.PlaySE( soundEvent );
				}
				onSelected( Index, IsSelected );
			}
			return;
		}
		ExecuteSelectCtrl( !IsSelected, true );
	}

	public virtual void UnSelected()
	{
		if(false == IsSelected)
		{
			return;
		}
		ExecuteSelectCtrl( false );
	}

	protected virtual void InitSelectCtrl( bool isSelect )
	{
		// The initial selection plays no sound but still notifies the callback.
		ExecuteSelectCtrl ( isSelect );
	}

	/// \brief Execute select control
	private void ExecuteSelectCtrl( bool isSelect, bool isPlaySE = false )
	{
		IsSelected = isSelect;
		IsToggleActive = isSelect;
		
		// In single-select mode a deselection is silent and unreported, so a column clearing other
		// cells gets no callbacks back.
		if(false == IsSelected && isSingleSelected)
		{
			return;
		}
		
		if(isPlaySE)
		{
			SoundManager.Instance.PlaySE( soundEvent );
		}
		
		if(null != onSelected)
		{
			onSelected( Index, IsSelected );
		}
	}
}
