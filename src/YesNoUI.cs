/*
 * Yes/no button pair. Callers set the actions with SetYesNoCallback, and the buttons invoke them
 * through OnYesButton and OnNoButton. The other methods toggle the enabled state and the
 * horizontal spacing.
 */
using System;
using UnityEngine;

public class YesNoUI : MonoBehaviour
{
	public enum ButtonDistance
	{
		normal,
		far
	}

	private const float YES_NO_BUTTON_DISTANCE_NORMAL = 80f;
	private const float YES_NO_BUTTON_DISTANCE_FAR = 112f;

	[SerializeField]
	private UIButtonAOE yesButton;

	[SerializeField]
	private UIButtonAOE noButton;

	private Action actionForYes;
	private Action actionForNo;

	/// <param name="aDoYes">callback for yes button</param>
	/// <param name="aDoNo">callback for no button</param>
	public void SetYesNoCallback(Action aDoYes, Action aDoNo)
	{
		// Either action may be null, in which case its button handler does nothing.
		actionForYes = aDoYes;
		actionForNo = aDoNo;
	}
	
	public void OnYesButton()
	{
		if(actionForYes != null)
		{
			actionForYes();
		}
	}
	
	public void OnNoButton()
	{
		if(actionForNo != null)
		{
			actionForNo();
		}
	}

	public void SetEnableButton(bool enableYesButton, bool enableNoButton)
	{
		// Brightness is set immediately along with isEnabled so the look matches the state at
		// once.
		yesButton.isEnabled = enableYesButton;
		noButton.isEnabled = enableNoButton;
		yesButton.SetBrightnessImmediate(enableYesButton);
		noButton.SetBrightnessImmediate(enableNoButton);
	}
	
	public void SetYesNoButtonDistance(ButtonDistance distance)
	{
		// The yes button goes to +x and the no button to -x, 112 from center for far and 80 for
		// any other value.
		if(distance == ButtonDistance.far)
		{
			// The x value comes from the constant, and y and z are kept from the current localPosition.
			this.yesButton.transform.localPosition = new Vector3(YES_NO_BUTTON_DISTANCE_FAR, this.yesButton.transform.localPosition.y, this.yesButton.transform.localPosition.z);
			this.noButton.transform.localPosition = new Vector3(-YES_NO_BUTTON_DISTANCE_FAR, this.noButton.transform.localPosition.y, this.noButton.transform.localPosition.z);
		}
		else
		{
			this.yesButton.transform.localPosition = new Vector3(YES_NO_BUTTON_DISTANCE_NORMAL, this.yesButton.transform.localPosition.y, this.yesButton.transform.localPosition.z);
			this.noButton.transform.localPosition = new Vector3(-YES_NO_BUTTON_DISTANCE_NORMAL, this.noButton.transform.localPosition.y, this.noButton.transform.localPosition.z);
		}
	}
}
