/*
 * Lists the titles the player owns and lets the player pick one. On showing, a sorted copy is
 * bound to a just-in-time list scrolled to the equipped title, or an empty-list notice is spawned
 * when nothing is owned. Tapping a cell runs TitleSetCommand through the loading indicator, which
 * updates the profile, closes this screen and passes the chosen title to the callback given in
 * Setup. On hiding, the cells and the notice are released and every listed title is marked read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Daughters;
using Sisters;

public class ProfileTitleList : UISceneNode {

  [SerializeField]
  private UIWidget depthBase;

  private GameObject blankListWarning;

  [SerializeField]
  private UIJITContent jitContent;

  private IList<PersonTitleMaster> titleList;

  private Action<PersonTitleMaster> selectedCallback;

  // ==========================================================================

  public override string Name {
    get {
      return "PROFILE_TITLE_SELECT_MAIN_TITLE";
    }
  }

  public override UISceneAttributes Attributes {
    get {
      var attributes = UISceneAttributes.ButtonBack | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
      // Resource display is added only when the scene root is the home scene.
      if (UISceneManager.Instance.Root.Name == UIHomeScene.HomeName) {
        attributes |= UISceneAttributes.ResourcesUI;
      }
      return attributes;
    }
  }

  // ==========================================================================

  protected override void Awake() {
    base.Awake();
    ResourceManager.EnsureCreation();
  }

  protected override void OnShowing() {
    base.OnShowing();
    titleList = Model.Instance.D.PlayerService.OwningTitles;
    // With no owned titles, no protocol is created and the notice is shown in place of the list.
    if (titleList.Count > 0) {
      SetUpJitContent();
    } else {
      blankListWarning = ResourceManager.Spawn("Prefabs/Common/UI/EmptyListNotification", transform, CategoryEnum.Profile);
      blankListWarning.GetComponent<EmptyListNotification>().AdjustPositionAndDepth(depthBase, Model.Instance.D.UIDicMapping.Get("TITLE_ERROR_LIST_BLANK"));
    }
  }

  protected override void OnHidden() {
    base.OnHidden();
    // Clearing proto after emptying the content means the next OnShowing must build a fresh
    // protocol.
    jitContent.Empty();
    jitContent.proto = null;
    // Every title that was listed is marked read on hiding, so new badges disappear the next time
    // the screen opens.
    if (titleList != null) {
      foreach (var title in titleList) {
        Model.Instance.D.PlayerService.SetTitleRead(title.id);
      }
    }
    titleList = null;
    if (blankListWarning != null) {
      ResourceManager.Unspawn(blankListWarning);
      blankListWarning = null;
    }
  }

  public void Setup(Action<PersonTitleMaster> selectedCallback) {
    this.selectedCallback = selectedCallback;
  }

  private void SetUpJitContent() {
    // A copy is sorted so the service's list keeps its own order. Grade is sorted descending, then
    // id ascending; for example, (grade 3, id 7), (grade 3, id 2) and (grade 1, id 1) become id 2,
    // id 7, id 1.
    var titleList = new List<PersonTitleMaster>(this.titleList);
    titleList.Sort(delegate(PersonTitleMaster a, PersonTitleMaster b) {
      var comp1 = b.grade.CompareTo(a.grade);
      if (comp1 == 0) {
        return a.id.CompareTo(b.id);
      }
      return comp1;
    });
    jitContent.proto = new ProfileTitleListProtocol(jitContent.transform, titleList, selectedCallback);
    // If the equipped title is not among the owned titles, the list starts at index 0.
    var loc = 0;
    foreach (var title in titleList) {
      if (title.id == Model.Instance.D.PlayerService.TitleID) {
        loc = titleList.IndexOf(title);
        break;
      }
    }
    jitContent.Populate(loc);
  }

  // ==========================================================================

  public class ProfileTitleListProtocol : JITContentProtocol {

    private Transform container;
    private IList<PersonTitleMaster> titleList;
    private Action<PersonTitleMaster> selectedCallback;

    // ------------------------------------------------------------------------

    public ProfileTitleListProtocol(Transform container, IList<PersonTitleMaster> titleList, Action<PersonTitleMaster> selectedCallback) {
      this.container = container;
      this.titleList = titleList;
      this.selectedCallback = selectedCallback;
    }

    // ------------------------------------------------------------------------

    public override UIWidget CellAt(int index) {
      if (index < 0 || Len <= index) {
        return null;
      }
      var instance = ResourceManager.Spawn("Prefabs/Profile/ProfileTitleCell", container, CategoryEnum.Profile);
      var title = titleList[index];
      // The new badge depends on read status at the time each cell is created.
      var isNew = !Model.Instance.D.PlayerService.IsTitleRead(title.id);
      instance.GetComponent<ProfileTitleCell>().Setup(title, isNew, OnCellTap);
      return instance.GetComponent<UIWidget>();
    }

    public override int Len {
      get {
        return this.titleList.Count;
      }
    }

    public override void Retire(UIWidget cell) {
      ResourceManager.Unspawn(cell.gameObject);
    }

    // ------------------------------------------------------------------------

    private void OnCellTap(PersonTitleMaster title) {
      var command = new TitleSetCommand(title, selectedCallback);
      UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, null);
    }
  }

  public class TitleSetCommand : ILoadingIndicatorCommand {
    private int count = 0;
    /// <summary>
    /// One request is expected, so the command finishes when the profile update answers.
    /// </summary>
    private int required = 1;

    private PersonTitleMaster title;
    private Action<PersonTitleMaster> onUpdated;

    public TitleSetCommand(PersonTitleMaster title, Action<PersonTitleMaster> onUpdated) {
      this.title = title;
      this.onUpdated = onUpdated;
    }

    public bool isDone {
      get {
        return required == count;
      }
    }

    public void Process() {
      // In the response, the command is first marked done, then the screen is removed, then the
      // callback receives the chosen title.
      Model.Instance.D.PlayerService.UpdateProfile(null, title.id, delegate {
        ++count;
        UISceneManager.Instance.RemoveScreen(false);
        onUpdated.Invoke(title);
      });
    }
  }
}
