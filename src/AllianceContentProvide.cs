/*
 * Base for alliance list providers that feed a just-in-time list view (UIJITContent) and show an
 * empty-list notification. Subclasses supply Len, the cell prefab path and a per-index binding.
 * CellAt spawns a cell under the list transform and hands it to that binding, and Retire unspawns
 * it. SetupListView registers the provider as the view's proto and empties the view, then either
 * populates it from StartIndex or shows the notification. Destroy unspawns the notification.
 */
using DataModel;
using UnityEngine;
using Daughters;

public abstract class AllianceContentProvide : JITContentProtocol
{
  protected int startIndex;
  private readonly UIRect emptyRoot;
  private readonly EmptyListNotification emptyNotification;

  public AllianceContentProvide(Transform root, UIJITContent listView)
  {
    this.ListView = listView;
    this.ListTransform = listView.transform;
    // The notification is spawned only when a subclass returns a non-empty ListEmptyKey. That
    // getter runs inside the base constructor, before any derived constructor body, so it must not
    // rely on derived state.
    if (string.IsNullOrEmpty(this.ListEmptyKey))
      return;
    this.emptyRoot = root.GetComponent<UIRect>();
    this.emptyNotification = ResourceManager.Spawn("Prefabs/Common/UI/EmptyListNotification", root, CategoryEnum.Alliance, false).GetComponent<EmptyListNotification>();
  }

  /// <summary>
  /// The default of 0 means a provider that doesn't override Len always shows as empty.
  /// </summary>
  public override int Len
  {
    get
    {
      return 0;
    }
  }

  public virtual int StartIndex
  {
    get
    {
      return this.startIndex;
    }
  }

  public abstract string Name { get; }

  protected UIJITContent ListView { get; private set; }

  protected Transform ListTransform { get; private set; }

  protected virtual string ListEmptyKey
  {
    get
    {
      return string.Empty;
    }
  }

  public abstract string CellPrefabPath { get; }

  public override UIWidget CellAt(int index)
  {
    // An index outside 0..Len-1 yields null instead of a spawned cell.
    if (-1 >= index || index >= this.Len)
      return null;
    GameObject cell = ResourceManager.Spawn(this.CellPrefabPath, this.ListTransform, CategoryEnum.Alliance, true);
    this.CellAt(index, cell);
    return cell.GetComponent<UIWidget>();
  }

  protected abstract void CellAt(int index, GameObject cell);

  public override void Retire(UIWidget cell)
  {
    ResourceManager.Unspawn(cell.gameObject);
  }

  public virtual void SetupListView()
  {
    this.ListView.proto = this;
    this.ListView.Empty();
    if (this.Len > 0)
    {
      if (this.emptyNotification != null && this.emptyNotification.gameObject.activeSelf)
        this.emptyNotification.gameObject.SetActive(false);
      // The centering offset is applied only when starting past index 0. startIndex is then reset
      // so the next setup opens at the top.
      this.ListView.Populate(this.StartIndex, this.StartIndex == 0 ? 0.0f : this.ListView.CenterOnStartIndexOffset, 0.0f);
      this.startIndex = 0;
    }
    else
    {
      // Without an empty key there is no notification, so an empty list shows nothing.
      if (!(this.emptyNotification != null))
        return;
      this.emptyNotification.AdjustPositionAndDepth(this.emptyRoot, this.ListEmptyKey, false);
      this.emptyNotification.gameObject.SetActive(true);
    }
  }

  public virtual void Destroy()
  {
    if (!(this.emptyNotification != null))
      return;
    ResourceManager.Unspawn(this.emptyNotification.gameObject);
  }
}
