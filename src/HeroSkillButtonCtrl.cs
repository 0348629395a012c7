/*
 * Shows one hero skill's icon on a button and forwards clicks to a callback given in Setup. Before
 * Setup, or with a null callback, clicks do nothing.
 */
using System;
using DataModel;
using UnityEngine;

public class HeroSkillButtonCtrl : MonoBehaviour
{
	#region InspectorSerializedField
	[SerializeField] UISprite skillIcon;
	#endregion

	#region private members
	private Action onButtonClickCallback;
	#endregion

	#region NGUI delegate method
	public void OnButtonClick()
	{
		if (this.onButtonClickCallback != null)
		{
			this.onButtonClickCallback();
		}
	}
	#endregion

	/// <summary>
	/// ボタンにスキルアイコン画像とクリック時コールバックを登録する.
	/// </summary>
	/// <param name="skill">スキル.</param>
	/// <param name="onButtonClickCallback">クリック時コールバック.</param>
	public void Setup(Skill skill, Action onButtonClickCallback)
	{
		this.onButtonClickCallback = onButtonClickCallback;
		this.skillIcon.spriteName = DMUtility.SkillIconName(skill);
	}
}
