/*
 * Fills one row of an honor ranking list from a HonorRank entry and opens the ranked player's
 * profile when the row is clicked. Setup must run before OnCellClicked, which reads the stored
 * entry.
 */
using System;
using UnityEngine;
using Sisters;

public class HonorRankingCell : MonoBehaviour
{
	#region design

	[SerializeField]
	private UILabel playerLevel;
	[SerializeField]
	private UILabel playerName;
	[SerializeField]
	private UILabel gradePoint;
	[SerializeField]
	private UISprite danTierSprite;
	[SerializeField]
	private UISprite danTierIconSprite;
	[SerializeField]
	private UILabel rankInTierLabel;
	[SerializeField]
	private UIWidget tierWidget;
	[SerializeField]
	private UISmartGrid tierGrid;
	[SerializeField]
	private UISprite heroSprite;
	[SerializeField]
	private UISprite topThreeSprite;
	[SerializeField]
	private UILabel rankLevelLabel;
	[SerializeField]
	private UILabel rankLevelValue;
	[SerializeField]
	private UISprite myRankBg;
	[SerializeField]
	private TitleRibbon titleRibbon;

	// event
	public Action<int, OtherPerson> OnPersonSelected;

	#endregion

	private DataModel.HonorRank honorRank = null;

	public void Setup(DataModel.HonorRank honorRank, UIAtlas heroThumbAtlas)
	{
		// Ranks 1 to 3 replace the numeric rank with a medal sprite. A rank of 3 or less outside 1
		// to 3, such as 0, hides the number but leaves the sprite name unchanged.
		if (honorRank.Rank <= 3){
			rankLevelLabel.gameObject.SetActive(false);
			rankLevelValue.gameObject.SetActive(false);
			topThreeSprite.gameObject.SetActive(true);

			switch (honorRank.Rank){
			case 1:
				topThreeSprite.spriteName = "img-1st";
				break;
			case 2:
				topThreeSprite.spriteName = "img-2nd";
				break;
			case 3:
				topThreeSprite.spriteName = "img-3rd";
				break;
			default:
				break;
			}
		}else{
			topThreeSprite.gameObject.SetActive(false);
			rankLevelLabel.gameObject.SetActive(true);
			rankLevelValue.gameObject.SetActive(true);
			rankLevelValue.text = honorRank.Rank.ToString();
		}

		playerLevel.text = honorRank.Person.Level.ToString();
		playerName.text = honorRank.Person.Name;
		gradePoint.text = honorRank.Points.ToString();

		heroSprite.atlas = heroThumbAtlas;
		heroSprite.spriteName = honorRank.Person.IconGraphic;
		rankInTierLabel.text = honorRank.TierTitle;
		danTierSprite.spriteName = honorRank.TierType.ToSpriteName();
		danTierIconSprite.spriteName = honorRank.TierType.ToTierIconSpriteName();

		// The tier box width is the icon width plus the label width, e.g. 40 + 120 gives 160. The
		// grid is repositioned after the text and sprites have changed.
		int width = this.danTierIconSprite.width + this.rankInTierLabel.width;
		this.tierWidget.SetDimensions( width, this.danTierSprite.height );
		this.tierGrid.Reposition ();

		// The background is shown when the row's person ID matches the player service ID.
		if (Model.Instance.D.PlayerService.ID == honorRank.Person.ID)
		{
			myRankBg.color = new Color32(214, 219, 223, 255);
			myRankBg.gameObject.SetActive(true);
		}
		else
		{
			myRankBg.gameObject.SetActive(false);
		}

		titleRibbon.Setup ( honorRank.Person.Title, true );

		this.honorRank = honorRank;
	}

	public void OnCellClicked()
	{
		// The listener gets the row's ID and the person passed to the profile callback; with no
		// listener the callback does nothing.
		Profile.Show(honorRank.Person.ID, false, Profile.Mode.NORMAL, person =>
		{
			if (OnPersonSelected != null)
				OnPersonSelected(honorRank.Person.ID, person);
		});
	}
}
