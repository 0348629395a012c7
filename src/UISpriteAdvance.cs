#region using directives
using UnityEngine;
#endregion

#region UISpriteAdvance
[AddComponentMenu("NGUI/AOE/UI/NGUI Sprite Advance")]
[ExecuteInEditMode]
public class UISpriteAdvance : UISprite
{
	#region Enumerations

	/// <summary>
	/// Set only through serialization here; the drawing code below does not read it.
	/// </summary>
	public enum Category
	{
		LevelUp, // used in popup level up
		HeroDetail, // used in hero stats popup
		Thumbnail, // used in lobby, quest, from collection thumbnail, collection popup, ...
		DeckHero, // used in deck in battle UI
		BeforeBattle, // used before battle for special characters
		Gacha, // used in gacha result and gacha results history
	}
	#endregion


	#region reference

	[SerializeField]
	[HideInInspector]
	protected UISpriteAdvance.Category category;

	[SerializeField]
	[HideInInspector]
	public string key;

	[SerializeField]
	[HideInInspector]
	protected int clipLeft;
	[SerializeField]
	[HideInInspector]
	protected int clipRight;
	[SerializeField]
	[HideInInspector]
	protected int clipTop;
	[SerializeField]
	[HideInInspector]
	protected int clipBottom;
	#endregion

	#region Draw methods

	/// <summary>
	/// Uses base geometry and colours but replaces every UV with a single clipped quad.
	/// </summary>
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		// Base OnFill does the Sliced stuff
		base.OnFill(verts, uvs, cols);
		Texture tex = this.mainTexture;
		// Clears the base UVs, so a Sliced sprite that produced more than four vertices is left
		// with fewer UVs than vertices.
		uvs.Release();
		Rect Coord = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
		// tex is read before the null check below, so a missing texture throws here.
		Coord = NGUIMath.ConvertToTexCoords(Coord, tex.width, tex.height);

		if (tex != null)
		{
			// Clip values are atlas pixels measured from the sprite's corner, e.g. clipLeft 8 in a
			// 1024 wide texture adds 8/1024.
			uvs.Add(new Vector2(Coord.x + (float) clipLeft / tex.width , Coord.y + (float) clipBottom / tex.height));
			uvs.Add(new Vector2(Coord.x + (float) clipLeft / tex.width , Coord.y + (float) clipTop / tex.height));
			uvs.Add(new Vector2(Coord.x + (float) clipRight / tex.width , Coord.y + (float) clipTop / tex.height));
			uvs.Add(new Vector2(Coord.x + (float) clipRight / tex.width , Coord.y + (float) clipBottom / tex.height));
		}
	}
	#endregion

}
#endregion
