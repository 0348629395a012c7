/*
 * Shows one help entry's text and optional image. Show turns the entry's image name into an
 * asset-bundle path and runs HelpDetailImageLoadingCommand until the texture is loaded or found
 * reserved. It then adds the screen and calls SetUp, which sets the resources-header flag, calls
 * ChangeState on the entry, and fills the label and image. Helper opens particular entries fetched
 * from their services.
 */
using UnityEngine;
using DataModel;
using Sisters;
using Daughters;
using Home;

public class HelpDetailScreen : UISceneNode
{
	#region FIELDS

	[SerializeField] UILabel descriptionLabel;

	[SerializeField] UITexture descriptionImage;

	[SerializeField] UIScrollViewMod descritionScroll;

	IHelpSmallCategory smallCategory;
	UISceneAttributes sceneAttributes =
		UISceneAttributes.ButtonClose |
		UISceneAttributes.WeakHeader |
		UISceneAttributes.WeakFrame;

	#endregion

	#region PROPERTIES

	/// <summary>
	/// Reads smallCategory, so SetUp must have run first. For example, help title "Help" and entry
	/// title "Arena" give "Help-Arena-".
	/// </summary>
	public override string Name
	{
		get
		{
			var helpTitle = Model.Instance.D.UIDicMapping.Get("HELP_HELP_MAIN_TITLE");
			return string.Format("{0}-{1}-", helpTitle, smallCategory.Title);
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return this.sceneAttributes;
		}
	}
	#endregion

	#region METHODS

	void SetUp(IHelpSmallCategory smallCategory, string imagePath, bool isResUI = true)
	{
		// Adds or strips ResourcesUI on this instance's own attribute set, so Attributes reflects
		// the latest SetUp call.
		if (isResUI)
		{
			this.sceneAttributes |= UISceneAttributes.ResourcesUI;
		}
		else
		{
			this.sceneAttributes &= ~(UISceneAttributes.ResourcesUI);
		}

		this.smallCategory = smallCategory;
		this.smallCategory.ChangeState();
		descriptionLabel.text = smallCategory.Description;
		// A null or empty path hides the image. Otherwise the image is shown and sized to the
		// texture's width and height.
		if (string.IsNullOrEmpty(imagePath))
		{
			descriptionImage.mainTexture = null;
			descriptionImage.gameObject.SetActive(false);
		}
		else
		{
			var texture = LoadTextureHelper.Get(imagePath, CategoryEnum.Help);

			descriptionImage.gameObject.SetActive(true);
			descriptionImage.mainTexture = texture;
			descriptionImage.UpdateAnchors();
			descriptionImage.width = texture.width;
			descriptionImage.height = texture.height;
		}
		// Resets the scroll to match the content pivot: a top-left pivot has offset (0, 1), giving
		// drag amounts (0, 0).
		Vector2 pivotOffset = NGUIMath.GetPivotOffset(descritionScroll.contentPivot);
		descritionScroll.SetDragAmount(pivotOffset.x, 1f - pivotOffset.y, false);
	}

	public static void Show(IHelpSmallCategory smallCategory, bool isResUI = true)
	{
		string imagePath = null;
		if (!string.IsNullOrEmpty(smallCategory.Image))
		{
			imagePath = DMUtility.AssetBundlePathOf("ui-helpimages.unity3d", smallCategory.Image);
		}
		HelpDetailImageLoadingCommand command =
			new HelpDetailImageLoadingCommand(imagePath);
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(
			command,
			() =>
			{
				UISceneManager.Instance.AddScreen(
					"Prefabs/Help/HelpDetail",
					CategoryEnum.Help,
					go =>
					{
						go.GetComponent<HelpDetailScreen>().SetUp(smallCategory, imagePath, isResUI);
					});
			},
			true
		);
	}

	#endregion

	#region HELPER

	/// <summary>
	/// Dominance and arena help pass false to leave out the resources header, while technology
	/// reset keeps the default true.
	/// </summary>
	public static class Helper
	{
		public static void ShowDominanceInfo()
		{
			IDominance dom = Model.Instance.D.DominanceService.Dominance;
			IHelpSmallCategory smallCategory = dom.HelpSmallCategory;
			HelpDetailScreen.Show(smallCategory, false);
		}

		public static void ShowArenaInfo()
		{
			IHelpSmallCategory smallCategory = Model.Instance.D.HelpService.GetSmallCategoyByHelpType(DirectHelpType.arena);
			HelpDetailScreen.Show(smallCategory, false);
		}

		public static void ShowTechnologyResetInfo()
		{
			IHelpSmallCategory smallCategory = Model.Instance.D.HelpService.GetSmallCategoyByHelpType(DirectHelpType.technology_reset);
			HelpDetailScreen.Show(smallCategory);
		}
	}

	#endregion

	#region IMAGE LOADER COMMAND

	public class HelpDetailImageLoadingCommand : ILoadingIndicatorCommand
	{
		private int count;
		private int required;
		string imagePath;

		public HelpDetailImageLoadingCommand(string imagePath)
		{
			this.imagePath = imagePath;
		}

		public bool isDone
		{
			get
			{
				return this.required == this.count;
			}
		}

		public void Process()
		{
			// Without a path, required stays 0 and isDone is already true. A texture already
			// reserved likewise adds nothing. Otherwise isDone waits for the load callback to
			// raise count to required.
			if (string.IsNullOrEmpty(this.imagePath))
			{
				return;
			}

			if (!ResourceManager.ReserveIfContains(imagePath, null))
			{
				this.required++;
				LoadTextureHelper.Load(
					imagePath,
					() =>
					{
						count++;
					});
			}
		}
	}

	#endregion
}
