using DataModel;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Country list cell.
/// </summary>
public class CountryListCell : MonoBehaviour
{
	// The sprite of flag
	[SerializeField]
	private UISprite flag1Sprite;
	[SerializeField]
	private UISprite flag2Sprite;
	[SerializeField]
	private UISprite flag3Sprite;
	[SerializeField]
	private UISprite flag4Sprite;

	// The sprite for showing cell is selected
	[SerializeField]
	private GameObject flag1SelectedSprite;
	[SerializeField]
	private GameObject flag2SelectedSprite;
	[SerializeField]
	private GameObject flag3SelectedSprite;
	[SerializeField]
	private GameObject flag4SelectedSprite;

	// The country list
	private ICountry country1;
	private ICountry country2;
	private ICountry country3;
	private ICountry country4;

	// The callback for click cell
	private Action<ICountry, GameObject> clickCallback;

	/// <summary>
	/// Setups the CountryListCell.
	/// </summary>
	/// <param name="c1">First country.</param>
	/// <param name="c2">Second country.</param>
	/// <param name="c3">Third country.</param>
	/// <param name="c4">Fourth country.</param>
	/// <param name="selectedCountry">Selected country.</param>
	/// <param name="clickCallback">Click callback.</param>
	public void Setup(ICountry c1, ICountry c2, ICountry c3, ICountry c4, ICountry selectedCountry, Action<ICountry, GameObject> clickCallback)
	{
		// A null country leaves its flag slot blank; the last row of the grid is padded this way
		// when the country count is not a multiple of four.
		flag1Sprite.spriteName = c1 == null ? null : c1.SymbolGraphic;
		flag2Sprite.spriteName = c2 == null ? null : c2.SymbolGraphic;
		flag3Sprite.spriteName = c3 == null ? null : c3.SymbolGraphic;
		flag4Sprite.spriteName = c4 == null ? null : c4.SymbolGraphic;

		// selectedCountry must not be null here: its Id is read for every non-null slot.
		flag1SelectedSprite.SetActive((c1 != null) && (c1.Id == selectedCountry.Id));
		flag2SelectedSprite.SetActive((c2 != null) && (c2.Id == selectedCountry.Id));
		flag3SelectedSprite.SetActive((c3 != null) && (c3.Id == selectedCountry.Id));
		flag4SelectedSprite.SetActive((c4 != null) && (c4.Id == selectedCountry.Id));
		// Reporting the preselected flag through the callback lets the owner remember its marker,
		// so a later click can switch the marker off even though this cell was built after the
		// selection was made.
		if (c1 != null && c1.Id == selectedCountry.Id)
		{
			clickCallback(c1, flag1SelectedSprite);
		}
		if (c2 != null && c2.Id == selectedCountry.Id)
		{
			clickCallback(c2, flag2SelectedSprite);
		}
		if (c3 != null && c3.Id == selectedCountry.Id)
		{
			clickCallback(c3, flag3SelectedSprite);
		}
		if (c4 != null && c4.Id == selectedCountry.Id)
		{
			clickCallback(c4, flag4SelectedSprite);
		}

		// Stored after the callbacks above, so the click handlers below only ever use the
		// countries shown by the latest Setup.
		this.country1 = c1;
		this.country2 = c2;
		this.country3 = c3;
		this.country4 = c4;
		this.clickCallback = clickCallback;
	}

	/// <summary>
	/// Handles the Country1 clicked event.
	/// </summary>
	public void OnClickFlag1()
	{
		// Empty padding slots ignore taps.
		if (country1 == null)
		{
			return;
		}
		clickCallback(country1, flag1SelectedSprite);
	}

	/// <summary>
	/// Handles the Country2 clicked event.
	/// </summary>
	public void OnClickFlag2()
	{
		if (country2 == null)
		{
			return;
		}
		clickCallback(country2, flag2SelectedSprite);
	}

	/// <summary>
	/// Handles the Country3 clicked event.
	/// </summary>
	public void OnClickFlag3()
	{
		if (country3 == null)
		{
			return;
		}
		clickCallback(country3, flag3SelectedSprite);
	}

	/// <summary>
	/// Handles the Country4 clicked event.
	/// </summary>
	public void OnClickFlag4()
	{
		if (country4 == null)
		{
			return;
		}
		clickCallback(country4, flag4SelectedSprite);
	}
}

/// <summary>
/// Country list dialog.
/// </summary>
public class CountryListDialog : UISceneNode
{
	/// <summary>
	/// Feeds the JIT list view with rows of four flags; rows are spawned and retired as they
	/// scroll, so selection state lives here rather than in the cells.
	/// </summary>
	private class CountryListProtocol : JITContentProtocol
	{
		private CountryListDialog parent;

		// The list view.
		private UIJITContent listView;

		// The item of selected country icon.
		private GameObject selectedCountryGO;

		/// <summary>
		/// Initializes a new instance of the <see cref="CountryListDialog.CountryListProtocol"/> class.
		/// </summary>
		/// <param name="parent">Parent dialog.</param>
		/// <param name="listView">List view.</param>
		public CountryListProtocol(CountryListDialog parent, UIJITContent listView)
		{
			this.parent = parent;
			this.listView = listView;
		}

		/// <summary>
		/// Gets the ICountry.
		/// </summary>
		/// <value>The ICountry.</value>
		public ICountry selectedCountry { get; private set; }

		/// <summary>
		/// Gets the cell total count.
		/// </summary>
		/// <value>The cell total count.</value>
		public override int Len { get { return (parent.flags.Count + 3) / 4; } }

		/// <summary>
		/// Sets the selected country.
		/// </summary>
		/// <param name="selectedCountry">Selected country.</param>
		public void Setup(ICountry selectedCountry)
		{
			this.selectedCountry = selectedCountry;
		}

		/// <summary>
		/// Marks the given country as selected.
		/// </summary>
		/// <param name="selectedCountry">Selected country.</param>
		/// <param name="selectedCountryGO">Selection marker of the country.</param>
		private void SelectCell(ICountry selectedCountry, GameObject selectedCountryGO)
		{
			// Only one marker is kept lit: the previous one is switched off before the new one is
			// recorded.
			if (this.selectedCountryGO != null)
			{
				this.selectedCountryGO.SetActive(false);
			}

			this.selectedCountry = selectedCountry;
			this.selectedCountryGO = selectedCountryGO;
			// Callers always pass a marker from a cell, so this is never null.
			this.selectedCountryGO.SetActive(true);
		}

		/// <summary>
		/// Gets the UIWidget.
		/// </summary>
		/// <returns>The UIWidget.</returns>
		/// <param name="index">Index.</param>
		public override UIWidget CellAt(int index)
		{
			// Row count is the flag count divided by four, rounded up, e.g. 9 flags give (9 + 3) /
			// 4 = 3 rows, so valid indexes are 0 to 2.
			if (index < 0 || (parent.flags.Count + 3) / 4 <= index)
			{
				return null;
			}

			GameObject go = ResourceManager.Spawn("Prefabs/Alliance/CountryListCells", listView.transform, Daughters.CategoryEnum.Alliance, true);

			CountryListCell scoutCell = go.GetComponent<CountryListCell>();

			// Row index times four is the first flag of the row, e.g. row 2 shows flags 8 to 11.
			int idx = index * 4;
			scoutCell.Setup(
				idx < parent.flags.Count ? parent.flags[idx] : null,
				idx + 1 < parent.flags.Count ? parent.flags[idx + 1] : null,
				idx + 2 < parent.flags.Count ? parent.flags[idx + 2] : null,
				idx + 3 < parent.flags.Count ? parent.flags[idx + 3] : null,
				this.selectedCountry,
					SelectCell
			);

			// Return
			return go.GetComponent<UIWidget>();
		}

		/// <summary>
		/// Retires the UIWidget.
		/// </summary>
		/// <param name="cell">Cell.</param>
		public override void Retire(UIWidget cell)
		{
			// Cells come from the resource pool, so they go back to it instead of being destroyed.
			ResourceManager.Unspawn(cell.gameObject);
		}
	}

	// Country list Widget.
	[SerializeField]
	private UIJITContent contentView;
	private IList<ICountry> flags;

	// Callbacks.
	private Action<ICountry> clickCallback;

	/// <summary>
	/// Return the specific screen name of displaying.
	/// </summary>
	/// <value>The name.</value>
	public override string Name
	{
		get
		{
			return "CountryListDialog";
		}
	}

	/// <summary>
	/// Gets the attributes of scene node.
	/// </summary>
	/// <value>The attributes.</value>
	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}

	/// <summary>
	/// Called when showing scene is screen.
	/// </summary>
	protected override void OnShowing()
	{
		base.OnShowing();
		// The list is rebuilt from the top each time the dialog is shown, and emptied again when
		// hidden.
		this.contentView.Populate(0, 0, 0.0f);
	}

	/// <summary>
	/// Called when scene node has been hidden.
	/// </summary>
	protected override void OnHidden()
	{
		base.OnHidden();
		contentView.Empty();
	}

	/// <summary>
	/// Handles keyup event if the stack has at least one scene node.
	/// </summary>
	public override void OnBackKey()
	{
		OnClickClose();
	}

	/// <summary>
	/// Setup the selected country and the callback.
	/// </summary>
	/// <param name="selectedCountry">Selected country.</param>
	/// <param name="clickCallback">Screen Done callback.</param>
	private void Setup(ICountry selectedCountry, Action<ICountry> clickCallback)
	{
		// The protocol is created once and reused, so a reopened dialog keeps the same instance
		// and only its selection is reset.
		if (this.contentView.proto == null)
		{
			this.contentView.proto = new CountryListProtocol(this, contentView);
		}

		var proto = this.contentView.proto as CountryListProtocol;
		proto.Setup(selectedCountry);

		// Get flags
		flags = Model.Instance.D.AllianceService.GetCountryList();
		this.clickCallback = clickCallback;
	}

	/// <summary>
	/// Handles the close button click event.
	/// </summary>
	public void OnClickClose()
	{
		// The selection is read before the screen is removed, and the callback always runs on
		// close, even when nothing was changed.
		var proto = this.contentView.proto as CountryListProtocol;
		ICountry country = proto.selectedCountry;

		UISceneManager.Instance.RemoveScreen();
		clickCallback(country);
	}

	/// <summary>
	/// Shows the CountryListDialog.
	/// </summary>
	/// <param name="selectedCountry">Selected country.</param>
	/// <param name="clickCallback">Click callback.</param>
	public static void Show(ICountry selectedCountry, Action<ICountry> clickCallback)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Alliance/CountryListDialog", new TransitionDialog(),
			Daughters.CategoryEnum.Alliance,
			(GameObject go) =>
			{
				CountryListDialog dialog = go.GetComponent<CountryListDialog>();
				// Setup runs only after the prefab has been loaded and added, so flags and the
				// callback are unset until then.
				dialog.Setup(selectedCountry, clickCallback);
			});
	}
}
