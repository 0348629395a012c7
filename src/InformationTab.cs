using UnityEngine;

/// <summary>
/// A tab button of the information screen; a click shows the notices of its type.
/// </summary>
public class InformationTab : MonoBehaviour
{
	public enum Type
	{
		News,
		Management,
		Alliance,
	}

	[SerializeField] private Type type;

	public Type TabType { get { return type; } }

	public void OnClick()
	{
		var top = NGUITools.FindInParents<InformationTop>(gameObject);
		if (top != null) { top.Init(type); }
	}
}
