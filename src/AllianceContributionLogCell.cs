/*
 * Fills one contribution-log row with the player's thumbnail, level and name, the four gifted
 * resource amounts and the alliance points gained. It highlights the row when the log belongs to
 * the current player.
 */
using DataModel;
using UnityEngine;

public class AllianceContributionLogCell : MonoBehaviour
{
  [SerializeField]
  private UISprite playerSprite;
  [SerializeField]
  private UILabel levelLabel;
  [SerializeField]
  private UILabel nameLabel;
  [SerializeField]
  private UILabel woodLabel;
  [SerializeField]
  private UILabel foodLabel;
  [SerializeField]
  private UILabel stoneLabel;
  [SerializeField]
  private UILabel goldLabel;
  [SerializeField]
  private UILabel alliancePointLabel;
  [SerializeField]
  private GameObject selfBg;

  public void Setup(IAllianceContributeLog log)
  {
    // The sprite's atlas and name are set inside the load callback, so the icon appears only once
    // the thumbnail load completes.
    LoadThumbnailHelper.Load(new System.Action(() =>
    {
      this.playerSprite.atlas = LoadThumbnailHelper.Get(log.Person.IconGraphic, Daughters.CategoryEnum.Alliance);
      this.playerSprite.spriteName = log.Person.IconGraphic;
    }), false, false);
    this.levelLabel.text = log.Person.Level.ToString();
    this.nameLabel.text = log.Person.Name;
    this.woodLabel.text = log.GiftResource.Wood.ToString();
    this.foodLabel.text = log.GiftResource.Food.ToString();
    this.stoneLabel.text = log.GiftResource.Stone.ToString();
    this.goldLabel.text = log.GiftResource.Gold.ToString();
    this.alliancePointLabel.text = log.GainAlliancePoint.ToString();
    // selfBg is shown only when the log's person ID equals the logged-in player's ID.
    this.selfBg.SetActive(log.Person.ID == Model.Instance.D.PlayerService.ID);
  }
}
