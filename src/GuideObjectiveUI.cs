/// <summary>
/// Drives a step-by-step objective guide on the home screen. The static Show starts a sequence in
/// the guide model, spawns this UI from a prefab and calls Initialize, which pulls the first step
/// through Next. SetCommand turns each step into one command object based on the step's command
/// type. Update and LateUpdate forward frames to that command until it reports complete, which
/// advances with Next, or failed, which calls EndSequence. Initialize sets the static IsShow flag
/// and Instance reference and OnDestroy clears them; the static Show and Hide use both to end a
/// running guide. Pause and Resume stop and restart the per-frame forwarding and pass the call on
/// to the current command.
/// </summary>
public class GuideObjectiveUI : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Static so other code can ask whether a guide is running without holding a reference;
	/// EndSequence clears it while Instance stays set until the object is destroyed.
	/// </summary>
	public static bool IsShow = false;
	[UnityEngine.SerializeField]
	private UIPanel panel;
	[UnityEngine.SerializeField]
	private UnityEngine.BoxCollider preventCollider;
	/// <summary>
	/// The step currently running; null between steps and after EndSequence, which makes Update and
	/// LateUpdate do nothing.
	/// </summary>
	private AbstractGuideObjectiveCommand command;

	public static GuideObjectiveUI Instance
	{
		get;
		private set;
	}

	public bool IsPause
	{
		get;
		private set;
	}

	/// <summary>
	/// The command gets its frame update before its flags are read, so a command that finishes this
	/// frame advances in the same frame; when both flags are set, complete wins over fail.
	/// </summary>
	private void Update()
	{
		if (this.IsPause)
		{
			return;
		}
		if (this.command == null)
		{
			return;
		}
		this.command.Update();
		if (this.command.IsComplete)
		{
			// Hiding and nulling here means the null check inside Next finds nothing to hide a
			// second time.
			this.command.Hide();
			this.command = null;
			this.Next();
		}
		else if (this.command.IsFail)
		{
			this.EndSequence();
		}
	}

	private void LateUpdate()
	{
		if (this.IsPause)
		{
			return;
		}
		if (this.command == null)
		{
			return;
		}
		this.command.LateUpdate();
	}

	/// <summary>
	/// Resets the static state so a later Show or Hide does not reach a destroyed instance.
	/// </summary>
	private void OnDestroy()
	{
		this.preventCollider.enabled = false;
		GuideObjectiveUI.IsShow = false;
		GuideObjectiveUI.Instance = null;
		this.IsPause = false;
	}

	public void Initialize()
	{
		this.IsPause = false;
		GuideObjectiveUI.IsShow = true;
		GuideObjectiveUI.Instance = this;
		this.Next();
	}

	public void SetPrevent(bool isPrevent)
	{
		this.preventCollider.enabled = isPrevent;
	}

	/// <summary>
	/// The default of 200 matches the depth Show gives the spawned prefab; Next resets it before
	/// every step, so a depth set during one step does not carry into the next.
	/// </summary>
	public void SetDepth(int depth = 200)
	{
		this.panel.depth = depth;
	}

	public void Pause()
	{
		this.IsPause = true;
		if (this.command != null)
		{
			this.command.Pause();
		}
	}

	public void Resume()
	{
		this.IsPause = false;
		if (this.command != null)
		{
			this.command.Resume();
		}
	}

	/// <summary>
	/// Safe to repeat: hiding the command is null-guarded, and the object goes back to the resource
	/// manager only while it still counts as in use. Clearing IsShow makes the static Show and Hide
	/// skip an instance that has already ended.
	/// </summary>
	public void EndSequence()
	{
		if (this.command != null)
		{
			this.command.Hide();
		}
		this.command = null;
		Model.Instance.GuideObjModel.EndSequence();
		if (ResourceManager.IsContainsUsed(base.gameObject))
		{
			ResourceManager.Unspawn(base.gameObject);
		}
		GuideObjectiveUI.IsShow = false;
	}

	/// <summary>
	/// A null step from the model means no steps remain, so the whole sequence ends instead of a
	/// new command being built.
	/// </summary>
	private void Next()
	{
		if (this.command != null)
		{
			this.command.Hide();
		}
		this.command = null;
		DataModel.IObjectiveGuideSequence next = Model.Instance.GuideObjModel.Next;
		this.SetDepth(200);
		if (next == null)
		{
			this.EndSequence();
			return;
		}
		this.SetCommand(next.Command, next);
	}

	/// <summary>
	/// Maps a step's command type to a command bound to this UI's transform and the step's target
	/// value. The select_building, screen_transition, select_building_cell and select_soldier types
	/// need a target value and throw with the step's SequenceNo when it is missing; the other
	/// listed types accept a null target. An unlisted type also throws.
	/// </summary>
	private void SetCommand(Sisters.GuideCommand type, DataModel.IObjectiveGuideSequence info)
	{
		switch (type)
		{
		case Sisters.GuideCommand.select_building:
		{
			long? targetValue = info.TargetValue;
			if (!targetValue.HasValue)
			{
				throw new UnityEngine.UnityException("sequence must has target id..." + info.SequenceNo);
			}
			this.command = new GuideSelectBuildingCommand(base.transform, info.TargetValue);
			break;
		}
		case Sisters.GuideCommand.screen_transition:
		{
			long? targetValue = info.TargetValue;
			if (!targetValue.HasValue)
			{
				throw new UnityEngine.UnityException("sequence must has target id..." + info.SequenceNo);
			}
			this.command = new GuideScreenTransitionCommand(base.transform, info.TargetValue);
			break;
		}
		case Sisters.GuideCommand.select_enchant:
			this.command = new GuideSelectEnchantCommand(base.transform, info.TargetValue);
			break;
		case Sisters.GuideCommand.select_building_cell:
		{
			long? targetValue = info.TargetValue;
			if (!targetValue.HasValue)
			{
				throw new UnityEngine.UnityException("sequence must has target id..." + info.SequenceNo);
			}
			this.command = new GuideSelectBuildingCellCommand(base.transform, info.TargetValue);
			break;
		}
		case Sisters.GuideCommand.select_campaign_battle:
			this.command = new GuideSelectCampaignBattleCommand(base.transform, info.TargetValue);
			break;
		case Sisters.GuideCommand.select_deck_member:
			this.command = new GuideSelectDeckMemberCommand(base.transform, info.TargetValue);
			break;
		case Sisters.GuideCommand.select_evo_age:
			this.command = new GuideSelectAgeEvolveCommand(base.transform, info.TargetValue);
			break;
		case Sisters.GuideCommand.select_level_up:
			this.command = new GuideSelectLevelUpCommand(base.transform, info.TargetValue);
			break;
		case Sisters.GuideCommand.select_soldier:
		{
			long? targetValue = info.TargetValue;
			if (!targetValue.HasValue)
			{
				throw new UnityEngine.UnityException("sequence must has target id..." + info.SequenceNo);
			}
			this.command = new GuideSelectSoldierCommand(base.transform, info.TargetValue);
			break;
		}
		case Sisters.GuideCommand.select_training:
			this.command = new GuideSelectTrainingCommand(base.transform, info.TargetValue);
			break;
		default:
			throw new System.Exception("guide objective sequence command is null..." + info.SequenceNo);
		}
		// A command whose Validate returns false ends the whole sequence; it is not skipped in
		// favour of the next step.
		if (this.command == null || !this.command.Validate())
		{
			this.EndSequence();
		}
	}

	/// <summary>
	/// Ends any running guide, then starts the new objective's sequence in the model, and ends it
	/// at once when no steps remain. The UI is spawned only when the scene manager is idle and the
	/// home controller is active in Home, SelectBuilding or CtrlOther status. Otherwise the method
	/// returns with the model's sequence started but nothing shown.
	/// </summary>
	public static void Show(DataModel.IPersonObjective objective)
	{
		if (GuideObjectiveUI.Instance != null && GuideObjectiveUI.IsShow)
		{
			GuideObjectiveUI.Instance.EndSequence();
		}
		Model.Instance.GuideObjModel.StartSequence(objective);
		if (!Model.Instance.GuideObjModel.IsRemainSequence)
		{
			Model.Instance.GuideObjModel.EndSequence();
			return;
		}
		if (UISceneManager.Instance.State != UISceneManager.StateEnum.Idle)
		{
			return;
		}
		if (!(Game.ActiveCtrl is Home.HomeCtrl))
		{
			return;
		}
		if (Home.HomeCtrl.Instance.CurrentStatus != Home.HomeCtrl.Status.Home && Home.HomeCtrl.Instance.CurrentStatus != Home.HomeCtrl.Status.SelectBuilding && Home.HomeCtrl.Instance.CurrentStatus != Home.HomeCtrl.Status.CtrlOther)
		{
			return;
		}
		// Reuses the prefab if the resource manager already holds it; otherwise a synchronous load
		// request is queued so the Spawn below has it.
		if (!ResourceManager.ReserveIfContains("Prefabs/Common/UI/GuideObjective/GuideObjectiveUI", default(Daughters.LifeTimeEnum?)))
		{
			ResourceManager.AddLoadRequest("Prefabs/Common/UI/GuideObjective/GuideObjectiveUI", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
		}
		UnityEngine.GameObject gameObject = ResourceManager.Spawn("Prefabs/Common/UI/GuideObjective/GuideObjectiveUI", UISceneManager.Instance.Root.transform, Daughters.CategoryEnum.Home, true);
		NGUIToolsAOE.AdjustDepth(gameObject, 200);
		// Stretches the spawned UI's anchors to the UI root so it covers the whole screen.
		NGUIToolsAOE.SetUnifiedAnchorsToZero(gameObject.GetComponent<UIRect>(), NGUIToolsAOE.GetUIRoot().transform);
		gameObject.GetComponent<GuideObjectiveUI>().Initialize();
	}

	public static void Hide()
	{
		if (GuideObjectiveUI.Instance != null && GuideObjectiveUI.IsShow)
		{
			GuideObjectiveUI.Instance.EndSequence();
		}
	}

	/// <summary>
	/// Loads the guide prefab synchronously and queues an asynchronous load of the tutorial prefab
	/// only when it is not already held. Each load callback increments done, and callback runs once
	/// done reaches required. For example, with one queued load, done becomes 1, the test 1 &lt; 1
	/// fails, and callback runs.
	/// </summary>
	public static void ExecPreLoadCommand(System.Action callback)
	{
		int required = 0;
		int done = 0;
		System.Action<System.Type, string> loadCallback = delegate(System.Type t, string n)
		{
			if (++done < required || callback == null)
			{
				return;
			}
			callback();
		};
		System.Collections.Generic.List<System.Action> list = new System.Collections.Generic.List<System.Action>();
		if (!ResourceManager.ReserveIfContains("Prefabs/Common/UI/GuideObjective/GuideObjectiveUI", default(Daughters.LifeTimeEnum?)))
		{
			ResourceManager.AddLoadRequest("Prefabs/Common/UI/GuideObjective/GuideObjectiveUI", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
		}
		if (!ResourceManager.ReserveIfContains("Prefabs/Tutorial/tuto001/tuto001", default(Daughters.LifeTimeEnum?)))
		{
			list.Add(delegate
			{
				ResourceManager.AddLoadRequest("Prefabs/Tutorial/tuto001/tuto001", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, loadCallback);
			});
		}
		// The loads are collected first and started only after required holds their total, so a
		// load that completes inside its own request is checked against the full count.
		required = list.Count;
		list.ForEach(delegate(System.Action f)
		{
			f();
		});
	}
}
