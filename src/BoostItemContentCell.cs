/*
 * Renders one selectable boost item icon. Show spawns the pooled prefab, and Setup binds an item,
 * callbacks and flags before SetupView fills in the thumbnail, the amount or price, and the sale
 * belt. Taps go through OnSelected, which toggles IsSelected and reports the new state to the
 * owner, or calls the disabled callback instead. The IsSelected setter drives both the selection
 * frame and a blinking alpha effect; the blink state and its tween are static and shared by every
 * cell. Dispose clears state and view, then returns the object to the pool or destroys it.
 */
using UnityEngine;

using DataModel;
using Daughters;
using Sisters;


public class BoostItemContentCell : MonoBehaviour
{
//	member valiable
	private IMyItem item;
	/// <summary>
	/// Selection state; always write it through IsSelected so the frame sprite and the blink stay
	/// in step with it.
	/// </summary>
	private bool isSelected;
	/// <summary>
	/// When false, taps do not toggle selection and only invoke OnSelectedIsDisable.
	/// </summary>
	private bool isEnable;
	private System.Action<bool, BoostItemContentCell> onSelected;
	private System.Action OnSelectedIsDisable;
	/// <summary>
	/// Sale belt effect, created once per cell and reused; its panel is cached so OnEnable can
	/// reapply the panel depth.
	/// </summary>
	private EffectBase efBoostItemSale = null;
	private UIPanel efBoostItemSalePanel = null;
	/// <summary>
	/// UISprite of efFrame, fetched in Setup before the first IsSelected write so that
	/// SetupFrameEffect can zero its alpha.
	/// </summary>
	private UISprite cachedSpEfFram = null;
//	SerializeField
	[SerializeField]
	private UIButtonAOE button;
	[SerializeField]
	private UISprite spSelectedFrame;
	[SerializeField]
	private UISprite spThumb;
	[SerializeField]
	private UILabelAOE lAmountOrPrice;
	[SerializeField]
	private UISprite spGem;
	[SerializeField]
	private AlphaSynchronize efFrame;

//	propaty
	public bool IsSelected {
		get{
			return isSelected;
		}
		private set{
			isSelected = value;
			spSelectedFrame.gameObject.SetActive(isSelected);
			SetupFrameEffect(isSelected);
		}
	}
	public IMyItem Item {
		get{
			return item;
		}
	}
//	static 
	static UIAnimationUtil.AlphaBlink alphaBlink = new UIAnimationUtil.AlphaBlink();
	/// <summary>
	/// One tween shared by all cells, created by the first SetupFrameEffect call and destroyed by
	/// any cell's ResetSaleEffect.
	/// </summary>
	static AbstractGoTween alphaEffect = null;

//	event method
	private void OnEnable()
	{
		// Reapplies the enabled brightness after reactivation, but only once an item has been
		// bound.
		if( null != item )
		{
			button.SetBrightnessImmediate( isEnable );
		}

		if( null != efBoostItemSalePanel )
		{
			efBoostItemSalePanel.depth = 72;
		}
	}

//	public
	public static BoostItemContentCell Show(
			Transform      parent,
			IMyItem        item ,
			System.Action<bool, BoostItemContentCell> onSelected,
			System.Action  OnSelectedIsDisable,
			bool           isEnable   ,
			bool           isSelected )
	{
		GameObject go = ResourceManager.Spawn("Prefabs/Common/UI/BoostItem/BoostItemIcon", parent, CategoryEnum.PreBattle, true);
		BoostItemContentCell bic = go.GetComponent<BoostItemContentCell>();
		bic.Setup( item, onSelected, OnSelectedIsDisable, isEnable, isSelected );
		
		return bic;
	}

	public void Setup(
			IMyItem item ,
			System.Action<bool, BoostItemContentCell> onSelected,
			System.Action  OnSelectedIsDisable,
			bool    isEnable   ,
			bool    isSelected )
	{
		// Must run before IsSelected is assigned below, because the setter calls SetupFrameEffect,
		// which writes cachedSpEfFram.alpha when the cell is not selected.
		cachedSpEfFram = cachedSpEfFram ?? efFrame.GetComponent<UISprite>();
		this.item = item;
		this.onSelected = onSelected;
		this.isEnable = isEnable;
		IsSelected = isSelected;
		this.OnSelectedIsDisable = OnSelectedIsDisable;
		SetupView();
	}

	public void OnSelected()
	{
		if(!isEnable ) {
			if( null != OnSelectedIsDisable ) {
				OnSelectedIsDisable();
			}
			return;
		}
		// Toggles the state; for example, a selected cell becomes unselected and the owner
		// receives (false, this).
		IsSelected = !IsSelected;
		if( null != onSelected )
		{
			onSelected( isSelected, this );
		}
	}

	public void Unselected()
	{
		IsSelected = false;
	}

	public void Dispose()
	{
		onSelected = null;
		isEnable = false;
		IsSelected = false;
		item = null;
		ResetView();
		ResetSaleEffect();
		// Objects the pool tracks as in use go back to ResourceManager; any other object is
		// destroyed.
		if( ResourceManager.IsContainsUsed(gameObject))
		{
			ResourceManager.Unspawn( gameObject );
		}
		else
		{
			Destroy( gameObject );
		}
	}
//	private
	private void SetupView()
	{
		button.SetBrightnessImmediate( isEnable );
		spThumb.atlas = LoadAtlasHelper.Get(DMUtility.AtlasTypeToPath(item.Atlas), CategoryEnum.PreBattle);
		spThumb.spriteName = item.Graphic;

		// The gem shows only for Amount 0, the case where a price is displayed. For example,
		// Amount 3 gives "x 3" with no gem, and Amount 0 gives the price text with the gem.
		spGem.cachedGameObject.SetActive(item.Amount == 0);
		if( 0 < item.Amount )
		{
			lAmountOrPrice.Label.text = string.Format("x {0}", item.Amount); 
		}
		else
		{
			lAmountOrPrice.Label.text = item.Price.ToString();
		}
		if( item.IsSale )
		{
			SetupSaleEffect();
			// A sale item that is not owned also gets its price in the highlighted font colour.
			if( 0 == item.Amount )
			{
				lAmountOrPrice.FontColor = UILabelAOE.FontColorType.StatusUpLight; 
			}
		}
	}
	private void SetupSaleEffect()
	{
		if( null == efBoostItemSale )
		{
			efBoostItemSale = new Effect ("Tmp/effect/ValueAnim/BoostSaleBelt", CategoryEnum.PreBattle);
			// Anchors the belt horizontally to the cell's left and right edges and vertically to a
			// band relative to the cell's top edge.
			efBoostItemSale.Spawn(transform, new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>(new []{
				new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Right , NGUIToolsAOE.AnchorValue.Right, 0),
				new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Left , NGUIToolsAOE.AnchorValue.Left, -8),
				new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 10),
				new NGUIToolsAOE.AnchorSetting(transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Top, -22)}));
		}
		// Replayed on every call, even when the effect already existed.
		efBoostItemSale.Play("Highlight");
		efBoostItemSalePanel = efBoostItemSalePanel ?? efBoostItemSale.Target.GetComponentInChildren<UIPanel>();
	}
	private void SetupFrameEffect( bool isPlay )
	{
		if( null == alphaEffect )
		{
			alphaEffect = UIAnimationUtil.BlinkAnimation(
					alphaBlink,
					0.8f,
					0,
					0,
					0.6f,
					true);
		}
		// A selected cell follows the shared blink; an unselected cell detaches from it and is
		// forced fully transparent.
		efFrame.Setup(isPlay ? alphaBlink : null);
		if( false == isPlay )
		{
			cachedSpEfFram.alpha = 0f;
		}
	}
	private void ResetView()
	{
		spThumb.spriteName = " ";
		spGem.cachedGameObject.SetActive( false );
		lAmountOrPrice.Label.text = string.Empty;
		lAmountOrPrice.FontColor = UILabelAOE.FontColorType.Default;
		cachedSpEfFram.alpha = 0f;
	} 
	private void ResetSaleEffect()
	{
		if( null != efBoostItemSale )
		{
			efBoostItemSale.Dispose();
		}
		efBoostItemSale = null;
		efBoostItemSalePanel = null;
		// Detaches the frame first, then destroys the shared tween; the next SetupFrameEffect call
		// creates a new one.
		efFrame.Setup(null);
		if( null != alphaEffect )
		{
			alphaEffect.destroy();
		}
		alphaEffect = null;
	}
}
