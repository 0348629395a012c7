/*
 * Shows an icon sprite from the given atlas next to a text label, both set together by Setup.
 */
using UnityEngine;

//ヒーローのレベルアップ画面のスキル消費・退職画面のヒーロー強化素材アイテムのスロット表示

public class HeroSpentCell : MonoBehaviour
{
	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private UILabel text;

	public void Setup(UIAtlas atlas, string sicon, string swd)
	{
		this.icon.atlas = atlas;
		this.icon.spriteName = sicon;
		this.text.text = swd;
	}

}
