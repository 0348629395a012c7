/// <summary>
/// Display stage of a screen or UI part that implements IState&lt;BasicUIState, T&gt;.
/// Undefined is 0, so a new object starts Undefined and its first Hidden still counts as a change.
/// </summary>
public enum BasicUIState
{
	Undefined,
	Hidden,
	Showing,
	Active,
	Hiding,
	/// <summary>
	/// The screen stays shown under a dialog that has finished popping in.
	/// </summary>
	DialogOnTop
}
