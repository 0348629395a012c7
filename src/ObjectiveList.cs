/*
 * Shows the player's objectives under three tabs (limited, unachieved and achieved) in a
 * just-in-time scrolling list that interleaves section subtitle rows with objective rows. Show
 * first runs ObjectivePreloadCommand behind a loading indicator, then adds the screen and calls
 * InitObjectiveLists. That method splits uncleared objectives by IsLimited and builds extendIndex,
 * a map per tab from section kind to the display row of its subtitle. ListCount, GetSubtitle and
 * GetRealIndex translate display rows into list entries for ObjectiveListProtocol, which spawns
 * and retires cells on demand. Leaving a tab or hiding the screen marks that tab's objectives
 * read.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Daughters;
using Sisters;
using UnityEngine;


public class ObjectiveList : UISceneNode {
	public enum TabMode {
		None = 0,
		Event,
		Unachieved,
		Achieved,
	}

	public enum ObjectiveMode {
		None = 0,
		Regular,
		Daily,
		Event,
		Guide,
	}

	#region properties
	/// <summary>
	/// Counts the rows shown, which are the tab's objectives plus one subtitle per section kind
	/// present. For example, three unachieved objectives split between guide and regular give 3 + 2
	/// = 5 rows.
	/// </summary>
	public int ListCount {
		get {
			int cnt = 0;
			if (mode == TabMode.Event) {
				cnt = eventUnachieved.Count;
			} else if (mode == TabMode.Achieved) {
				cnt = achieved.Count;
			} else if (mode == TabMode.Unachieved) {
				cnt = unachieved.Count;
			}

			if (extendIndex[mode] != null) {
				cnt += extendIndex[mode].Count;
			}
			return cnt;
		}
	}

	/// <summary>
	/// Indexes into this list are real indexes, not display rows. Convert a row with GetRealIndex
	/// first.
	/// </summary>
	public IList<IPersonObjective> List {
		get {
			if (mode == TabMode.Event) {
				return eventUnachieved;
			} else if (mode == TabMode.Achieved) {
				return achieved;
			} else if (mode == TabMode.Unachieved) {
				return unachieved;
			}
			return null;
		}
	}

	public UIAtlas ItemAtlas { get; set; }

	public UIWidget DepthBase {
		get { return depthBase; }
	}
	#endregion

	#region serialized
	[SerializeField] private UIJITContent contentView;
	[SerializeField] private UIWidget depthBase;
	[SerializeField] private UITab eventTab;
	[SerializeField] private UITab unachievedTab;
	[SerializeField] private UITab achievedTab;
	#endregion

	private GameObject blankListWarning;
	private TabMode mode;

	/// <summary>
	/// Holds the uncleared objectives with IsLimited set. The next list holds the other uncleared
	/// objectives.
	/// </summary>
	private IList<IPersonObjective> eventUnachieved;
	private IList<IPersonObjective> unachieved;
	private IList<IPersonObjective> achieved;
	private bool isInit = false;
	/// <summary>
	/// Passed to every ObjectiveCell and reused when the lists are fetched again after a selection.
	/// </summary>
	private bool isCallHomeTop = true;

	/// <summary>
	/// Null for a tab with no objectives. Otherwise it maps each section kind to its subtitle's
	/// display row, and only the first objective of a kind adds an entry.
	/// </summary>
	private IDictionary<TabMode, IDictionary<ObjectiveMode, int>> extendIndex = new Dictionary<TabMode, IDictionary<ObjectiveMode, int>> {
		{ TabMode.Event, null }, { TabMode.Achieved, null }, { TabMode.Unachieved, null }
	};

	protected override void Awake() {
		base.Awake();
		// Created in Awake so contentView has its protocol before any Populate call.
		contentView.proto = new ObjectiveListProtocol(this, contentView);
	}

	/// <summary>
	/// The tabs are refreshed only after InitObjectiveLists has run; until then the lists and mode
	/// are not set.
	/// </summary>
	private void OnEnable() {
		if (!isInit) {
			return;
		}

		// NOTICE: ObjectiveDetailからの遷移では無条件でTabを"Event"にしているのでアクティベートのタイミングでUpdate処理が必要
		eventTab.UpdateImmediate();
		unachievedTab.UpdateImmediate();
		achievedTab.UpdateImmediate();
	}

	#region UISceneNode overrides
	public override string Name {
		get {
			return "OBJECTIVE_MAIN_TITLE";
		}
	}

	/// <summary>
	/// InitObjectiveLists adds or removes the SubRoot and ResourcesUI flags here, depending on
	/// isCallHomeTop.
	/// </summary>
	private UISceneAttributes sceneAttributes = UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
	public override UISceneAttributes Attributes {
		get { return sceneAttributes; }
	}
	#endregion
	
	#region public functions

	/// <summary>
	/// Rebuilds all lists and section maps on every call, including the call made after a selection
	/// fetches fresh data. This method updates the tab state but does not repopulate the list view.
	/// </summary>
	public void InitObjectiveLists(IList<IPersonObjective> uncleared, IList<IPersonObjective> cleared, TabMode mode = TabMode.Event, bool isCallHomeTop = true) {
		if (isCallHomeTop) {
			sceneAttributes |= UISceneAttributes.SubRoot;
			sceneAttributes |= UISceneAttributes.ResourcesUI;
		} else {
			sceneAttributes &= ~UISceneAttributes.SubRoot;
			sceneAttributes &= ~UISceneAttributes.ResourcesUI;
		}

		isInit = true;
		this.isCallHomeTop = isCallHomeTop;
		achieved = cleared;
		this.mode = mode;

		// Both lists reserve the full count because either one may receive every uncleared
		// objective.
		unachieved = new List<IPersonObjective>(uncleared.Count);
		eventUnachieved = new List<IPersonObjective>(uncleared.Count);
		for (int i = 0, iNum = uncleared.Count; i < iNum; i++) {
			if (uncleared[i].IsLimited) {
				eventUnachieved.Add(uncleared[i]);
			} else {
				unachieved.Add(uncleared[i]);
			}
		}

		extendIndex[TabMode.Event] = null;
		extendIndex[TabMode.Unachieved] = null;
		extendIndex[TabMode.Achieved] = null;

		if (eventUnachieved.Count != 0) {
			IDictionary<ObjectiveMode, int> dic = new Dictionary<ObjectiveMode, int>(eventUnachieved.Count);
			// The first section's subtitle sits at row 0. A later section starting at item i sits
			// at row i + 1, past i objectives and one subtitle. Trace: [daily, daily, event] gives
			// Daily at row 0 and Event at row 3, with the objectives on rows 1, 2 and 4.
			for (int i = 0, iNum = eventUnachieved.Count, idx = 0; i < iNum; i++) {
				idx = (i > 0) ? i + 1 : 0;
				if (eventUnachieved[i].IsDaily) {
					if (!dic.ContainsKey(ObjectiveMode.Daily)) {
						dic.Add(ObjectiveMode.Daily, idx);
					}
				} else {
					if (!dic.ContainsKey(ObjectiveMode.Event)) {
						dic.Add(ObjectiveMode.Event, idx);
					}
				}
			}

			extendIndex[TabMode.Event] = dic;
		}

		if (unachieved.Count != 0) {
			IDictionary<ObjectiveMode, int> dic = new Dictionary<ObjectiveMode, int>(unachieved.Count);
			for (int i = 0, iNum = unachieved.Count, idx = 0; i < iNum; i++) {
				idx = (i > 0) ? i + 1 : 0;
				if (unachieved[i].IsGuide) {
					if (!dic.ContainsKey(ObjectiveMode.Guide)) {
						dic.Add(ObjectiveMode.Guide, idx);
					}
				} else {
					if (!dic.ContainsKey(ObjectiveMode.Regular)) {
						dic.Add(ObjectiveMode.Regular, idx);
					}
				}
			}

			extendIndex[TabMode.Unachieved] = dic;
		}

		if (achieved.Count != 0) {
			IDictionary<ObjectiveMode, int> dic = new Dictionary<ObjectiveMode, int>(achieved.Count);
			for (int i = 0, iNum = achieved.Count, idx = 0; i < iNum; i++) {
				// Adding dic.Count shifts past every subtitle already placed, so up to four
				// sections fit. Trace: [regular, regular, event, daily] gives Regular 0, Event 3
				// and Daily 5.
				idx = i + dic.Count;
				if (achieved[i].IsLimited) {
					if (achieved[i].IsDaily) {
						if (!dic.ContainsKey(ObjectiveMode.Daily)) {
							dic.Add(ObjectiveMode.Daily, idx);
						}
					} else {
						if (!dic.ContainsKey(ObjectiveMode.Event)) {
							dic.Add(ObjectiveMode.Event, idx);
						}
					}
				} else {
					if (achieved[i].IsGuide) {
						if (!dic.ContainsKey(ObjectiveMode.Guide)) {
							dic.Add(ObjectiveMode.Guide, idx);
						}
					} else {
						if (!dic.ContainsKey(ObjectiveMode.Regular)) {
							dic.Add(ObjectiveMode.Regular, idx);
						}
					}
				}
			}

			extendIndex[TabMode.Achieved] = dic;
		}

		UpdateTabView();
	}

	/// <summary>
	/// Re-selecting the same tab does nothing. Otherwise the old tab is marked read, and the
	/// remembered selection is cleared so the new tab starts at its first row.
	/// </summary>
	public void ChangeCategory(TabMode mode) {
		if (this.mode == mode) {
			return;
		}

		ClearReadFlag(this.mode);

		this.mode = mode;
		(contentView.proto as ObjectiveListProtocol).Reset();
		Populate();
	}

	/// <summary>
	/// Returns the section kind whose subtitle occupies this row, or None for an objective row.
	/// </summary>
	public ObjectiveMode GetSubtitle(int index) {
		if (extendIndex[mode] != null) {
			foreach (KeyValuePair<ObjectiveMode, int> pair in extendIndex[mode]) {
				if (pair.Value == index) {
					return pair.Key;
				}
			}
		}
		return ObjectiveMode.None;
	}

	/// <summary>
	/// Subtracts one for each subtitle placed above the row. With subtitles at rows 0 and 3, row 4
	/// maps to list index 2.
	/// </summary>
	public int GetRealIndex(int index) {
		int realIndex = index;
		if (extendIndex[mode] != null) {
			foreach (KeyValuePair<ObjectiveMode, int> pair in extendIndex[mode]) {
				if (pair.Value < index) {
					realIndex--;
				}
			}
		}
		return realIndex;
	}

	/// <summary>
	/// Clearing isInit stops OnEnable from refreshing tabs on this object until it is initialised
	/// again.
	/// </summary>
	public override void OnUnspawn() {
		base.OnUnspawn();

		isInit = false;
	}
	#endregion

	#region actions
	public void OnEventTabClick() {
		ChangeCategory(TabMode.Event);
	}

	public void OnAchievedTabClick() {
		ChangeCategory(TabMode.Achieved);
	}

	public void OnUnachievedTabClick() {
		ChangeCategory(TabMode.Unachieved);
	}
	#endregion

	#region scene callbacks
	protected override void OnActive() {
		base.OnActive();

		Populate();

		EasyTutorialUI.ShowObjective(null);
	}

	/// <summary>
	/// The objectives on the visible tab are marked read as the screen starts to hide. Once it is
	/// hidden, the cells and the empty notice are released.
	/// </summary>
	protected override void OnHiding() {
		base.OnHiding();

		ClearReadFlag(mode);
	}

	protected override void OnHidden() {
		base.OnHidden();

		CleanUp();
	}
	#endregion

	#region private functions
	/// <summary>
	/// An empty tab shows a notice instead of cells. Otherwise the view starts centred on the row
	/// of the last selected objective, or on row 0, and the selection is then cleared so it applies
	/// only once.
	/// </summary>
	private void Populate() {
		CleanUp();
		UpdateTabView();
		if (ListCount == 0) {
			if (blankListWarning == null) {
				blankListWarning = ResourceManager.Spawn("Prefabs/Common/UI/EmptyListNotification", transform, CategoryEnum.Objective);
				blankListWarning.GetComponent<EmptyListNotification>()
					.AdjustPositionAndDepth(depthBase, "OBJECTIVE_DIALOG_EMPTY", true);
			}
			return;
		}

		int startIndex = 0;
		ObjectiveListProtocol contentViewProto = contentView.proto as ObjectiveListProtocol;
		if (contentViewProto.LastSelectedObjective != null) {
			// Only objective rows are compared, because subtitle rows have no list entry.
			for (int i = 0; i < ListCount; i++) {
				ObjectiveMode subtitleMode = GetSubtitle(i);
				if (subtitleMode == ObjectiveMode.None) {
					IPersonObjective objective = List[GetRealIndex(i)];
					if (objective.Equals(contentViewProto.LastSelectedObjective)) {
						startIndex = i;
						break;
					}
				}
			}
			contentViewProto.Reset();
		}
		contentView.Populate(startIndex, contentView.CenterOnStartIndexOffset);
	}
	
	private void CleanUp() {
		contentView.Empty();

		if (blankListWarning != null) {
			ResourceManager.Unspawn(blankListWarning);
			blankListWarning = null;
		}
	}

	/// <summary>
	/// Calls Read on every objective in the given tab. Any mode other than Event or Achieved falls
	/// through to the unachieved list.
	/// </summary>
	private void ClearReadFlag(TabMode mode) {
		if (mode == TabMode.Event) {
			for (int i = 0, iNum = eventUnachieved.Count; i < iNum; i++) {
				eventUnachieved[i].Read();
			}
		} else if (mode == TabMode.Achieved) {
			for (int i = 0, iNum = achieved.Count; i < iNum; i++) {
				achieved[i].Read();
			}
		} else {
			for (int i = 0, iNum = unachieved.Count; i < iNum; i++) {
				unachieved[i].Read();
			}
		}
	}

	// タブ状態管理
	// NOTICE: OnEnableが呼ばれるタイミングで変更すると初回表示ではどのタブにカーソルが来ているか判別できないため初期化時にのみImmediate指定で行う
	private void UpdateTabView() {
		if (mode == TabMode.Event) {
			eventTab.Value = true;
		} else if (mode == TabMode.Achieved) {
			achievedTab.Value = true;
		} else {
			unachievedTab.Value = true;
		}
	}

	/// <summary>
	/// Supplies UIJITContent with row count, cell creation and cell disposal, reading all data from
	/// the parent list.
	/// </summary>
	private class ObjectiveListProtocol : JITContentProtocol {
		private ObjectiveList parent;
		private UIJITContent listView;

		public ObjectiveListProtocol(ObjectiveList parent, UIJITContent listView) {
			this.parent = parent;
			this.listView = listView;
			LastSelectedObjective = null;
		}

		public IPersonObjective LastSelectedObjective { get; private set; }

		#region implemented abstract members of JITContentProtocol
		public override int Len {
			get {
				return parent.ListCount;
			}
		}

		public override UIWidget CellAt(int index) {
			// Rows outside 0 to Len - 1 yield no cell.
			if (index < 0 || Len <= index) {
				return null;
			}

			GameObject cellObject;
			ObjectiveMode subtitle = parent.GetSubtitle(index);
			if (subtitle == ObjectiveMode.None) {
				cellObject = ResourceManager.Spawn("Prefabs/Objective/ObjectiveCell", listView.transform, CategoryEnum.Objective);
				ObjectiveCell objectiveCell = cellObject.GetComponent<ObjectiveCell>();
				objectiveCell.Setup(parent.List[parent.GetRealIndex(index)], parent.mode, parent.isCallHomeTop);
				// The handler is detached in Retire, so a reused cell does not report to this
				// protocol twice.
				objectiveCell.OnObjectiveSelected += OnObjectiveSelected;
			} else {
				cellObject = ResourceManager.Spawn("Prefabs/Objective/ObjectiveSubtitle", listView.transform, CategoryEnum.Objective);
				ObjectiveSubtitle objectiveSubtitle = cellObject.GetComponent<ObjectiveSubtitle>();
				objectiveSubtitle.Setup(subtitle);
			}

			// Cells are drawn one step above DepthBase. The depth is left unset only when that sum
			// is 0.
			int depth = parent.DepthBase.depth + 1;
			if (depth != 0) {
				NGUIToolsAOE.SetWidgetDepthsTo(cellObject.transform, depth);
			}

			return cellObject.GetComponent<UIWidget>();
		}

		public override void Retire(UIWidget cell) {
			ObjectiveCell objectiveCell = cell.GetComponent<ObjectiveCell>();
			if (objectiveCell != null) {
				objectiveCell.OnObjectiveSelected -= OnObjectiveSelected;
			}

			ResourceManager.Unspawn(cell.gameObject);
		}
		#endregion

		public void Reset() {
			LastSelectedObjective = null;
		}

		/// <summary>
		/// The selection is kept so the next Populate can scroll back to it. When isListUpdate is
		/// set, the lists are fetched again and rebuilt on the Event tab.
		/// </summary>
		private void OnObjectiveSelected(IPersonObjective objective, bool isListUpdate) {
			LastSelectedObjective = objective;

			if (isListUpdate) {
				Model.Instance.D.ObjectiveService.GetObjectiveList((unAchievedList, achievedList) => {
					parent.InitObjectiveLists(unAchievedList, achievedList, TabMode.Event, parent.isCallHomeTop);
				});
			}
		}
	}
	#endregion

	#region static functions
	/// <summary>
	/// The screen is added only after the loading command reports done. The preloaded atlas and
	/// lists are then handed to the new instance.
	/// </summary>
	public static void Show(TabMode mode = TabMode.Event, bool isCallHomeTop = true) {
		ObjectivePreloadCommand LoadingCommand = new ObjectivePreloadCommand();
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(LoadingCommand, () => {
			UISceneManager.Instance.AddScreen("Prefabs/Objective/ObjectiveList", CategoryEnum.Objective, (go) => {
				ObjectiveList objectiveList = go.GetComponent<ObjectiveList>();
				objectiveList.ItemAtlas = LoadingCommand.ItemAtlas;
				objectiveList.InitObjectiveLists(LoadingCommand.UnAchievedList, LoadingCommand.AchievedList, mode, isCallHomeTop);
			});
		}, true);
	}

	/// <summary>
	/// Counts finished callbacks against the number it expects. required stays at -1 until Process
	/// runs, so isDone is false before loading starts.
	/// </summary>
	private class ObjectivePreloadCommand : ILoadingIndicatorCommand {
		private int count = 0;
		private int required = -1;

		public bool isDone {
			get {
				return required == count;
			}
		}

		public UIAtlas ItemAtlas { get; private set; }
		public IList<IPersonObjective> AchievedList { get; private set; }
		public IList<IPersonObjective> UnAchievedList { get; private set; }

		public void Process() {
			required = 0;
			// These five prefabs are reserved or queued but add nothing to required. Only the
			// callback-based loads below do.
			if (!ResourceManager.ReserveIfContains("Prefabs/Objective/ObjectiveList")) {
				ResourceManager.AddLoadRequest("Prefabs/Objective/ObjectiveList", PriorityEnum.Synchronous);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Objective/ObjectiveCell")) {
				ResourceManager.AddLoadRequest("Prefabs/Objective/ObjectiveCell", PriorityEnum.Synchronous);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Objective/ObjectiveDetails")) {
				ResourceManager.AddLoadRequest("Prefabs/Objective/ObjectiveDetails", PriorityEnum.Synchronous);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Objective/ObjectiveSubtitle")) {
				ResourceManager.AddLoadRequest("Prefabs/Objective/ObjectiveSubtitle", PriorityEnum.Synchronous);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Common/UI/EmptyListNotification")) {
				ResourceManager.AddLoadRequest("Prefabs/Common/UI/EmptyListNotification", PriorityEnum.Synchronous);
			}

			IList<string> itemBalloonPrefabList = CommonBalloonBase.GetPartsPrefabPathList<ItemBalloon>();
			// Expects one callback per balloon prefab path, plus one each for thumbnails, the item
			// atlas, the objective lists and tutorial preload.
			required += itemBalloonPrefabList.Count;
			ResourceManager.AddLoadRequest(itemBalloonPrefabList, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, (t, s) => {
				count++;
			});

			required++;
			LoadThumbnailHelper.Load(() => {
				count++;
			});

			required++;
			LoadAtlasHelper.Load("Prefabs/Atlas/ui-ItemAtlas", () => {
				ItemAtlas = LoadAtlasHelper.Get("Prefabs/Atlas/ui-ItemAtlas", CategoryEnum.Objective);
				count++;
			});

			required++;
			Model.Instance.D.ObjectiveService.GetObjectiveList((unAchievedList, achievedList) => {
				UnAchievedList = unAchievedList;
				AchievedList = achievedList;
				count++;
			});

			required++;
			EasyTutorialUI.PreloadObjective(() => {
				count++;
			});
		}
	}
	#endregion
}
