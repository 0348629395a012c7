using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Daughters;
using Home;

public class CopyrightScreen : UISceneNode
{
	#region SERIALIZED FIELDS

	[SerializeField]
	private UIPanelMod panel;

	[SerializeField]
	private UIJITContent jitContent;

	#endregion

	#region FIELDS

	/// <summary>
	/// Passed with a newline separator to DMUtility.SplitLongTextIntoChunks, so one long license
	/// body becomes several rows instead of a single label.
	/// </summary>
	private const int TextChunkSize = 1000;

	private static readonly string CopyrightAndroidKey = "oss_android";
	private static readonly string CopyrightIosKey = "oss_ios";

	/// <summary>
	/// Set by the first SetupJitContent call, so later activations keep the existing list instead
	/// of rebuilding it.
	/// </summary>
	private bool isInit;
	private List<CopyrightDescription> copyrightDescriptions;

	#endregion

	#region PROPERTIES

	public override string Name
	{
		get
		{
			return "HELP_COPYRIGHT_MAIN_TITLE";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.ButtonClose |
					UISceneAttributes.ResourcesUI |
					UISceneAttributes.WeakHeader |
					UISceneAttributes.WeakFrame;
		}
	}

	#endregion

	#region METHODS

	public static void Show()
	{
		var command = new PreloadCommand();
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(
			command,
			() =>
			{
				UISceneManager.Instance.AddScreen(
					"prefabs/Help/Copyright",
					new TransitionFade(),
					CategoryEnum.Help,
					obj =>
					{
						var copyrightScreen = obj.GetComponent<CopyrightScreen>();
						copyrightScreen.SetUp();
					});
			}
		);
	}

	#endregion

	protected override void OnActive()
	{
		base.OnActive();

		if (this.isInit)
		{
			return;
		}

		SetupJitContent();
	}

	void SetUp()
	{
		var copyrightListAsset = ResourceManager.Get<TextAsset>(
			"Text/Copyright/CopyrightList",
			CategoryEnum.Help
		);
		var jsonReader = new AOEJsonReader(copyrightListAsset.text);

		// Only the Android key's title list is read. Each title is also the JSON key of its
		// license body, and a missing body reads as an empty string.
		var copyrightTitleList = jsonReader.GetStringList(CopyrightAndroidKey);

		this.copyrightDescriptions = new List<CopyrightDescription>();

		for (var i = 0; i < copyrightTitleList.Count; ++i)
		{
			var title = copyrightTitleList[i].ToString();
			var descriptionChunks = DMUtility.SplitLongTextIntoChunks(
				jsonReader.GetString(title, string.Empty),
				TextChunkSize,
				'\n'
			);

			// Example: a body split into 3 chunks yields (title, c0, false), (empty, c1, false),
			// (empty, c2, true). Only the first row shows the title, and only the last gets the
			// extra bottom margin.
			for (var j = 0; j < descriptionChunks.Count; ++j)
			{
				var isLast = j == (descriptionChunks.Count - 1);
				var titleSplit = j == 0 ? title : string.Empty;
				this.copyrightDescriptions.Add(new CopyrightDescription(titleSplit, descriptionChunks[j], isLast));
			}
		}
	}

	void SetupJitContent()
	{
		if (!this.isInit)
		{
			this.isInit = true;
		}

		// The clip width is the panel's view width truncated to int, and every spawned cell is set
		// to that width.
		this.jitContent.proto = new TermsTextListProtocol(
			this.copyrightDescriptions,
			jitContent.gameObject,
			(int)panel.GetViewSize().x
		);
		this.jitContent.Populate(0, 0, 0);
	}

	/// <summary>
	/// JITコンテントプロトコル
	/// </summary>
	public class TermsTextListProtocol : JITContentProtocol
	{
		#region FIELDS

		IList<CopyrightDescription> textList;
		GameObject listRoot;
		Transform listTransform;
		int clipWidth;

		#endregion

		#region CONSTRUCTOR

		public TermsTextListProtocol(
			IList<CopyrightDescription> list,
			GameObject parent,
			int width
		)
		{
			this.textList = list;
			this.listRoot = parent;
			this.clipWidth = width;
			this.listTransform = this.listRoot.transform;
		}

		#endregion

		#region PROPERTIES

		public override int Len
		{
			get
			{
				return this.textList.Count;
			}
		}

		#endregion

		#region METHODS

		/// <summary>
		/// An index below zero or above the count returns null. An index equal to the count yields
		/// the fixed license cell, and any smaller index yields a text cell built from that entry.
		/// </summary>
		public override UIWidget CellAt(int index)
		{
			if (index > this.textList.Count || index < 0)
			{
				return null;
			}

			if (index >= this.textList.Count)
			{
				var resource = ResourceManager.Spawn(
					"Prefabs/Help/FixedLicense",
					listTransform,
					CategoryEnum.Help
				);
				var licenseTextureCell = resource.GetComponent<UIWidget>();
				licenseTextureCell.width = clipWidth;

				return licenseTextureCell;
			}

			var cellInstance = ResourceManager.Spawn(
				"Prefabs/Help/CopyrightCell",
				listTransform,
				CategoryEnum.Help
			);
			var copyrightCell = cellInstance.GetComponent<CopyrightCell>();
			copyrightCell.SetUp(this.textList[index].Title, this.textList[index].Description, this.textList[index].IsLast);

			var cell = copyrightCell.GetComponent<UIWidget>();
			cell.width = clipWidth;

			return cell;
		}

		/// <summary>
		/// Hands the cell's GameObject back to ResourceManager, the counterpart of the Spawn calls
		/// in CellAt.
		/// </summary>
		public override void Retire(UIWidget cell)
		{
			ResourceManager.Unspawn(cell.cachedGameObject);
		}

		#endregion
	}

	#region PRELOAD COMMAND

	/// <summary>
	/// Counts only the loads it actually starts, because a resource already present is reserved
	/// instead. If both are present, required stays 0 and isDone is true at once. If one must load,
	/// required is 1 and isDone turns true when its callback raises done to 1.
	/// </summary>
	private class PreloadCommand : ILoadingIndicatorCommand
	{
		private int required;
		private int done;

		public bool isDone
		{
			get
			{
				return this.done == this.required;
			}
		}

		public void Process()
		{
			if (!ResourceManager.ReserveIfContains("prefabs/Help/Copyright", null))
			{
				this.required++;
				ResourceManager.AddLoadRequest(
					"prefabs/Help/Copyright",
					PriorityEnum.Synchronous,
					LifeTimeEnum.OnLevelChange,
					(type, name) =>
					{
						this.done++;
					}
				);
			}

			if (!ResourceManager.ReserveIfContains("Text/Copyright/CopyrightList", null))
			{
				this.required++;
				ResourceManager.AddLoadRequest<TextAsset>(
					"Text/Copyright/CopyrightList",
					PriorityEnum.Synchronous,
					LifeTimeEnum.OnLevelChange,
					(type, name) =>
					{
						this.done++;
					}
				);
			}
		}
	}

	#endregion

	#region DATA

	/// <summary>
	/// One row of the list: Title is empty on every chunk after a license's first, and IsLast marks
	/// the final chunk.
	/// </summary>
	public struct CopyrightDescription
	{
		public string Title;
		public string Description;
		public bool IsLast;

		public CopyrightDescription(string title, string description, bool isLast = false)
		{
			this.Title = title;
			this.Description = description;
			this.IsLast = isLast;
		}
	}

	#endregion
}
