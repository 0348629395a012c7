/*
 * Emblem-selection screen. When it is unspawned, it commits the emblems viewed as read and sends a
 * configuration request only if the chosen emblem differs from the alliance's current one.
 */
using UnityEngine;

public class AllianceEmblemListCtrl : BasicAllianceListUI
{
  public override void OnUnspawn()
  {
    base.OnUnspawn();
    AllianceEmblemListContent content = this.GetContent<AllianceEmblemListContent>();
    content.CommitReadMark();
    // The server request is skipped when the selection is unchanged.
    if (Model.Instance.D.AllianceService.MyAlliance.CurrentEmblem.id == content.SelectEmblemId)
      return;
    // Only the emblem id argument is filled; every other setting is passed as null or an empty
    // nullable.
    Model.Instance.D.AllianceService.AllianceConfiguration(new System.Action(() => { }), new System.Action(AllianceProfileCtrl.OnNotInAlliance), new System.Action(AllianceProfileCtrl.OnNotMasterOfAlliance), null, null, null, true, null, null, new bool?(), new int?(content.SelectEmblemId), new int?());
  }

  public override UISceneAttributes Attributes
  {
    get
    {
      return UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
    }
  }

  public override void InitializeSet()
  {
    this.textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.CategoryEnum.Alliance);
  }
}
