/*
 * Per-widget flag read by UIButtonAnimation; unchecked widgets keep their own color.
 */
using UnityEngine;

public class UIButtonAnimationParam : MonoBehaviour
{
	[SerializeField]
	private bool isAcceptColorEffect;

	public bool IsAcceptColorEffect {
		get {
			return isAcceptColorEffect;
		}
	}
}
