/*
 * Runs one item cell in one of two roles. As a selectable slot it shows a count and reacts to
 * clicks; as a selected slot it hides the count and is dimmed and disabled while empty. Init must
 * run first because it sets the role that Setup branches on, and Setup then fills in the icon and
 * count. PlayMove adds this cell's move, icon-swap and fade tweens to a shared timeline. Unspawn
 * resets the cell and returns it to the pool.
 */
using UnityEngine;

public class HeroEnchantItemCtrl : MonoBehaviour
{
	[SerializeField]
	private UIButtonAOE button;
	[SerializeField]
	private UISprite itemIcon;
	[SerializeField]
	private UILabel itemCountLabel;
	[SerializeField]
	private UISprite itemCountBGIcon;

	[SerializeField]
	private float duration = 0.3f;
	[SerializeField]
	private float delay = 0.4f;
	[SerializeField]
	private float iconAlphaDuration = 0.3f;
    [SerializeField]
	private float alphaDuration = 0.4f;
	
    /// <summary>
    /// The atlas passed to Setup. It is put back on the icon after PlayMove's swap to the white
    /// atlas.
    /// </summary>
    private UIAtlas itemAtlas = null;
	/// <summary>
	/// Filled on first use by CachedGameObject and cleared in Unspawn, so a respawned instance
	/// looks it up again.
	/// </summary>
	private GameObject cachedGameObject;

    public GameObject CachedGameObject
    {
        get { return this.cachedGameObject ?? (this.cachedGameObject = this.gameObject); }
    }

    /// <summary>
    /// Init applies this to the click event to throttle repeated clicks.
    /// </summary>
    private const float ItemButtonLockTime = 0.1f;

	public bool IsSelectedItem { get; private set;}
	public int ItemIndex { get; private set; }
	public int ItemID { get; private set; }
	public string ItemGraphic { get; private set; }
	public int ItemCount { get; private set; }
    public System.Action<HeroEnchantItemCtrl> OnItemClick;
	

	public void Init(int itemIndex, bool isSelectedItem, System.Action<HeroEnchantItemCtrl> onItemClick)
	{
		// Clear resets IsSelectedItem and ItemCount, so the role is set after it. The count label
		// shows "0" until Setup runs.
		Clear(isSelectedItem);

		this.gameObject.name = string.Format(isSelectedItem ? "SelecteditemCell{0}":"ItemCell{0}", itemIndex);
		
		this.ItemIndex = itemIndex;
		this.IsSelectedItem = isSelectedItem;

		this.itemCountLabel.text = GetItemCountText(this.ItemCount);
		this.itemIcon.spriteName = null;
		this.itemIcon.alpha = 1.0f;

		if(isSelectedItem)
		{
			this.itemCountBGIcon.cachedGameObject.SetActive(false);
			this.itemCountLabel.cachedGameObject.SetActive(false);
			this.itemCountLabel.enabled = false;
			this.button.buttonEvent.enabled = false;
            this.button.SetBrightnessImmediate(false);
        }
        else
        {
            this.button.buttonEvent.enabled = true;
            this.button.SetBrightnessImmediate(true);
        }

		this.OnItemClick = onItemClick;
		this.button.buttonEvent.SetLockTime(ItemButtonLockTime);
	}

	public void Setup(int itemID = 0, string itemGraphic = null, int itemCount = 0, UIAtlas atlas = null)
	{
		this.ItemID = itemID;
		this.itemAtlas = atlas;
		this.ItemGraphic = itemGraphic;

		if(IsSelectedItem)
		{
			// A zero count makes a selected slot empty: no sprite, and a disabled, dimmed button.
			if(itemCount == 0)
			{
				this.itemIcon.atlas = null;
				this.itemIcon.spriteName = null;
				this.button.isEnabled = false;
				this.button.SetBrightnessImmediate(false);
			}
			else
			{
				this.itemIcon.atlas = atlas;
				this.itemIcon.spriteName = itemGraphic;
				this.button.isEnabled = true;
				this.button.SetBrightnessImmediate(true);
			}

			this.ItemCount = itemCount;
		}
		else
		{
			this.ItemCount = itemCount;
			this.itemIcon.atlas = atlas;
			this.itemIcon.spriteName = itemGraphic;
			this.itemCountLabel.text = GetItemCountText(this.ItemCount);
		}
	}

	public void Refresh()
	{
		// This reuses the icon's current atlas, which is null for an empty selected slot, so
		// refreshing leaves that slot empty.
		this.Setup(this.ItemID, this.ItemGraphic, this.ItemCount, this.itemIcon.atlas);
	}

	public void PlayMove(GoTweenFlow timeline, Vector3 toPosition, UIAtlas whiteItemAtlas, int index)
	{
		if(!IsSelectedItem || ItemCount == 0)
		{
			return;
		}

        // Cells are staggered by delay. With delay 0.4, index 0 starts at 0.4 and index 2 at 1.2.
        // The fade then begins at duration + waitTime + delay, which is 1.1 for index 0 with the
        // default values.
        float waitTime = delay * index + delay;
		this.itemIcon.atlas = whiteItemAtlas;

		if(this.itemIcon.drawCall != null)
		{
			this.itemIcon.drawCall.dynamicMaterial.SetFloat("_Progress", 1);
		}
        // go place
		var moveTween = new GoTween(this.itemIcon.cachedTransform, duration, new GoTweenConfig().position(toPosition).onBegin((AbstractGoTween _) =>
		{
			this.button.SetBrightnessImmediate(false);
			SoundManager.Instance.PlaySE("Play_SE_ITEM_MOVE");
		}));
		timeline.insert(waitTime, moveTween);

		
		// Runs alongside the move, tweening IconAlpha to 0.5 and then putting back the atlas saved
		// by Setup.
		var iconChangeTween = new GoTween(this, iconAlphaDuration, new GoTweenConfig().floatProp("IconAlpha", 0.5f).onComplete((AbstractGoTween _) => this.itemIcon.atlas = this.itemAtlas));
		timeline.insert(waitTime, iconChangeTween);

		var alphaTween = new GoTween(this.itemIcon, alphaDuration, new GoTweenConfig().floatProp("alpha", 0.0f));
		timeline.insert(duration + waitTime + delay, alphaTween);
	}

	public void Clear(bool isSelectedItem)
	{
		this.itemIcon.spriteName = null;
		if(isSelectedItem)
		{
			this.itemCountBGIcon.cachedGameObject.SetActive(false);
			this.itemCountLabel.cachedGameObject.SetActive(false);
			this.itemCountLabel.enabled = false;
		}
		else
		{
			this.itemCountBGIcon.cachedGameObject.SetActive(true);
			this.itemCountLabel.cachedGameObject.SetActive(true);
			this.itemCountLabel.enabled = true;
		}
		
		// Clear always leaves the cell unselected, and Init sets the role again afterwards.
		this.IsSelectedItem = false;
		this.ItemIndex = 0;
		this.ItemID = 0;
		this.ItemCount = 0;
		this.itemIcon.cachedTransform.localPosition = Vector3.zero;
		this.itemAtlas = null;
	}

	public void Unspawn()
	{
		this.Clear(this.IsSelectedItem);
		this.OnItemClick = null;
		this.CachedGameObject.SetActive(false);
		ResourceManager.Unspawn(this.cachedGameObject);
		this.cachedGameObject = null;
	}

	public void OnCellClick()
	{
        if (OnItemClick != null)
            OnItemClick(this);
    }

	public void SetButtonBrightness(bool isBright, bool isImmediate)
	{
		if(isImmediate)
			this.button.SetBrightnessImmediate(isBright);
		else
			this.button.bright = isBright;
	}

    public const int ITEM_LIMIT = 99;
    private string GetItemCountText(int itemCount)
    {
        // Counts above ITEM_LIMIT are capped in the label: 99 shows "99", and 100 shows "99+".
        return itemCount <= ITEM_LIMIT ? itemCount.ToString() : ITEM_LIMIT + "+";
    }
}
