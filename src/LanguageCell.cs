/*
 * A single row in the language selection list. Setup stores the row's language and index, shows
 * that language's name, and keeps a callback. A tap does not highlight the row itself.
 * OnLanguageCellSelected only reports the row's index to that callback, so the owner decides which
 * rows get SelectCell or UnselectCell.
 */
using Sisters;
using System;
using UnityEngine;

/// <summary>
/// ローカライズ語設定ダイアログの各言語が記述されるCellに貼り付けるクラス。
/// </summary>
public class LanguageCell : MonoBehaviour {
	#region Serialized Fields
	[SerializeField] private UILabelAOE languageLabelAOE;
	[SerializeField] private GameObject selectedEffect;
	#endregion

	#region Properties
	public int Index {
		get { return index; }
	}
	public LanguageCode Language {
		get { return language; }
	}
	#endregion

	#region Private Fields
	private Action<int> onContentCellSelected;
	private LanguageCode language;
	private int index;
	#endregion

	#region Public Methods
	/// <summary>
	/// ロード時に初期化を行うメソッド
	/// </summary>
	/// <param name="language">設定の言語</param>
	/// <param name="index">選択されているCellのIndex</param>
	public void Setup(LanguageCode language, int index, Action<int> onContentCellSelected) {
		this.language = language;
		this.index = index;
		this.onContentCellSelected = onContentCellSelected;
		// The displayed name comes from LanguageSelectDialog.GetLanguageName, not from the
		// language code itself.
		languageLabelAOE.Label.text = LanguageSelectDialog.GetLanguageName(language);
	}

	/// <summary>
	/// 自身を選択状態にするメソッド
	/// </summary>
	public void SelectCell() {
		// The selected look combines a dark brown font with the effect object. UnselectCell
		// reverts both together.
		languageLabelAOE.FontColor = UILabelAOE.FontColorType.DarkBrown;
		selectedEffect.SetActive(true);
	}

	/// <summary>
	/// 自身を非選択状態にするメソッド
	/// </summary>
	public void UnselectCell() {
		languageLabelAOE.FontColor = UILabelAOE.FontColorType.Default;
		selectedEffect.SetActive(false);
	}

	/// <summary>
	/// UITouchEventScripterにて押された自身を選択状態にするメソッド
	/// </summary>
	public void OnLanguageCellSelected() {
		// Before Setup has run there is no callback, so a tap does nothing.
		if (onContentCellSelected != null) {
			onContentCellSelected(index);
		}
	}
	#endregion
}
