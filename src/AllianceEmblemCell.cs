/*
 * Displays one emblem's graphic, name and description, plus a "new" badge for emblems not yet
 * read. The selected frame marks the emblem the alliance currently uses. A click passes the emblem
 * and the cell to OnSelectedClick, and the list provider sets that handler. Two private helpers
 * show an error dialog whose confirm button clears the alliance cache and returns to the root
 * scene.
 */
using DataModel;
using Sisters;
using System;
using UnityEngine;

public class AllianceEmblemCell : MonoBehaviour
{
  [SerializeField]
  private GameObject selectedFrame;
  [SerializeField]
  private GameObject newIcon;
  [SerializeField]
  private UILabel titleLabel;
  [SerializeField]
  private UISprite emblemSprite;
  [SerializeField]
  private UILabel description;
  private AllianceEmblemMaster currentEmblem;
  public System.Action<AllianceEmblemMaster, AllianceEmblemCell> OnSelectedClick;

  public void SetEmblemInfo(AllianceEmblemMaster emblem, bool isRead)
  {
    this.currentEmblem = emblem;
    this.emblemSprite.spriteName = emblem.graphic;
    this.description.text = emblem.Description;
    this.titleLabel.text = emblem.Name;
    // The badge is the inverse of isRead: unread emblems show the "new" icon.
    if (isRead)
      this.newIcon.SetActive(false);
    else
      this.newIcon.SetActive(true);
    // The frame reflects the alliance's saved emblem, not any pending selection. Later clicks
    // change it through the Selected setter.
    this.selectedFrame.SetActive(Model.Instance.D.AllianceService.MyAlliance.CurrentEmblem.id == this.currentEmblem.id);
  }

  public bool Selected
  {
    set
    {
      this.selectedFrame.SetActive(value);
    }
  }

  public void OnEmblemClicked()
  {
    // With no handler assigned, clicks are ignored.
    if (this.OnSelectedClick == null)
      return;
    this.OnSelectedClick(this.currentEmblem, this);
  }

  private void OnNotInAlliance()
  {
    UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES"), UICommonDialog.ButtonType.Positive, new System.Action<UICommonDialog.ButtonType>((UICommonDialog.ButtonType buttonType) =>
    {
      Model.Instance.D.AllianceService.ClearAllianceCache();
      UISceneManager.Instance.RemoveUntilRoot(true, false);
    }), true, null);
  }

  private void OnNotMasterOfAlliance()
  {
    UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_ERROR_DIALOG_NOT_LEADER_DES"), UICommonDialog.ButtonType.Positive, new System.Action<UICommonDialog.ButtonType>((UICommonDialog.ButtonType buttonType) =>
    {
      Model.Instance.D.AllianceService.ClearAllianceCache();
      UISceneManager.Instance.RemoveUntilRoot(true, false);
    }), true, null);
  }
}
