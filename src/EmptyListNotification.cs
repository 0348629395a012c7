/*
 * Lays out a notice for an empty list: AdjustPositionAndDepth raises the panel's depth above a
 * reference widget and anchors it across the UI root or that widget. It then sets the caption,
 * looked up in the dictionary, and chooses one of two label layouts from a rough byte-size
 * estimate of the text. Short text gets a freely resizing label with the icon pulled left by half
 * the estimated width. Long text gets a fixed-width shrinking label. The encoder and the byte
 * limit are cached on the first call.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// リストUI空コンテンツに追加する通知コンポーネント
/// </summary>
public class EmptyListNotification : MonoBehaviour
{
	/// <summary>
	/// やや悦ばしく無いが、入る文字列のサイズから上限を思い描く。
	/// </summary>
	private const int MaxWidth = 480;

	/// <summary>
	/// 表示文字テキスト
	/// </summary>
	[SerializeField]
	private UILabel caption;

	/// <summary>
	/// アイコンスプライト
	/// </summary>
	[SerializeField]
	private UISprite icon;

	/// <summary>
	/// 付属物のコンテナ
	/// </summary>
	[SerializeField]
	private GameObject container;

	/// <summary>
	/// 拡張一時変数
	/// </summary>
	private Encoding enc;

	/// <summary>
	/// 拡張一時変数
	/// </summary>
	private int maxBytes = -1;

	/// <summary>
	/// 親ウィジェットの深さと、センタリングのセットアップ
	/// </summary>
	/// <param name="depthBase">深さ取得の基準UIRect</param>
	/// <param name="text">表示文字</param>
	/// <param name="isAnchorUIRoot">true:UIRoot false:depthで指定したウィジェット</param>
	public void AdjustPositionAndDepth(UIRect depthBase, string text = null, bool isAnchorUIRoot = true)
	{
		// 再調整
		this.transform.localScale = Vector3.one;
		UIPanel panel = this.GetComponent<UIPanel>();
		int baseDepth = depthBase is UIPanel ? (depthBase as UIPanel).depth : (depthBase as UIWidget).depth;
		// Offset that brings the panel to four above the reference depth; e.g. reference 10 and
		// panel 3 give 11, and 0 skips the adjust call.
		int relative = baseDepth + 4 - panel.depth;

		if (relative != 0)
		{
			NGUIToolsAOE.AdjustDepth(this.gameObject, relative);
		}

		// Anchor
		Transform anchor = isAnchorUIRoot ? NGUIToolsAOE.GetUIRoot().transform : depthBase.transform;
		List<NGUIToolsAOE.AnchorSetting> settings = new List<NGUIToolsAOE.AnchorSetting>
		{
			new NGUIToolsAOE.AnchorSetting(anchor, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
			new NGUIToolsAOE.AnchorSetting(anchor, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
			new NGUIToolsAOE.AnchorSetting(anchor, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Center, -62),
			new NGUIToolsAOE.AnchorSetting(anchor, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Center, 42),
		};

		NGUIToolsAOE.SetAnchors(panel, settings);

		// combine and label...
		string key = text ?? string.Empty;
		// Null or empty text leaves an empty caption; otherwise the mapped string is used, falling
		// back to the raw text when the lookup is empty.
		if (!string.IsNullOrEmpty(text))
		{
			string dic = DMUtility.GetDicMappedString(text);
			key = string.IsNullOrEmpty(dic) ? text : dic;
		}

		caption.text = key;

		// get bytes total length.
		if (enc == null)
		{
			enc = Encoding.UTF8;
		}

		int byteLength = enc.GetByteCount(key);

		// 文字サイズから最大を求める(全部が日本語なら1/3ぐらいじゃないかな～てあてずっぽう)
		if (maxBytes == -1)
		{
			// Computed once with integer division: fontSize 24 gives (480 / 24) * 3 = 60 bytes; a
			// later font change does not update it.
			maxBytes = (MaxWidth / caption.fontSize) * 3;
		}

		// 1語も文字のない文章中に英字しかないとき正しくならないが。大丈夫か。
		byteLength = byteLength == key.Length ? (int)(byteLength * 1.5f) : byteLength;

		// Text whose byte count equals its length is first weighted by 1.5, so 30 ASCII characters
		// count as 45 and center under a 60-byte limit, while 40 count as 60 and do not.
		bool isCenter = maxBytes > byteLength;

		Transform bottom = container.transform;
		List<NGUIToolsAOE.AnchorSetting> labelAndContainerSetting = new List<NGUIToolsAOE.AnchorSetting>();
		UILabel.Overflow of = UILabel.Overflow.ResizeFreely;

		if (isCenter)
		{
			labelAndContainerSetting.Add(new NGUIToolsAOE.AnchorSetting(icon.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Right, 20));
			labelAndContainerSetting.Add(new NGUIToolsAOE.AnchorSetting(null, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0));
			labelAndContainerSetting.Add(new NGUIToolsAOE.AnchorSetting(bottom, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0));
			labelAndContainerSetting.Add(new NGUIToolsAOE.AnchorSetting(bottom, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0));
		}
		else
		{
			labelAndContainerSetting.Add(new NGUIToolsAOE.AnchorSetting(icon.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Right, 20));
			// Label spans from 20 to 500 past the icon's right edge, a width of 480 matching
			// MaxWidth, and ShrinkContent fits longer text into it.
			labelAndContainerSetting.Add(new NGUIToolsAOE.AnchorSetting(icon.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 500));
			labelAndContainerSetting.Add(new NGUIToolsAOE.AnchorSetting(bottom, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0));
			labelAndContainerSetting.Add(new NGUIToolsAOE.AnchorSetting(bottom, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0));
			of = UILabel.Overflow.ShrinkContent;
		}

		// リサイズするラベルは必ずアンカーを記憶させること。大きさが変わるから。
		NGUIToolsAOE.SetAnchors(caption, labelAndContainerSetting);
		caption.overflowMethod = of;
		caption.MarkAsChanged();

		// ICON の 位置などコンテナで調整。
		icon.MarkAsChanged();
		Transform rto = icon.transform;
		Vector3 p = rto.localPosition;

		// Centered width assumes three bytes per glyph: 30 bytes at fontSize 24 give (30 / 3) * 24
		// = 240, so with a 40-wide icon p.x = -120 - 40 - 20 = -180.
		float width = isCenter ? (byteLength / 3) * caption.fontSize : MaxWidth;
		p.x = -(width / 2f) - icon.width - 20;

		rto.localPosition = p;
	}
}
