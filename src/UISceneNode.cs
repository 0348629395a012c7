/*
 * Base component for pooled UI screens and dialogs whose look is driven by the UISceneAttributes
 * flag set. The flag properties decide whether Initialize spawns a header, a frame and a
 * back/close button, and at which panel depths. Status works as a small state machine. Each change
 * raises onStatusChanged, which Awake wires to OnStatusChanged, so Showing and Hiding move on one
 * frame later to Active and Hidden, and tutorial prompts can open on those changes. Header and
 * frame objects are tracked by pool ID and returned to the pool with the back button in OnUnspawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Daughters;
using static NGUIToolsAOE;
using UnityEngine;

public abstract class UISceneNode : MonoBehaviour, IStateBase, ITutorialNode, IUniqueID, IPoolManaged, IState<BasicUIState, UISceneNode>
{
		/// <summary>
		/// Exact runtime types that open the tutorial UI on reaching Showing. GetType is compared
		/// by equality, so subclasses of these types do not match.
		/// </summary>
		private static readonly Type[] showingTutorialTypes = new Type[]{
			typeof(DeckScreen)
		};

		/// <summary>
		/// Types that open the tutorial UI on reaching Active; see isActiveTutorialNode.
		/// </summary>
		private static readonly Type[] activeTutorialTypes = new Type[]{
			typeof(UIHomeScene),
			typeof(TechnologyTreeScreen),
			typeof(SecretBoxScreen),
			typeof(HeroListScreen),
			typeof(HeroDetailScreen),
			typeof(HomeBuildMenuUI),
			typeof(HomeHorizontalListUI),
			typeof(NodeSpinner),
			typeof(HomeMenuDialog),
			typeof(DetailDialog)
		};

		/// <summary>
		/// Types that open the tutorial UI on reaching Hidden.
		/// </summary>
		private static readonly Type[] hiddenTutorialTypes = new Type[]{
			typeof(ShorteningConfirmDialog),
			typeof(UICommonDialog)
		};

		/// <summary>
		/// SetupBackButton spawns this once and keeps it across Initialize calls; OnUnspawn
		/// releases it and sets it back to null.
		/// </summary>
		[NonSerialized]
		public WindowBackCtrl	BackButton;

		/// <summary>
		/// When set, this replaces the default RemoveScreen call for both the on-screen back/close
		/// button and the back key.
		/// </summary>
		public Action			buttonCloseOverride;

		private UISceneAttributes								attributes;

		private Transition 										inTransition;

		private UISceneNode										next;

		private Transition										outTransition;

		private UISceneNode										prev;

		private BasicUIState									status;

		/// <summary>
		/// Generated once per instance at construction, so a pooled node keeps the same UniqueID
		/// each time it is reused.
		/// </summary>
		private Guid 											guid						= Guid.NewGuid();

		private string											nodeName;

		/// <summary>
		/// Transform of the spawned frame prefab; WindowButtonParent uses it as the button's parent
		/// when hasFrame is true.
		/// </summary>
		private UnityEngine.Transform							frame;

		private CategoryEnum 									category					= CategoryEnum.Default;

		/// <summary>
		/// Pool IDs of the header and frame objects spawned for a node, keyed by that node (always
		/// this here), so OnUnspawn can return them.
		/// </summary>
		private Dictionary<UISceneNode, List<Guid>>				mapNodeAttributes			= new Dictionary<UISceneNode, List<Guid>>();

		private static Action<int>								bpu;

		// NOTE: Do not delete this empty constructor. Behavior Designer causes compile error.
		protected UISceneNode()
		{
		}

		public event Action<UISceneNode>						onStatusChanged;

		[Obsolete("PreloadChildren is deprecated, please use LoadingIndicator instead.")]
		public virtual void PreloadChildren()
		{

		}

		public virtual void OnBackKey()
		{
			if (hasButton)
			{
				OnButtonBackClicked();
			}
		}

		/// <summary>
		/// Waits one frame, then finishes the pending transition. It is started only from OnShowing
		/// and OnHiding, so Status should still be Showing or Hiding; if it is Active or Hidden by
		/// then, the coroutine throws.
		/// </summary>
		protected IEnumerator FakeTweenSwitchState()
		{
			yield return 0;
			if (Status == BasicUIState.Showing)
			{
				// This assignment raises onStatusChanged again, so OnActive runs from here, just
				// as OnHidden runs from the Hidden branch.
				Status = BasicUIState.Active;
			}
			else if (Status == BasicUIState.Hiding)
			{
				Status = BasicUIState.Hidden;
			}
			else
			{
				throw new UnityException(string.Format("Shouldn't happen [Status = {0} Name = {1}]", Status, Name));
			}
		}

		protected void ShowDisabledBackKeyBanner()
		{
			UISceneManager.Instance.ShowNotificationText("COMMON_BACK_KEY_TEXT");
		}

		protected void ShowQuitApplicationDialog()
		{
			// Button 0 is the first, negative one and only calls RemoveScreen(false). The other
			// button quits the application on Android and calls RemoveScreen(false) on every other
			// platform.
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("START_UP_GAME_END_CONFIRM"),
				UICommonDialog.ButtonStyle.Negative,
				DMUtility.GetDicMappedString("START_UP_GAME_END_NO"), // CANCEL
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString("START_UP_GAME_END_OK"), // OK
				(button) =>
					{
						if (button == 0)
						{
							UISceneManager.Instance.RemoveScreen(false);
						}
						else
						{
							if(Jackpot.Platform.IsAndroid())
								UnityEngine.Application.Quit();
							else
								UISceneManager.Instance.RemoveScreen(false);
						}
					}
			);
		}

		private bool isShowingTutorialNode
		{
			get
			{
				// True only while the tutorial is unfinished and this node's exact type is listed;
				// the two sibling properties follow the same rule with their own lists.
				return !Model.Instance.TutorialModel.IsEndTutorialProgress && showingTutorialTypes.Contains(GetType());
			}
		}
		
		private bool isActiveTutorialNode
		{
			get
			{
				return !Model.Instance.TutorialModel.IsEndTutorialProgress && activeTutorialTypes.Contains(GetType());
			}
		}
		
		private bool isHiddenTutorialNode
		{
			get
			{
				return !Model.Instance.TutorialModel.IsEndTutorialProgress && hiddenTutorialTypes.Contains(GetType());
			}
		}

		public virtual UISceneAttributes							Attributes
		{
			get
			{
				return attributes;
			}
			set
			{
				if (value != attributes)
				{
					attributes												= value;
				}
			}
		}

		public CategoryEnum											Category
		{
			get
			{
				return category;
			}
			set
			{
				category												= value;
			}
		}

		/// <summary>
		/// Depth for the back/close button, one above the strong frame (81) and strong header (80)
		/// set in SetupFrame and SetupHeader; -1 when the node has no button.
		/// </summary>
		public int													ButtonDepth					
		{
			get
			{
				if (hasButton)
				{
					return 82;
				}
				else
				{
					return -1;
				}
			}
		}

		public GameObject											GameObject
		{
			get
			{
				return gameObject;
			}
		}

		public bool													hasAnimatedHeader
		{
			get
			{
				return (Attributes & UISceneAttributes.AnimatedHeader) != 0;
			}
		}

		public bool													hasButton
		{
			get
			{
				return isClose || isBack;
			}
		}

		/// <summary>
		/// The SubMenu flag alone is enough for a frame, and through hasHeader for a header,
		/// without either frame or header flag.
		/// </summary>
		public bool													hasFrame
		{
			get
			{
				return hasStrongFrame || hasWeakFrame || isSubMenu;
			}
		}

		public bool													hasHeader
		{
			get
			{
				return hasStrongHeader || hasWeakHeader || isSubMenu;
			}
		}

		public bool													hasResourceUI
		{
			get
			{
				return (Attributes & UISceneAttributes.ResourcesUI) != 0;
			}
		}
		
		public bool													hasStrongFrame
		{
			get
			{
				return (Attributes & UISceneAttributes.StrongFrame) != 0;
			}
		}

		public bool													hasStrongHeader
		{
			get
			{
				return (Attributes & UISceneAttributes.StrongHeader) != 0;
			}
		}
		
		public bool													hasWeakFrame
		{
			get
			{
				return (Attributes & UISceneAttributes.WeakFrame) != 0;
			}
		}

		public bool													hasWeakHeader
		{
			get
			{
				return (Attributes & UISceneAttributes.WeakHeader) != 0;
			}
		}

		public Transition											InTransition
		{
			get
			{
				return inTransition;
			}
			set
			{
				if (value != inTransition)
				{
					inTransition											= value;
				}
			}
		}

		public bool													isAnimation
		{
			get
			{
				return (Attributes & UISceneAttributes.Animation) != 0;
			}
		}

		public bool													isBack
		{
			get
			{
				return (Attributes & UISceneAttributes.ButtonBack) != 0;
			}
		}

		public bool													isClose
		{
			get
			{
				return (Attributes & UISceneAttributes.ButtonClose) != 0;
			}
		}

		public bool													isDialog
		{
			get
			{
				return isStrongDialog || isWeakDialog || isErrorDialog;
			}
		}
		
		public bool													isSmallMenu
		{
			get
			{
				return (Attributes & UISceneAttributes.SmallMenu) != 0;
			}
		}
		
		public bool													isStrong
		{
			get
			{
				return isStrongDialog || hasStrongFrame || hasStrongHeader;
			}
		}
		
		public bool													isStrongDialog
		{
			get
			{
				return (Attributes & UISceneAttributes.StrongDialog) != 0;
			}
		}

		public bool													isSubMenu
		{
			get
			{
				return (Attributes & UISceneAttributes.SubMenu) != 0;
			}
		}

		public bool													isSubRoot
		{
			get
			{
				return (Attributes & UISceneAttributes.SubRoot) != 0;
			}
		}

		public bool													isWeakDialog
		{
			get
			{
				return (Attributes & UISceneAttributes.WeakDialog) != 0;
			}
		}

		public bool													isWeakOverlay
		{
			get
			{
				return (Attributes & UISceneAttributes.WeakOverlay) != 0;
			}
		}

		public bool													isOverlay
		{
			get
			{
				return (Attributes & UISceneAttributes.Overlay) != 0;
			}
		}

		public bool													isRemoveUntilRoot
		{
			get
			{
				return (Attributes & UISceneAttributes.RemoveUntilRoot) != 0;
			}
		}

		public bool													isErrorDialog
		{
			get
			{
				return (Attributes & UISceneAttributes.ErrorDialog) != 0;
			}
		}
		public bool													isNonLocalizeHeader
		{
			get
			{
				return (Attributes & UISceneAttributes.NonLocalizeHeader) != 0;
			}
		}

		public bool													isSkipSleep
		{
			get
			{
				return (Attributes & UISceneAttributes.SkipSleep) != 0;
			}
		}

		public bool													isSkipUIState
		{
			get
			{
				return (Attributes & UISceneAttributes.SkipUIState) != 0;
			}
		}

		public virtual string										Name
		{
			get
			{
				return nodeName;
			}
			set
			{
				// Only a real change updates the header. The label is refreshed on an existing
				// HeaderUITitleCtrl child, but none is spawned here; that is left to SetupHeader.
				if (nodeName != value)
				{
					nodeName												= value;

					if (hasHeader)
					{
						HeaderUITitleCtrl headerCtrl						= GetComponentInChildren<HeaderUITitleCtrl>();

						if (headerCtrl != null)
						{
							headerCtrl.ChangeLabel(Name, animate: false, isNonLocalize: isNonLocalizeHeader);
						}
					}
				}
			}
		}

		public UISceneNode											Next
		{
			get
			{
				return next;
			}
			set
			{
				if (value != next)
				{
					next													= value;
				}
			}
		}

		public Transition											OutTransition
		{
			get
			{
				return outTransition;
			}
			set
			{
				if (value != outTransition)
				{
					outTransition											= value;
				}
			}
		}

		public UISceneNode											Prev
		{
			get
			{
				return prev;
			}
			set
			{
				if (value != prev)
				{
					prev													= value;
				}
			}
		}

		public BasicUIState											Status
		{
			get
			{
				return status;
			}
			set
			{
				// Assigning the current value again raises nothing, so handlers such as OnShowing
				// run once per actual change.
				if (value != status)
				{
					status													= value;

					if (onStatusChanged != null)
					{
						onStatusChanged(this);
					}
				}
			}
		}

		public Guid													UniqueID
		{
			get
			{
				return guid;
			}
		}

		/// <summary>
		/// The default puts the button on the frame when one exists, which needs SetupFrame to have
		/// run first.
		/// </summary>
		protected virtual UnityEngine.Transform						WindowButtonParent
		{
			get
			{
				if (hasFrame)
				{
					return frame;
				}
				else
				{
					return transform;
				}
			}
		}

		/// <summary>
		/// Order matters: SetupFrame sets the frame field that SetupBackButton reads through
		/// WindowButtonParent, so the button lands on the frame rather than on the node root.
		/// </summary>
		public void Initialize()
		{
			SetupHeader();

			SetupFrame();

			SetupBackButton();
		}

		public void OnLevelChange()
		{
			// The event is cleared first, so the Hidden assignment below reaches no handler,
			// including the OnStatusChanged subscription that Awake added.
			onStatusChanged													= null;

			if (inTransition != null)
			{
				inTransition.OnLevelChanged();

				inTransition												= null;
			}

			if (outTransition != null)
			{
				outTransition.OnLevelChanged();

				outTransition												= null;
			}

			Status															= BasicUIState.Hidden;

			Next															= null;

			Prev															= null;
		}

		public virtual void OnSpawn()
		{
		}

		/// <summary>
		/// Returns the back button and every registered header or frame object to the pool. The
		/// button is unhooked from OnButtonBackClicked and detached from this hierarchy before it
		/// goes back.
		/// </summary>
		public virtual void OnUnspawn()
		{
			if (BackButton != null)
			{
				BackButton.ResetButtonEvent();

				BackButton.transform.SetParent(null);

				ResourceManager.Unspawn(BackButton.gameObject);

				BackButton = null;
			}

			if (mapNodeAttributes.ContainsKey(this))
			{
				foreach (var uniqueID in mapNodeAttributes[this])
				{
					ResourceManager.Unspawn(uniqueID);
				}

				mapNodeAttributes.Remove(this);
			}
		}

		/// <summary>
		/// Subscribes the node to its own status changes; an override that skips base.Awake leaves
		/// the On* handlers unreached.
		/// </summary>
		protected virtual void Awake()
		{
			onStatusChanged													+= OnStatusChanged;
		}

		protected virtual void OnStatusChanged(UISceneNode node)
		{
			switch(node.Status)
			{
				case BasicUIState.Hidden:
					OnHidden();
					break;
				case BasicUIState.Showing:
					OnShowing();
					break;
				case BasicUIState.Active:
					OnActive();
					break;
				case BasicUIState.Hiding:
					OnHiding();
					break;
			}
		}

		/// <summary>
		/// Starts the one-frame move to Active. During an unfinished tutorial, a listed type shows
		/// the tutorial UI only when the active controller is the home controller.
		/// </summary>
		protected virtual void OnShowing()
		{
			StartCoroutine(FakeTweenSwitchState());

			if (isShowingTutorialNode && Game.ActiveCtrl is Home.HomeCtrl)
			{
				TutorialUI.Show(Home.HomeCtrl.Instance.EndTutorial);
			}
		}

		protected virtual void OnActive()
		{
			if (isActiveTutorialNode && Game.ActiveCtrl is Home.HomeCtrl)
			{
				TutorialUI.Show(Home.HomeCtrl.Instance.EndTutorial);
			}
		}

		protected virtual void OnHiding()
		{
			StartCoroutine(FakeTweenSwitchState());
		}

		protected virtual void OnHidden()
		{
			if (isHiddenTutorialNode && Game.ActiveCtrl is Home.HomeCtrl)
			{
				TutorialUI.Show(Home.HomeCtrl.Instance.EndTutorial);
			}
		}

		/// <summary>
		/// Used by both the spawned button and OnBackKey.
		/// </summary>
		private void OnButtonBackClicked()
		{
			if (buttonCloseOverride != null)
			{
				buttonCloseOverride();
			}
			else
			{
				UISceneManager.Instance.RemoveScreen();
			}
		}

		/// <summary>
		/// Reuses a HeaderUITitleCtrl already under the node. Otherwise it makes sure the prefab is
		/// loaded synchronously, spawns it under this node and registers its pool ID. Either way
		/// the label is set from Name.
		/// </summary>
		private void SetupHeader()
		{
			if (hasHeader)
			{
				HeaderUITitleCtrl headerCtrl								= GetComponentInChildren<HeaderUITitleCtrl>();

				if (headerCtrl == null)
				{
					if (!ResourceManager.ReserveIfContains("Prefabs/Common/UI/HeaderUITitle"))
					{
						ResourceManager.AddLoadRequest("Prefabs/Common/UI/HeaderUITitle", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
					}
					
					GameObject goHeaderUITitle								= ResourceManager.Spawn("Prefabs/Common/UI/HeaderUITitle", transform, CategoryEnum.Common, true);

					UIRect rectHeaderUITitle								= goHeaderUITitle.GetComponent<UIRect>();
				
					// The prefab's UIRect must be a UIPanel for the depth assignments below.
					UIPanel panelHeaderUITitle								= rectHeaderUITitle as UIPanel;

					RegisterAttributeWithNode(this, goHeaderUITitle);
				
					headerCtrl												= goHeaderUITitle.GetComponent<HeaderUITitleCtrl>();
				
					// The header spans the width of the first UIRoot and sits on the node's top
					// edge, with its bottom edge 56 units below that top.
					List<AnchorSetting> settingList							= new List<AnchorSetting>()
																			{
																				new AnchorSetting(UIRoot.list[0].transform, AnchorSlot.Left, AnchorValue.Left),
																				new AnchorSetting(UIRoot.list[0].transform, AnchorSlot.Right, AnchorValue.Right),
																				new AnchorSetting(transform, AnchorSlot.Bottom, AnchorValue.Top, -56),
																				new AnchorSetting(transform, AnchorSlot.Top, AnchorValue.Top)
																			};

					rectHeaderUITitle.SetAnchors(settingList);

					// Checked in order, so a node with both weak and strong header flags gets 51.
					// Each header depth is one below the matching frame depth in SetupFrame.
					if (hasWeakHeader)
					{
						panelHeaderUITitle.depth							= 51;
					}
					else if (hasStrongHeader)
					{
						panelHeaderUITitle.depth							= 80;
					}
					else if (isSubMenu)
					{
						panelHeaderUITitle.depth							= 61;
					}
				}

				headerCtrl.ChangeLabel(Name, animate: false, isNonLocalize: isNonLocalizeHeader);
			}
		}

		private void SetupFrame()
		{
			if (hasFrame)
			{
				// Unlike the header, a frame is spawned on every call without checking for an
				// existing one.
				if (!ResourceManager.ReserveIfContains("Prefabs/Common/UI/frame"))
				{
					ResourceManager.AddLoadRequest("Prefabs/Common/UI/frame", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
				}
				
				GameObject goFrame												= ResourceManager.Spawn("Prefabs/Common/UI/frame", transform, CategoryEnum.Common, true);

				UIRect rectFrame												= goFrame.GetComponent<UIRect>();
				
				UIPanel panelFrame												= rectFrame as UIPanel;

				frame															= goFrame.transform;
				
				List<AnchorSetting> settingList									= new List<AnchorSetting>()
																				{
																					new AnchorSetting(UIRoot.list[0].transform, AnchorSlot.Left, AnchorValue.Left),
																					new AnchorSetting(UIRoot.list[0].transform, AnchorSlot.Right, AnchorValue.Right),
																					new AnchorSetting(transform, AnchorSlot.Bottom, AnchorValue.Bottom),
																					new AnchorSetting(transform, AnchorSlot.Top, AnchorValue.Top)
																				};

				RegisterAttributeWithNode(this, goFrame);
				
				if (!isDialog)
				{	// NOTE: Dialog 프레임은 백 그라운드 프레임이 아닌 팝업 프레임이므로 해당 프레임은 루트컨테이너의 앵커를 적용받지 않음.
					rectFrame.SetAnchors(settingList);
				}
				
				// Same order as the header: weak, then strong, then submenu.
				if (hasWeakFrame)
				{
					panelFrame.depth											= 52;
				}
				else if (hasStrongFrame)
				{
					panelFrame.depth											= 81;
				}
				else if (isSubMenu)
				{
					panelFrame.depth											= 62;
				}
				else
				{
					throw new UnityException("Not possible");
				}
			}
		}

		private void SetupBackButton()
		{
			if (hasButton)
			{
				// Spawned only once; later calls reuse it and only rebind it to this node and
				// refresh its icon.
				if (BackButton == null)
				{
					GameObject goBack											= ResourceManager.Spawn("Prefabs/Common/UI/windowBack", WindowButtonParent, category, true);

					BackButton													= goBack.GetComponent<WindowBackCtrl>();
					
					BackButton.SetButtonEvent(OnButtonBackClicked);

					goBack.SetActive(true);
				}
				
				BackButton.Initialize(this);

				// Passes true when the close flag is set, even if the back flag is also set.
				BackButton.ChangeIcon(isClose);
			}
		}

		/// <summary>
		/// The spawned object must carry a PoolManaged component; its UniqueID is what OnUnspawn
		/// later passes to ResourceManager.Unspawn.
		/// </summary>
		private void RegisterAttributeWithNode(UISceneNode node, GameObject obj)
		{
			if (!mapNodeAttributes.ContainsKey(node))
			{
				mapNodeAttributes.Add(node, new List<Guid>());
			}

			IPoolManaged attribute = obj.GetComponent<PoolManaged>();

			mapNodeAttributes[node].Add(attribute.UniqueID);
		}
		
		public virtual object GetTarget() 
		{
			return null;
		}
}
