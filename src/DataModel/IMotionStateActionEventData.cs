namespace DataModel
{
    /// <summary>
    /// 状態遷移時のActionイベント情報。an action event holds only the common event data, so the
    /// interface adds no members; it marks the event as an action.
    /// </summary>
    public interface IMotionStateActionEventData
    {
    }
}
