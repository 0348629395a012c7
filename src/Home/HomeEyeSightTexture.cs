/*
 * Builds a point-filtered square mask texture at Start and puts it on this object's material,
 * leaving a centered map square clear and darkening the margin around it. Start scales the object
 * so each texel spans one tile of TILE_LENGTH, turns and places it, and derives the margins.
 * SetEyeSight then fills every texel and uploads the result.
 */
using UnityEngine;

namespace Home
{
	/// <summary>
	/// 視界範囲を可視化するクラス
	/// </summary>
	class HomeEyeSightTexture : MonoBehaviour
	{
		Texture2D maskTexture;
		
		[SerializeField]
		int textureSize = 62;
		
		[SerializeField]
		int mapSize = 38;

		[SerializeField]
		float lastAlpha = 5.0f;
		
		[SerializeField]
		float firstAlpha = 0.1f;
		
		[SerializeField]
		private Vector3 pos = new Vector3(115, -3.5f, 115);
		
		private int xMargin;
		private int yMargin;
		
		private readonly Color pixelColor = new Color(0, 0, 0, 0);
		
		// Use this for initialization
		void Start ()
		{
			// With the defaults, (62 - 38) / 2 gives a 12-texel margin on each side of a 38-texel
			// map square.
			xMargin = (textureSize - mapSize) /2;
			yMargin = (textureSize - mapSize) /2;
			
			var xScale = textureSize * Home.Util.TILE_LENGTH;
			var yScale = textureSize * Home.Util.TILE_LENGTH;
			transform.localScale = new Vector3 (xScale, yScale, 1);
			
			transform.rotation = Quaternion.Euler(90 * Vector3.right);
			transform.localPosition = pos;
			
			maskTexture = new Texture2D (textureSize, textureSize);
			maskTexture.filterMode = FilterMode.Point;
			
			SetEyeSight ();
		}
		
		private void SetEyeSight()
		{
			for (int y = 0; y < textureSize; y++) {
				for (int x = 0; x < textureSize; x++) {
					if (x < xMargin || x >= textureSize - xMargin || y < (yMargin)|| y >= (textureSize - yMargin)) {
						// マップの4辺から連続的に暗くする処理
						var lrPos = x > xMargin ? textureSize - x - 1 : x;
						var udPos = y > yMargin ? textureSize - y - 1 : y;
						var divNumber = lrPos < udPos ? xMargin : yMargin;
						var targetPos = lrPos < udPos ? lrPos : udPos;
						// Lerp clamps t and Clamp01 caps alpha at 1, so with the defaults a target
						// of 0 gives 5 and then 1, a target of 10 gives about 0.92, and a target
						// of 11 about 0.51.
						var alpha = Mathf.Clamp01(Mathf.Lerp(lastAlpha, firstAlpha, (float)targetPos / divNumber));

						maskTexture.SetPixel(x, y, new Color(0, 0, 0, alpha));
					} else {
						maskTexture.SetPixel(x, y, pixelColor);
					}
				}
			}
			maskTexture.Apply();
			renderer.material.mainTexture = maskTexture;
		}
	}
}
