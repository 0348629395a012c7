/*
 * Holds the queue of guide steps for one objective. StartSequence replaces the queue with the list
 * the objective service returns, Next hands out steps one at a time, and EndSequence drops the
 * queue.
 */
using System.Collections.Generic;
using DataModel;

public class GuideObjectiveModel
{
  private Queue<IObjectiveGuideSequence> sequence = null;

  public GuideObjectiveModel()
  {
  }

  public bool IsRemainSequence
  {
    get
    {
      return sequence != null && sequence.Count > 0;
    }
  }

  /// <summary>
  /// Each read dequeues, so reading Next twice consumes two steps; it returns null when none
  /// remain.
  /// </summary>
  public IObjectiveGuideSequence Next
  {
    get
    {
      if (IsRemainSequence)
      {
        var next = sequence.Dequeue();
        return next;
      }
      else
      {
        return null;
      }
    }
  }

  public void StartSequence(IPersonObjective objective)
  {
    IList<IObjectiveGuideSequence> list = Model.Instance.D.ObjectiveService.GetSequenceList(objective);
    // A null or empty list ends any running sequence instead of leaving the old steps queued.
    if (list == null || list.Count == 0)
    {
      EndSequence();
    }
    else
    {
      sequence = new Queue<IObjectiveGuideSequence>(list);
    }
  }

  public void EndSequence()
  {
    if (this.sequence == null)
    {
      return;
    }
    this.sequence.Clear();
    this.sequence = null;
  }
}
