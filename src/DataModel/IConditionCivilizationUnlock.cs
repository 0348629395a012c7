namespace DataModel
{
    /// <summary>
    /// 文明解放条件。one condition that must hold before a civilization can be chosen; the unlock
    /// dialog only counts the conditions, so the interface has no members.
    /// </summary>
    public interface IConditionCivilizationUnlock
    {
    }
}
