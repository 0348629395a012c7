/*
 * Civilization selection screen. Show runs a loading step that preloads the screen prefab, the
 * list-cell prefab and a background texture. It then adds the screen and calls Setup with the
 * trigger. Setup initializes CivilizationUIHelper, picks the list and configures the info bar.
 * Each OnShowing builds a fresh CivilizationListProtocol that lays civilizations out two per row
 * for the just-in-time list. The new protocol carries over the row of the previous protocol's
 * selection.
 */
using Daughters;
using DataModel;
using Home;
using System;
using System.Collections.Generic;
using Sisters;
using UnityEngine;

public class CivilizationSelectScreen : UISceneNode
{
	/// <summary>
	/// Counts only the resources that ReserveIfContains reports as missing. If all three are
	/// already held, required stays 0 and isDone is true before any callback fires.
	/// </summary>
	private class CiviFirstSelectLoadingCommand : ILoadingIndicatorCommand
	{
		private int required;

		private int done;

		public bool isDone
		{
			get
			{
				return this.required == this.done;
			}
		}

		public void Process()
		{
			if (!ResourceManager.ReserveIfContains("Prefabs/Civilization/CivilizationSelectScreen", null))
			{
				this.required++;
				ResourceManager.AddLoadRequest("Prefabs/Civilization/CivilizationSelectScreen", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, delegate(Type type, string name)
				{
					this.done++;
				}
				);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Civilization/CivilizationListCell", null))
			{
				this.required++;
				ResourceManager.AddLoadRequest("Prefabs/Civilization/CivilizationListCell", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, delegate(Type type, string name)
				{
					this.done++;
				}
				);
			}
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-win", null))
			{
				this.required++;
				// Unlike the two prefabs, the background texture is requested asynchronously.
				ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-win", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, delegate(Type type, string name)
				{
					this.done++;
				}
				);
			}
		}
	}

	/// <summary>
	/// Feeds the just-in-time list with rows of two civilizations and remembers the last clicked
	/// civilization in SelectedCiv.
	/// </summary>
	public class CivilizationListProtocol : JITContentProtocol
	{
		private ICivilization[,] civilizationList;

		private Transform listTransform;

		private CategoryEnum Category;

		public override int Len
		{
			get
			{
				return this.civilizationList.GetLength(0);
			}
		}

		public ICivilization SelectedCiv
		{
			get;
			private set;
		}

		public CivilizationListProtocol(IList<ICivilization> list, Transform listRootTransform, CategoryEnum category)
		{
			this.SelectedCiv = null;
			this.Category = category;
			this.listTransform = listRootTransform;
			// The flat list is packed row by row with i/2 as row and i%2 as column. Five
			// civilizations give Ceil(2.5) = 3 rows, item 4 lands at [2,0], and [2,1] stays null.
			// An empty list gives zero rows, so Len is 0.
			this.civilizationList = new ICivilization[(int)Mathf.Ceil(list.Count * 0.5f), 2];
			for (int i = 0; i < list.Count; i++)
			{
				this.civilizationList[i / 2, i % 2] = list[i];
			}
		}

		public override UIWidget CellAt(int index)
		{
			// Indices outside 0..Len-1 yield null instead of spawning a cell.
			if (index >= this.Len || index < 0)
			{
				return null;
			}
			GameObject gameObject = ResourceManager.Spawn("Prefabs/Civilization/CivilizationListCell", this.listTransform, CategoryEnum.Civilization, true);
			CivilizationListCell cell = gameObject.GetComponent<CivilizationListCell>();
			// Both cells of the row report clicks to SetSelectedCiv, so the selection is whichever
			// civilization was clicked last.
			cell.Setup(this.civilizationList[index, 0], this.civilizationList[index, 1], this.Category, new Action<ICivilization>(this.SetSelectedCiv));
			return cell.cellWidget;
		}

		public override void Retire(UIWidget cell)
		{
			ResourceManager.Unspawn(cell.gameObject);
		}

		public void Destroy()
		{
			this.SelectedCiv = null;
		}

		/// <summary>
		/// Returns a row index, not a list position. A civilization at list position 3 is in row 1.
		/// The break leaves only the inner loop, so scanning continues and a later row with the
		/// same ID wins. The result is 0 when nothing is selected or no ID matches.
		/// </summary>
		public int GetSelectedCivIndex()
		{
			if (this.SelectedCiv == null)
			{
				return 0;
			}
			int result = 0;
			int i = 0;
			int civilizationID = this.SelectedCiv.CivilizationID;
			while (i < this.Len)
			{
				for (int j = 0; j < this.civilizationList.GetLength(1); j++)
				{
					if (this.civilizationList[i, j] != null)
					{
						if (civilizationID == this.civilizationList[i, j].CivilizationID)
						{
							result = i;
							break;
						}
					}
				}
				i++;
			}
			return result;
		}

		private void SetSelectedCiv(ICivilization civilization)
		{
			this.SelectedCiv = civilization;
		}
	}

	[SerializeField]
	private InformationBar infoBar;

	[SerializeField]
	private UIJITContent jitContent;

	[SerializeField]
	private GameObject listRoot;

	[SerializeField]
	private UITextureBackground background;

	[SerializeField]
	private UIPanelMod scrollArea;

	private IList<ICivilization> civilizationList;

	public override string Name
	{
		get
		{
			return CivilizationUIHelper.SceneNodeName;
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return CivilizationUIHelper.SceneNodeAttributes;
		}
	}

	/// <summary>
	/// The screen is added only after the loading step completes, and Setup receives the same
	/// trigger passed here.
	/// </summary>
	public static void Show(CivilizationUIHelper.Trigger trigger, Transition transition, CategoryEnum category = CategoryEnum.Civilization)
	{
		CivilizationSelectScreen.CiviFirstSelectLoadingCommand ci_loading = new CivilizationSelectScreen.CiviFirstSelectLoadingCommand();
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(ci_loading, delegate
		{
			UISceneManager.Instance.AddScreen("Prefabs/Civilization/CivilizationSelectScreen", transition, category, delegate(GameObject go)
			{
				go.GetComponent<CivilizationSelectScreen>().Setup(trigger);
			}
			, false, false);
		}
		, true);
	}

	/// <summary>
	/// CivilizationUIHelper.Init must run first because IsStartup, Name and Attributes all read the
	/// trigger it stores.
	/// </summary>
	public void Setup(CivilizationUIHelper.Trigger trigger)
	{
		CivilizationUIHelper.Init(trigger);
		if (CivilizationUIHelper.IsStartup)
		{
			this.civilizationList = Model.Instance.PreDataModel.GetInitCivilizationList(false);
			this.infoBar.Show(InformationBar.DisplayType.Startup, 0L);
			this.background.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-win", CategoryEnum.Opening);
			this.background.enabled = true;
			UISceneManager.Instance.ShowNotificationText("CIVILIZATION_SELECT_DESCRIPTION", null, false);
		}
		else
		{
			this.civilizationList = Model.Instance.D.City.PlayerCivilization.GetPlayerCivilizationList(CivilizationSortType.PUT_LOCKED_BACK);
			ICivilization currentCivilization = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
			IncreaseAgeStatus increaseAgeStatus = currentCivilization.GetIncreaseAgeStatus();
			// While an age increase is running, or while the change timer is above zero, the
			// method returns at once. The close override and the proto reset below are then left
			// as they were.
			if (increaseAgeStatus == IncreaseAgeStatus.AGE_INCREASING)
			{
				long remainingTimeIncreaseAge = currentCivilization.RemainingTimeIncreaseAge;
				this.infoBar.Show(InformationBar.DisplayType.EvolveTime, remainingTimeIncreaseAge);
				return;
			}
			else
			{
				long remainingTimeCivilization = Model.Instance.D.City.PlayerCivilization.RemainingTimeCivilization;
				if (remainingTimeCivilization > 0L)
				{
					this.infoBar.Show(InformationBar.DisplayType.ChangeTime, remainingTimeCivilization);
					return;
				}
				else
				{
					this.infoBar.Hide();
					this.background.enabled = false;
				}
			}
		}
		// Casts the current proto, which SetupJitContent replaces on every showing, and clears its
		// selection before removing the screen.
		base.buttonCloseOverride = delegate
		{
			(this.jitContent.proto as CivilizationSelectScreen.CivilizationListProtocol).Destroy();
			UISceneManager.Instance.RemoveScreen(false);
		}
		;
		// Clearing proto makes the next SetupJitContent start at row 0 instead of restoring a
		// previous selection.
		this.jitContent.proto = null;
	}

	/// <summary>
	/// The list is emptied before the base unspawn, and the close override is dropped so a reused
	/// instance does not keep the old delegate.
	/// </summary>
	public override void OnUnspawn()
	{
		this.jitContent.Empty();
		base.OnUnspawn();
		base.buttonCloseOverride = null;
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		this.SetupJitContent();
	}

	private void OnDisable()
	{
		this.jitContent.Empty();
	}

	/// <summary>
	/// The selected row is read from the outgoing protocol before it is replaced. For a selection
	/// in row 2, Populate starts at index 2 with CenterOnStartIndexOffset. With no selection or row
	/// 0, it starts at 0 with offset 1.
	/// </summary>
	private void SetupJitContent()
	{
		int selectedCivIndex = 0;
		if (this.jitContent.proto != null)
		{
			CivilizationSelectScreen.CivilizationListProtocol civilizationListProtocol = this.jitContent.proto as CivilizationSelectScreen.CivilizationListProtocol;
			selectedCivIndex = civilizationListProtocol.GetSelectedCivIndex();
		}
		this.jitContent.proto = new CivilizationSelectScreen.CivilizationListProtocol(this.civilizationList, this.listRoot.transform, this.Category);
		this.jitContent.Populate(selectedCivIndex, (selectedCivIndex != 0) ? this.jitContent.CenterOnStartIndexOffset : 1f, 0f);
	}
}
