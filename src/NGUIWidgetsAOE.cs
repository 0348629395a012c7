/*
 * Custom NGUI widgets: a sprite and a texture drawn through a two-texture mask material, a texture
 * whose UVs are cropped by a per-key trimming rect, and a background texture anchored to keep a
 * fixed aspect ratio. Both mask widgets build a four-vertex quad themselves and tag its corners
 * with vertex colors, red 255 on the right corners and green 255 on the top ones. UITextureAdvance
 * reads its crop from HeroTrimming by key and category, and the mask texture subclass reuses that
 * crop.
 */
using UnityEngine;

[ExecuteInEditMode, AddComponentMenu("NGUI/AOE/UI/Sprite Mask")]
public class UISpriteMask : UISprite {
    /// <summary>
    /// Outside the editor it is loaded from Resources on first use when unassigned; in the editor
    /// it stays whatever was assigned.
    /// </summary>
    public Material customMaterial;
    
    /// <summary>
    /// Makes NGUI draw this sprite with CustomMaterial instead of the atlas material.
    /// </summary>
    public override Material material {
        get {
            return CustomMaterial;
        }
    }
    
    public Material CustomMaterial {
        get {
            if (!Application.isEditor && customMaterial == null)
                customMaterial = Resources.Load("UI/Material/TwoTextureMask") as Material;
            
            return customMaterial;
        }
    }
    
    public Texture2D Mask {
        get {
            // The getter tests the field, not CustomMaterial, so reading Mask never triggers the
            // load.
            return customMaterial ? CustomMaterial.GetTexture("_Mask") as Texture2D : null;
        }
        
        set {
            // The setter goes through CustomMaterial, so assigning a mask can load the material;
            // the texture is written only when it differs.
            if (value != CustomMaterial.GetTexture("_Mask")) {
                CustomMaterial.SetTexture("_Mask", value);
            }
        }
    }
    
    protected override void OnUpdate ()
    {
        base.OnUpdate ();
        // Keeps the material's _MainTex equal to the atlas texture whenever the widget is marked
        // changed.
        if ( mChanged == true && atlas != null )
        {
            Texture tex = CustomMaterial.GetTexture("_MainTex");
            if( tex != atlas.texture )
            {
                CustomMaterial.SetTexture("_MainTex", atlas.texture);
            }
        }
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex = mainTexture;
        if (tex != null)
        {
            // The sprite lookup is cached in mSprite; an unknown name draws nothing.
            if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
            if (mSprite == null) return;

            Rect outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
            // Example: a 64x64 sprite at (0,0) with 8-pixel borders gives inner (8,8,48,48); both
            // rects are then converted to 0-1 texture coordinates.
            Rect inner = new Rect(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
                mSprite.width - mSprite.borderLeft - mSprite.borderRight,
                mSprite.height - mSprite.borderBottom - mSprite.borderTop);

            outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
            inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);

            // Only Simple sprites get the mask corner colors; other types use the base Fill.
            if (type == Type.Simple)
            {
                
                NewSimpleFill(verts, uvs, cols, outer, inner);
            }
            else Fill(verts, uvs, cols, outer, inner);
        }
    }
    
    private Vector4 drawingUV(Rect outer, Rect inner)
    {
        // Returns (xMin,yMin,xMax,yMax) with the ends swapped on each flipped axis; Horizontally
        // puts xMax first, so left vertices sample the right edge.
        switch (mFlip)
        {
            case Flip.Horizontally: return new Vector4(outer.xMax, outer.yMin, outer.xMin, outer.yMax);
            case Flip.Vertically: return new Vector4(outer.xMin, outer.yMax, outer.xMax, outer.yMin);
            case Flip.Both: return new Vector4(outer.xMax, outer.yMax, outer.xMin, outer.yMin);
            default: return new Vector4(outer.xMin, outer.yMin, outer.xMax, outer.yMax);
        }
    }
    
    protected void NewSimpleFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer, Rect inner)
    {
        Vector4 dr = drawingDimensions;
        Vector4 uv = drawingUV(outer, inner);
        
        // Order is left-bottom, left-top, right-top, right-bottom; UVs and colors are added in the
        // same order.
        verts.Add(new Vector3(dr.x, dr.y));
        verts.Add(new Vector3(dr.x, dr.w));
        verts.Add(new Vector3(dr.z, dr.w));
        verts.Add(new Vector3(dr.z, dr.y));
        
        uvs.Add(new Vector2(uv.x, uv.y));
        uvs.Add(new Vector2(uv.x, uv.w));
        uvs.Add(new Vector2(uv.z, uv.w));
        uvs.Add(new Vector2(uv.z, uv.y));
        
        cols.Add(new Color32(0, 0, 0, 0));
        cols.Add(new Color32(0, 255, 0, 0));
        cols.Add(new Color32(255, 255, 0, 0));
        cols.Add(new Color32(255, 0, 0, 0));
    }
}

[AddComponentMenu("NGUI/AOE/UI/NGUI Texture Advance"), ExecuteInEditMode]
public class UITextureAdvance : UITexture
{
    /// <summary>
    /// The category name is passed as a string to HeroTrimming.Get, so renaming a value changes
    /// which trimming rect is found.
    /// </summary>
    public enum Type : int
    {
        LevelUp,
        HeroDetail,
        DeckHero,
        BeforeBattle,
        CutIn
    }
    
    public bool Flip = false;
    [SerializeField] private string key;
    [SerializeField] protected Type category;
    /// <summary>
    /// Crop edges in texture pixels, filled by OnKeyChanged and serialized though hidden in the
    /// inspector.
    /// </summary>
    [HideInInspector, SerializeField] protected int clipLeft;
    [HideInInspector, SerializeField] protected int clipRight;
    [HideInInspector, SerializeField] protected int clipTop;
    [HideInInspector, SerializeField] protected int clipBottom;
    
    public Type Category {
        get {
            return category;
        }
        
        set {
            // Both setters recompute the crop only when the value changes.
            if (value != category) {
                category = value;
                OnKeyChanged();
            }
        }
    }
    
    public string Key {
        get {
            return key;
        }
        
        set {
            if ( value != key ) {
                key = value;
                OnKeyChanged();
            }
        }
    }
    
    [ContextMenu("UpdateTrimming")]
    public void OnKeyChanged()
    {
        // A null or empty key, or a key HeroTrimming does not have, leaves the previous clip
        // values in place.
        if ( string.IsNullOrEmpty(key) == false ) {
            try {
                var rect = HeroTrimming.Get(key, category.ToString());
                var sprite = this;
                if ( sprite != null ) {
                    clipLeft = (int)rect.xMin;
                    clipRight = (int)rect.xMax;
                    // Converts the rect's y from top-down to bottom-up: texture height 1024 with
                    // yMin 100 and yMax 600 gives clipTop 924 and clipBottom 424.
                    clipTop = sprite.mainTexture.height - (int)rect.yMin; 
                    clipBottom = sprite.mainTexture.height - (int)rect.yMax;
                    mChanged = true;
                }
            }catch(System.Collections.Generic.KeyNotFoundException){}    
        }
    }

    public override void OnFill( BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols )
    {
        Texture tex = mainTexture;
        // The base fill supplies the vertices and colors; its UVs are then discarded and replaced
        // by the four cropped ones.
        base.OnFill(verts, uvs, cols);
        if ( tex != null ) {
            float left, right;
            // Flip swaps the left and right crop edges, mirroring the image horizontally.
            if( Flip ) {
                left = clipRight;
                right= clipLeft;
            } else {
                left = clipLeft;
                right= clipRight;
            }
            uvs.Clear();
            // Example: width 1024, clipLeft 256, clipRight 768 and uvRect.x 0 give u from 0.25 to
            // 0.75; uvRect's offset is added, not scaled.
            uvs.Add( new Vector2( uvRect.x + left / tex.width,  uvRect.y + clipBottom / (float)tex.height ) );
            uvs.Add( new Vector2( uvRect.x + left / tex.width,  uvRect.y + clipTop / (float)tex.height ) );
            uvs.Add( new Vector2( uvRect.x + right / tex.width, uvRect.y + clipTop / (float)tex.height ) );
            uvs.Add( new Vector2( uvRect.x + right / tex.width, uvRect.y + clipBottom / (float)tex.height ) );
        }
    }
}

public class UITextureAdvanceMask : UITextureAdvance
{
    /// <summary>
    /// This field, not the base Flip, is the one this class's OnFill reads.
    /// </summary>
    public bool Flip = false;
    
    public  Texture2D Mask {
        get {
            // Uses the material set in OnEnable; with no material, get returns null and set does
            // nothing.
            return material ? material.GetTexture("_Mask") as Texture2D : null;
        }
        
        set {
            if (material != null && value != material.GetTexture("_Mask")) {
                material.SetTexture("_Mask", value);
            }
        }
    }
    
    /// <summary>
    /// Builds the whole quad itself: the same cropped UVs as UITextureAdvance plus the same corner
    /// colors as UISpriteMask.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex = mainTexture;
        if (tex != null)
        {
            float left, right;
            if( Flip ) {
                left = clipRight;
                right= clipLeft;
            } else {
                left = clipLeft;
                right= clipRight;
            }
            Vector4 dr = drawingDimensions;
            verts.Add(new Vector3(dr.x, dr.y));
            verts.Add(new Vector3(dr.x, dr.w));
            verts.Add(new Vector3(dr.z, dr.w));
            verts.Add(new Vector3(dr.z, dr.y));
            
            cols.Add(new Color32(0, 0, 0, 0));
            cols.Add(new Color32(0, 255, 0, 0));
            cols.Add(new Color32(255, 255, 0, 0));
            cols.Add(new Color32(255, 0, 0, 0));
            
            uvs.Add( new Vector2(uvRect.x + left / tex.width,   uvRect.y + clipBottom / (float)tex.height));
            uvs.Add( new Vector2(uvRect.x + left / tex.width,   uvRect.y + clipTop / (float)tex.height));
            uvs.Add( new Vector2(uvRect.x + right / tex.width,  uvRect.y + clipTop / (float)tex.height));
            uvs.Add( new Vector2(uvRect.x + right / tex.width,  uvRect.y + clipBottom / (float)tex.height));
        }
    }
    
    #region ignore Daughters
    protected override void OnEnable()
    {
        base.OnEnable();
        // The request is synchronous, so the Get on the next line can return the material within
        // this same call.
        ResourceManager.AddLoadRequest<Material>("UI/Material/TwoTextureMask", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
        material = ResourceManager.Get<Material>("UI/Material/TwoTextureMask", Daughters.CategoryEnum.Default);
    }
    #endregion
}

[ExecuteInEditMode, AddComponentMenu("NGUI/AOE/UI/UITextureBackground")]
public class UITextureBackground : UITexture
{
    /// <summary>
    /// Widget whose size drives the layout; OnStart falls back to the parent transform when it is
    /// unset.
    /// </summary>
    [SerializeField] private Transform root;
    /// <summary>
    /// Design size of the texture, used only for its aspect ratio of about 1.506.
    /// </summary>
    [UnityEngine.SerializeField] private int texWidth = 1024;
    [UnityEngine.SerializeField] private int texHeight = 680;
    
    private float width;
    private float height;
    
    public void Compute ()
    {
        if (root == null)
        {
            return;
        }
        
        aspectRatio = texWidth / (float)texHeight;
        var screenAspectRatio = width / height;
        // Example: a 960x720 root (1.333) anchors top and bottom and lets width follow height,
        // overflowing the sides; a 1280x720 root (1.778) anchors left, right and top and lets
        // height follow width, overflowing the bottom. The remaining sides get settings with no
        // target transform.
        if (screenAspectRatio <= aspectRatio)
        {
            keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            var setting = new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>() 
            {
                new NGUIToolsAOE.AnchorSetting(root, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0),
                new NGUIToolsAOE.AnchorSetting(root, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
                new NGUIToolsAOE.AnchorSetting(null, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
                new NGUIToolsAOE.AnchorSetting(null, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
            };
            NGUIToolsAOE.SetAnchors(this, setting);
        }
        else
        {
            keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            var setting = new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>() 
            {
                new NGUIToolsAOE.AnchorSetting(root, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
                new NGUIToolsAOE.AnchorSetting(root, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
                new NGUIToolsAOE.AnchorSetting(root, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0),
                new NGUIToolsAOE.AnchorSetting(null, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
            };
            NGUIToolsAOE.SetAnchors(this, setting);
        }
        MarkAsChanged();
    }
    
    protected override void OnStart()
    {
        base.OnStart();
        if (root == null)
        {
            root = transform.parent.transform;
        }
        var widget = root.GetComponent<UIRect>();
        if (widget is UIWidget)
        {
            var targetWidget = widget as UIWidget;
            // Assignment replaces any existing onChange handler of the root widget; each size
            // change copies the size and recomputes.
            targetWidget.onChange = () =>
            {
                this.width = targetWidget.width;
                this.height = targetWidget.height;
                Compute();
            };
            // The first call still has width and height at 0, so 0/0 is NaN, the comparison fails
            // and the width-based branch is used until onChange fires.
            Compute();
        }
        else
        {
            // A root without a UIWidget, including one with no UIRect at all, stops OnStart with
            // this exception.
            throw new UnityException("UITextureBackground's Root should only be UIWidget, UIPanel and others are not supported");
        }
    }
}
