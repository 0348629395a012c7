/*
 * Header row for the probability list. It sets the header text and sizes the row's widget to
 * basicHeight, adding marginTop when asked, which the hero-list header does.
 */
using UnityEngine;

public class SecretBoxProbabilityHeader : MonoBehaviour
{
	[SerializeField] private UILabel label;
	[SerializeField] private int basicHeight;
	[SerializeField] private int marginTop;

	public void Setup(string text, bool isEnableMargin = false)
	{
		// テキスト設定
		label.text = text;

		// 高さ調整
		int height = this.basicHeight;
		if (isEnableMargin)
		{
			height += this.marginTop;
		}
		// With basicHeight 40 and marginTop 20, a header with the margin is 60 tall and one
		// without it is 40.
		this.GetComponent<UIWidget>().height = height;
	}
}
