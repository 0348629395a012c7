using UnityEngine;
using System;


/// <summary>
/// Sprite UI Widget Base.
/// Sprite used to interpolate linearly between 2 sprites, will need to be modified if need to use other interpolation methods.
/// </summary>
public class UIDoubleSprite : UIBasicSprite
{
	#region Shader property names
	// All the property names in the shader being used.
	private const string ShaderPropTexA = "_TexA"; // sprite A texture.
	private const string ShaderPropTexB = "_TexB"; // sprite B texture.
	private const string ShaderPropTexBUV = "_TexBUV"; // sprite B uv in the A texture space
	private const string ShaderPropColor = "_Color"; // sprite picked color
	#endregion

	#region Serialized atlas A and sprite A definition
	// the first atlas, when emptied will be interpreted as using the old sprite/single sprite mode.
	[SerializeField]
	[HideInInspector]
	private UIAtlas mAtlasA;

    // sprite name for A
    [SerializeField]
    [HideInInspector]
    private string mSpriteNameA;

    // cached sprite of A
    [NonSerialized]
    protected UISpriteData mSpriteA;

    // cached sprite set status of A
    [NonSerialized]
    private bool mSpriteASet;

	#endregion
	#region Serialized atlas B and sprite B definition
	// second atlas, if emptied it will only display Sprite A or revert to the single sprite mode.
	[SerializeField]
	[HideInInspector]
	private UIAtlas mAtlasB;

    // sprite name for B
    [SerializeField]
    [HideInInspector]
    private string mSpriteNameB;

    // cached sprite of B
    [NonSerialized]
    protected UISpriteData mSpriteB;

    // cached sprite set status of B
    [NonSerialized]
    private bool mSpriteBSet;
	#endregion

	#region Temporary values holding shader properties until changed
	

	// material reference
	[SerializeField]
    private Material mMaterial;

	// temporary color
	private Color spriteColor = Color.white;
	#endregion

	#region Colors per quad vertices

	/// <summary>
	/// array of colors for each vertex per quad.
	/// </summary>
	private static readonly Color32[] fillColor = new Color32[]
    {
        new Color32(0, 0, 0, 255),
        new Color32(0,255, 0, 255),
        new Color32(255,255, 0, 255),
        new Color32(255, 0, 0, 255)
    };
    #endregion
    #region Serialized property accessor for sprite A and B

    /// <summary>
    /// Atlas used to draw the sprite.
    /// </summary>

    public UIAtlas atlasA
    {
        get
        {
            return mAtlasA;
        }
        set
        {
            // Removing first lets the panel rebuild its draw call against the new atlas;
            // value.texture is read unguarded, so a null atlas throws here.
            if (mAtlasA != value)
            {
                RemoveFromPanel();
				mAtlasA = value;
                mMaterial.SetTexture(ShaderPropTexA, value.texture);
                mSpriteASet = false;
                mSpriteA = null;

				// Automatically choose the first sprite
				if (string.IsNullOrEmpty(mSpriteNameA) && mAtlasA != null && mAtlasA.spriteList.Count > 0)
				{
					// SetAtlasSpriteA already sets mSpriteNameA; the later assignment repeats it
					// and leaves the name equal to the first sprite's.
					SetAtlasSpriteA(mAtlasA.spriteList[0]);
					mSpriteNameA = mSpriteA.name;
				}

				// Clearing and restoring the name leaves it unchanged; only MarkAsChanged below
				// has an effect, forcing the geometry to rebuild.
				if (!string.IsNullOrEmpty(mSpriteNameA))
                {
                    string sprite = mSpriteNameA;
                    mSpriteNameA = string.Empty;
                    mSpriteNameA = sprite;
                    MarkAsChanged();
                }
			}
        }
    }

    /// <summary>
    /// Sprite name A.
    /// </summary>
    public string spriteNameA
    {
        get
        {
            return mSpriteNameA;
        }
        set
        {
            // Null and empty both clear sprite A; clearing an already empty name returns early so
            // no rebuild is requested.
            if (String.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(mSpriteNameA))
                {
                    return;
                }
                mSpriteNameA = string.Empty;
                mSpriteA = null;
                mChanged = true;
                mSpriteASet = false;
            }
            else if (mSpriteNameA != value)
            {
                mSpriteNameA = value;
                mSpriteA = null;
                mChanged = true;
                mSpriteASet = false;
            }
        }
    }

    public UIAtlas atlasB
    {
        get
        {
            return mAtlasB;
        }
        set
        {
            // Same sequence as atlasA, but a null value clears the shader texture.
            if (mAtlasB != value)
            {
                RemoveFromPanel();
                mAtlasB = value;
                mMaterial.SetTexture(ShaderPropTexB, value != null ? value.texture : null);
                mSpriteBSet = false;
                mSpriteB = null;

                // Automatically choose the first sprite
                if (string.IsNullOrEmpty(mSpriteNameB) && mAtlasB != null && mAtlasB.spriteList.Count > 0)
                {
                    SetAtlasSpriteB(mAtlasB.spriteList[0]);
                    mSpriteNameB = mSpriteB.name;
                }

                if (!string.IsNullOrEmpty(mSpriteNameB))
                {
                    string sprite = mSpriteNameB;
                    mSpriteNameB = string.Empty;
                    mSpriteNameB = sprite;
                    MarkAsChanged();
                }
            }
        }
    }

    /// <summary>
    /// Sprite name B.
    /// </summary>
    public string spriteNameB
    {
        get
        {
            return mSpriteNameB;
        }
        set
        {
            if (String.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(mSpriteNameB))
                {
                    return;
                }
                mSpriteNameB = string.Empty;
                mSpriteB = null;
                mChanged = true;
                mSpriteBSet = false;
            }
            else if (mSpriteNameB != value)
            {
                mSpriteNameB = value;
                mSpriteB = null;
                mChanged = true;
                mSpriteBSet = false;
            }
        }
    }
    #endregion
    #region drawing dimensions
    /// <summary>
    /// Drawing dimensions of sprite A.
    /// </summary>
    public Vector4 drawingDimensionsA
	{
		get
		{
			Vector2 pv = pivotOffset;

			float x0 = -pv.x * mWidth;
			float y0 = -pv.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;

			// Padding trims the quad only when a sprite is found and the type is not Tiled;
			// otherwise the full widget rectangle is used.
			if (GetAtlasSpriteA() != null && mType != Type.Tiled)
			{
				int padLeft = mSpriteA.paddingLeft;
				int padBottom = mSpriteA.paddingBottom;
				int padRight = mSpriteA.paddingRight;
				int padTop = mSpriteA.paddingTop;

				int w = mSpriteA.width + padLeft + padRight;
				int h = mSpriteA.height + padBottom + padTop;
				float invW = 1f;
				float invH = 1f;

				// Odd padded sizes get one extra pixel right or top, matching MakePixelPerfect,
				// which rounds widget sizes up to even numbers.
				if (w > 0 && h > 0 && (mType == Type.Simple || mType == Type.Filled))
				{
					if ((w & 1) != 0) ++padRight;
					if ((h & 1) != 0) ++padTop;
					// Scale from atlas pixels to widget units, e.g. a 50 px padded sprite in a 100
					// wide widget gives invW 2, so 3 px padding trims 6.
					invW = 1f / w * mWidth;
					invH = 1f / h * mHeight;
				}

				// Under a horizontal flip the left and right padding trade sides.
				if (mFlip == Flip.Horizontally || mFlip == Flip.Both)
				{
					x0 += padRight * invW;
					x1 -= padLeft * invW;
				}
				else
				{
					x0 += padLeft * invW;
					x1 -= padRight * invW;
				}

				if (mFlip == Flip.Vertically || mFlip == Flip.Both)
				{
					y0 += padTop * invH;
					y1 -= padBottom * invH;
				}
				else
				{
					y0 += padBottom * invH;
					y1 -= padTop * invH;
				}
			}
            // Border in widget units; with no atlas A there is no border, so the draw region lerps
            // over the whole rectangle.
            Vector4 br = mAtlasA != null ? borderA * pixelSizeA : Vector4.zero;
			float px0 = br.x + br.z;
			float py0 = br.y + br.w;

			// mDrawRegion holds 0..1 fractions; the border sum is kept out of the lerp range so
			// cropping never shrinks below the border.
			float clampX0 = Mathf.Lerp(x0, x1 - px0, mDrawRegion.x);
			float clampY0 = Mathf.Lerp(y0, y1 - py0, mDrawRegion.y);
			float clampX1 = Mathf.Lerp(x0 + px0, x1, mDrawRegion.z);
			float clampY1 = Mathf.Lerp(y0 + py0, y1, mDrawRegion.w);


			return new Vector4(clampX0, clampY0, clampX1, clampY1);
		}
	}
    #endregion
    #region serialized border
    /// <summary>
    /// Sprite's border (set via sprite import).
    /// </summary>
    public Vector4 borderA
    {
        get
        {
            UISpriteData sp = GetAtlasSpriteA();
            if (sp == null) return base.border;
            return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
        }
    }
    #endregion
    #region pixel size
    /// <summary>
    /// Size in pixels.
    /// </summary>
    public float pixelSizeA
    {
        get
        {
            return mAtlasA != null ? mAtlasA.pixelSize : 1f;
        }
    }

    #endregion
    #region sprite material set from our shader
    /// <summary>
    /// Material using the double sprite shader.
    /// </summary>

    public override Material material
    {
        get
        {
            return mMaterial;
        }
        set
        {
            mMaterial = value;
        }
    }

	#endregion
	#region convenience properties

    /// <summary>
    /// Both sprites must resolve; MakePixelPerfect does nothing otherwise.
    /// </summary>
    public bool isValid
    {
        get
        {
            return GetAtlasSpriteA() != null && (GetAtlasSpriteB() != null);
        }
    }

    #endregion
    #region ChangeColor
    /// <summary>
    /// change the color without changing the alpha component
    /// </summary>
    /// <param name="changeColor">color value, ignore alpha</param>
    public void ChangeColor(Color changeColor)
    {
        // RGB comes from the caller while alpha is taken from finalAlpha, so fades set elsewhere
        // survive a colour change.
        spriteColor.r = changeColor.r;
        spriteColor.g = changeColor.g;
        spriteColor.b = changeColor.b;
		// make sure to keep the same alpha
		spriteColor.a = finalAlpha;
        // NGUI draws with the draw call's own material copy, so both it and mMaterial are set to
        // keep them in step.
        if (mMaterial != null)
        {
            // update the draw call's dynamic material if it is assigned (due to the way NGUI batch renderer is implemented)
            if (drawCall != null)
            { drawCall.dynamicMaterial.SetColor(ShaderPropColor, spriteColor); }
            mMaterial.SetColor(ShaderPropColor, spriteColor);
        }
    }

    #endregion
    #region OnFill method for mesh building
    /// <summary>
    /// Fill the geometry fill stream.
    /// </summary>
    /// <param name="verts">vertices list to add vertex coordinates to</param>
    /// <param name="uvs">a list to add corresponding uv coordinates to</param>
    /// <param name="cols">a list to add corresponding color values to</param>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        bool filledA = false;
        // Ensure we have atlas and sprite
        if ((mAtlasA != null) && (GetAtlasSpriteA() != null))
        {
            // texture dimensions
            Texture tex = mAtlasA.spriteMaterial.mainTexture;

            // Ensure we have a sprite
            if (mSpriteA == null)
            {
                // Cache A
                mSpriteA = mAtlasA.GetSprite(spriteNameA);
            }

            // Any exit here adds no vertices, UVs or colours, so A's quad is drawn only when its
            // sprite and texture both exist.
            if (mSpriteA == null)
            {
                return;
            }


            if (tex == null)
            {
                return;
            }

            // Update texture coordinates from sprite section coordinates
            // mSpriteA.x,mSpriteA.y is the top left corner (based on graphic software actually showing png image)
            Rect tempRect = new Rect(mSpriteA.x, mSpriteA.y, mSpriteA.width, mSpriteA.height);

            // Pixel rect to 0..1 UVs; NGUI flips Y here because atlas coordinates start at the
            // top.
            tempRect = NGUIMath.ConvertToTexCoords(tempRect, tex.width, tex.height);

            // mesh dimensions
            Vector4 tempDimA = drawingDimensionsA;
            // mesh texture coordinates
            Vector4 tempDrawUVA = new Vector4(tempRect.xMin, tempRect.yMin, tempRect.xMax, tempRect.yMax);
            // Corner order is bottom-left, top-left, top-right, bottom-right; the UVs and colours
            // below must follow the same order.
            verts.Add(new Vector3(tempDimA.x, tempDimA.y));
            verts.Add(new Vector3(tempDimA.x, tempDimA.w));
            verts.Add(new Vector3(tempDimA.z, tempDimA.w));
            verts.Add(new Vector3(tempDimA.z, tempDimA.y));
            
            uvs.Add(new Vector2(tempDrawUVA.x, tempDrawUVA.y));
            uvs.Add(new Vector2(tempDrawUVA.x, tempDrawUVA.w));
            uvs.Add(new Vector2(tempDrawUVA.z, tempDrawUVA.w));
            uvs.Add(new Vector2(tempDrawUVA.z, tempDrawUVA.y));
            filledA = true;

            // With A alone, four white colours keep one colour per vertex so the mesh lists stay
            // the same length.
            if (GetAtlasSpriteB() == null)
            {
                for (int i = 0; i < 4; ++i)
                {
                    cols.Add(Color.white);
                }
            }

        }

        // these parameters are different for each sprite
        Vector4 tempDrawUVB = Vector4.one;

        // This block adds colours only; B's quad reuses A's vertices, and B's placement goes to
        // the shader as a UV rectangle.
        if (filledA && (mAtlasB != null) && (GetAtlasSpriteB() != null))
        {
            // texture dimensions
            Texture tex = mAtlasB.spriteMaterial.mainTexture;

            // Ensure we have a sprite
            if (mSpriteB == null)
            {
                // Cache B
                mSpriteB = mAtlasB.GetSprite(spriteNameB);
            }

            if ((mSpriteB != null) && (tex != null))
            {

                // calculate padding on atlas A if it's defined
                float paddingA_Left = 0f, paddingA_Bottom = 0f, paddingA_Right = 0f, paddingA_Top = 0f;
                // A's padding, rounded as in drawingDimensionsA, is taken as a share of A's padded
                // size and scaled to B's size in B's atlas pixels, so B is cropped to A's visible area.
                if (mSpriteA != null)
                {
                    paddingA_Left = mSpriteA.paddingLeft;
                    paddingA_Bottom = mSpriteA.paddingBottom;
                    paddingA_Right = mSpriteA.paddingRight;
                    paddingA_Top = mSpriteA.paddingTop;

                    int w = mSpriteA.width + (int)paddingA_Left + (int)paddingA_Right;
                    int h = mSpriteA.height + (int)paddingA_Bottom + (int)paddingA_Top;

                    float invW = 1f;
                    float invH = 1f;

                    if (w > 0 && h > 0 && (mType == Type.Simple || mType == Type.Filled))
                    {
                        if ((w & 1) != 0) ++paddingA_Right;
                        if ((h & 1) != 0) ++paddingA_Top;
                        invW = 1f / w * mSpriteB.width;
                        invH = 1f / h * mSpriteB.height;
                    }

                    paddingA_Left *= invW;
                    paddingA_Right *= invW;
                    paddingA_Top *= invH;
                    paddingA_Bottom *= invH;
                }


                // actually need to take account A's offsets and padding
                // Update texture coordinates from sprite section coordinates
                // mSpriteB.x,mSpriteB.y is the top left corner in positive Y axis (based on graphic software actually showing png image)
                // paddingA should be in pixels so we need to multiply
                Rect tempRect = new Rect(mSpriteB.x + paddingA_Left, mSpriteB.y + paddingA_Top,
                                        mSpriteB.width - (paddingA_Left+paddingA_Right), 
                                        mSpriteB.height - (paddingA_Top+paddingA_Bottom));
                // B's UV rect is cropped inward by A's padding, keeping both sprites lined up on
                // A's trimmed quad.
                tempRect = NGUIMath.ConvertToTexCoords(tempRect, tex.width, tex.height);

                // we now transform mSprite(B) to mSpriteA's UV space
                // multiply by (1-paddingA) not implemented as it would be redundant.
                float uvWidthB = tempRect.xMax - tempRect.xMin;
                // tempDrawUVB packs origin and size (x, y, width, height), not min and max like
                // A's UVs.
                float uvHeightB = tempRect.yMax - tempRect.yMin;
                // mesh texture coordinates
                tempDrawUVB = new Vector4(tempRect.xMin, tempRect.yMin, uvWidthB, uvHeightB);

                // uses other mesh dimensions and texture coordinates
                cols.Add(fillColor[0]);
                cols.Add(fillColor[1]);
                cols.Add(fillColor[2]);
                cols.Add(fillColor[3]);
            }
        }

        // Set the alpha of the temp spriteColor
		spriteColor.a = finalAlpha;
        // While using dynamic material, modify the value for the dynamic material.
        if (mMaterial != null)
        {
            if (drawCall != null)
            {
                drawCall.dynamicMaterial.SetColor(ShaderPropColor, spriteColor);
                drawCall.dynamicMaterial.SetVector(ShaderPropTexBUV, tempDrawUVB);
            }
            // set the property of the material
            mMaterial.SetColor(ShaderPropColor, spriteColor);
            mMaterial.SetVector(ShaderPropTexBUV, tempDrawUVB);
        }
    }
    #endregion
    #region Atlas / Sprite and Sprite definition get and set methods
    public UISpriteData GetAtlasSpriteA()
    {
        // Until the flag is set the cache counts as stale and is always looked up again.
        if (!mSpriteASet)
        {
            mSpriteA = null;
        }

        if (mSpriteA == null && mAtlasA != null)
        {
            // Retrieve the sprite by this name
            if (!String.IsNullOrEmpty(mSpriteNameA))
            {
                UISpriteData sprtA = mAtlasA.GetSprite(mSpriteNameA);

                // An unknown name returns null at once and does not fall back to the first sprite.
                if (sprtA == null) { return null; }

                // Cache the atlas sprite
                SetAtlasSpriteA(sprtA);
            }

            // If the sprite still wasn't found, just use the 1st one
            if (mSpriteA == null && mAtlasA.spriteList.Count > 0)
            {
                UISpriteData sprtA = mAtlasA.spriteList[0];

                if (sprtA == null) { return null; }

                // Cache the atlas sprite
                SetAtlasSpriteA(sprtA);

                if (mSpriteA == null)
                {
                    Debug.LogError(mAtlasA.name + " seems to have a null sprite!");
                    return null;
                }

                mSpriteNameA = mSpriteA.name;
            }
        }
        return mSpriteA;
    }

    public UISpriteData GetAtlasSpriteB()
    {
        // Same lookup rules as GetAtlasSpriteA, applied to atlas B.
        if (!mSpriteBSet)
        {
            mSpriteB = null;
        }

        if (mSpriteB == null && mAtlasB != null)
        {
            // Retrieve the sprite by this name
            if (!String.IsNullOrEmpty(mSpriteNameB))
            {
                UISpriteData sprtB = mAtlasB.GetSprite(mSpriteNameB);

                if (sprtB == null) { return null; }

                // Cache the atlas sprite
                SetAtlasSpriteB(sprtB);
            }

            // If the sprite still wasn't found, just use the 1st one
            if (mSpriteB == null && mAtlasB.spriteList.Count > 0)
            {
                UISpriteData sprtB = mAtlasB.spriteList[0];

                if (sprtB == null) { return null; }

                // Cache the atlas sprite
                SetAtlasSpriteB(sprtB);

                if (mSpriteB == null)
                {
                    Debug.LogError(mAtlasB.name + " seems to have a null sprite!");
                    return null;
                }

                mSpriteNameB = mSpriteB.name;
            }
        }
        return mSpriteB;
    }
    #endregion
    #region Make Pixel Perfect
    /// <summary>
    /// adjust the size of the sprite to ensure pixel perfect drawing
    /// </summary>
    public override void MakePixelPerfect()
	{
        if (!isValid) { return; } 

		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;

        // adjust A size first
		UISpriteData sp;

        if (mAtlasA == null ) return;

        sp = GetAtlasSpriteA();
        
        if (sp == null) return;
        

        Texture texA = mAtlasA.texture;
        if (texA == null) return;

        // Sliced or tiled sprites with borders keep their size; others take the padded pixel size,
        // rounded up to an even number.
        if (mType == Type.Simple || mType == Type.Filled || !sp.hasBorder)
		{

			if (texA != null)
			{
				int x = Mathf.RoundToInt(pixelSize * (sp.width + sp.paddingLeft + sp.paddingRight));
				int y = Mathf.RoundToInt(pixelSize * (sp.height + sp.paddingTop + sp.paddingBottom));

				// Even sizes keep a centred pivot on whole pixels, e.g. 51 becomes 52.
				if ((x & 1) == 1) ++x;
				if ((y & 1) == 1) ++y;

				width = x;
				height = y;
			}
        }

        // adjust sprite B next
        if (mAtlasB == null) return;

        sp = GetAtlasSpriteB();

        if (sp == null) return;
        
        Texture texB = mAtlasB.texture;
        if (texB == null) return;

        // B is sized after A, so when both qualify B's size replaces A's.
        if (mType == Type.Simple || mType == Type.Filled || !sp.hasBorder)
        {

            if (texB != null)
            {
                int x = Mathf.RoundToInt(pixelSize * (sp.width + sp.paddingLeft + sp.paddingRight));
                int y = Mathf.RoundToInt(pixelSize * (sp.height + sp.paddingTop + sp.paddingBottom));

                if ((x & 1) == 1) ++x;
                if ((y & 1) == 1) ++y;

                width = x;
                height = y;
            }
        }

    }
    #endregion

    #region OnUpdate() reinitialize values on changed
    /// <summary>
    /// Reset the cached sprites when something changed.
    /// </summary>

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // The flags become true while the caches are cleared, so the next GetAtlasSprite call
        // looks both sprites up by name again.
        if (mChanged || (!mSpriteASet) || (!mSpriteBSet))
        {
            mSpriteASet = true;
            mSpriteBSet = true;
            mSpriteA = null;
            mSpriteB = null;
            mChanged = true;
        }
    }
    #endregion
    #region Set Atlas Sprite methods
    /// <summary>
    /// Mark as changed so the geometry is updated. Sets the sprite and texture.
    /// </summary>

    protected void SetAtlasSpriteA(UISpriteData sp)
    {
        mChanged = true;
        mSpriteASet = true;

        if (sp != null)
        {
            mSpriteA = sp;
            mSpriteNameA = mSpriteA.name;
        }
        else
        {
            // On null the stored name is taken from the previous sprite, if any, before the cache
            // is cleared.
            mSpriteNameA = mSpriteA != null ? mSpriteA.name : string.Empty;
            mSpriteA = sp;
        }
    }

    /// <summary>
    /// Mark as changed so the geometry is updated. Sets the sprite and texture.
    /// </summary>

    protected void SetAtlasSpriteB(UISpriteData sp)
    {
        mChanged = true;
        mSpriteBSet = true;

        if (sp != null)
        {
            mSpriteB = sp;
            mSpriteNameB = mSpriteB.name;
        }
        else
        {
            // Same null handling as SetAtlasSpriteA.
            mSpriteNameB = mSpriteB != null ? mSpriteB.name : string.Empty;
            mSpriteB = sp;
        }
    }
    #endregion
    #region Custom Helper Method
    /// <summary>
    /// Helper method to refresh the material atlases.
    /// </summary>
    [ContextMenu("Update Material Textures")]
	public void UpdateMaterialTextures()
	{
        // update textures for material from A
        if (GetAtlasSpriteA() != null && drawCall != null)
        {
            drawCall.dynamicMaterial.SetTexture(ShaderPropTexA, mAtlasA.texture);
        }

        // update textures for material from B
        if (GetAtlasSpriteB() != null && drawCall != null)
		{
            drawCall.dynamicMaterial.SetTexture(ShaderPropTexB, mAtlasB.texture);
		}

		MarkAsChanged();
	}
    #endregion
} 
