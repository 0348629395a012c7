/// <summary>
/// Common base of every IState&lt;T, U&gt;, so objects with a status can be held without their type
/// arguments.
/// </summary>
public interface IStateBase
{
}
