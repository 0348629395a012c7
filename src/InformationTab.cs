using UnityEngine;

/// <summary>
/// Tab of the information screen. News lists operation news with their titles; Management lists
/// the other notices, and is the tab the home screen's info button opens.
/// </summary>
public class InformationTab : MonoBehaviour
{
	public enum Type
	{
		News,
		Management
	}
}
