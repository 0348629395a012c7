// Stand-in for the NGUI toolkit: rectangles and widgets (UIRect, UIWidget, UIBasicSprite,
// UISprite, UITexture, UILabel, UIPanel, UIRoot, UISpriteAnimation). Widgets keep what is set on
// them, follow their anchors and report their corners; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of widgets and panels: a rectangle with alpha and four anchors.</summary>
[PlaceholderComponent(typeof(UIPanel), typeof(UIWidget))]
public abstract class UIRect : MonoBehaviour
{
	/// <summary>One edge anchor: a point at relative (0..1) across the target plus absolute pixels.</summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		[NonSerialized] public UIRect rect;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute) { this.relative = relative; this.absolute = Mathf.RoundToInt(absolute); }
		public void Set(Transform target, float relative, float absolute) { this.target = target; Set(relative, absolute); }
	}

	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	protected GameObject mGo;
	protected Transform mTrans;
	protected bool mStarted;

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; } }

	public abstract float alpha { get; set; }

	/// <summary>Alpha multiplied by the alpha of the rectangles above this one.</summary>
	public virtual float finalAlpha { get { UIRect p = parent; return p != null ? alpha * p.finalAlpha : alpha; } }

	public abstract Vector3[] localCorners { get; }

	public virtual Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
			return c;
		}
	}

	public UIRect parent { get { Transform p = cachedTransform.parent; return p != null ? NGUITools.FindInParents<UIRect>(p) : null; } }

	public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(cachedTransform); } }


	/// <summary>Called after the rectangle was moved to another parent: cached parents are looked up again.</summary>
	public virtual void ParentHasChanged() { }

	public abstract void SetRect(float x, float y, float width, float height);

	/// <summary>Anchors all four edges to the target's edges with no offset.</summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.Set(t, 0f, 0f);
		rightAnchor.Set(t, 1f, 0f);
		bottomAnchor.Set(t, 0f, 0f);
		topAnchor.Set(t, 1f, 0f);
		ResetAndUpdateAnchors();
	}

	public void SetAnchor(GameObject go) { SetAnchor(go != null ? go.transform : null); }

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		ResetAndUpdateAnchors();
	}

	public void ResetAnchors()
	{
		leftAnchor.rect = leftAnchor.target != null ? leftAnchor.target.GetComponent<UIRect>() : null;
		rightAnchor.rect = rightAnchor.target != null ? rightAnchor.target.GetComponent<UIRect>() : null;
		bottomAnchor.rect = bottomAnchor.target != null ? bottomAnchor.target.GetComponent<UIRect>() : null;
		topAnchor.rect = topAnchor.target != null ? topAnchor.target.GetComponent<UIRect>() : null;
	}

	public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }

	/// <summary>Moves and sizes the rectangle after its anchor targets.</summary>
	public void UpdateAnchors() { if (isAnchored) OnAnchor(); }

	protected abstract void OnAnchor();

	/// <summary>The point of an anchor along one axis, in the space of relativeTo.</summary>
	protected float AnchorPosition(AnchorPoint ap, Transform relativeTo, bool horizontal)
	{
		Vector3 min, max;
		TargetArea(ap, relativeTo, out min, out max);
		return (horizontal ? Mathf.Lerp(min.x, max.x, ap.relative) : Mathf.Lerp(min.y, max.y, ap.relative)) + ap.absolute;
	}

	static void TargetArea(AnchorPoint ap, Transform relativeTo, out Vector3 min, out Vector3 max)
	{
		Transform t = ap.target;
		UIRect r = ap.rect != null ? ap.rect : t.GetComponent<UIRect>();
		Vector3[] c = null;
		if (r != null) c = r.worldCorners;
		else
		{
			UIRoot root = NGUITools.Existing<UIRoot>(t.gameObject);
			if (root != null)
			{
				float hw = root.activeWidth * 0.5f, hh = root.activeHeight * 0.5f;
				c = new[] { t.TransformPoint(-hw, -hh, 0f), t.TransformPoint(-hw, hh, 0f), t.TransformPoint(hw, hh, 0f), t.TransformPoint(hw, -hh, 0f) };
			}
		}
		// If the target has neither a UIRect nor a UIRoot, the anchor area shrinks to the target's
		// position. In NGUI, a target that carries a Camera is anchored to the sides of that
		// camera's view, but this stub has no camera case, so such a target also counts as a
		// single point.
		if (c == null) c = new[] { t.position, t.position, t.position, t.position };
		min = relativeTo != null ? relativeTo.InverseTransformPoint(c[0]) : c[0];
		max = relativeTo != null ? relativeTo.InverseTransformPoint(c[2]) : c[2];
	}

	protected virtual void Awake() { mGo = gameObject; mTrans = transform; }
	protected virtual void OnEnable() { if (updateAnchors == AnchorUpdate.OnEnable) { ResetAnchors(); UpdateAnchors(); } }
	protected virtual void OnDisable() { }

	protected void Start()
	{
		mStarted = true;
		OnStart();
		ResetAndUpdateAnchors();
	}

	protected virtual void OnStart() { }

	public void Update()
	{
		if (mStarted && updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors();
		OnUpdate();
	}

	protected virtual void OnUpdate() { }
}

/// <summary>A rectangle with colour, depth, size and pivot.</summary>
public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public delegate void OnDimensionsChanged();

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public OnDimensionsChanged onChange;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	[NonSerialized] public UIDrawCall drawCall;
	[NonSerialized] protected bool mChanged = true;
	[NonSerialized] UIPanel mPanel;
	protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

	public UIPanel panel
	{
		get { if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(cachedTransform); return mPanel; }
		set { mPanel = value; }
	}

	/// <summary>The panel above the widget; without one, a panel is added at the top of its hierarchy.</summary>
	public UIPanel CreatePanel()
	{
		if (panel == null && cachedGameObject.activeInHierarchy)
		{
			Transform top = cachedTransform;
			UIRoot rt = root;
			if (rt != null) top = rt.transform;
			else while (top.parent != null) top = top.parent;
			mPanel = top.gameObject.AddComponent<UIPanel>();
		}
		return mPanel;
	}

	/// <summary>Bounds of the widget's rectangle in its own space.</summary>
	public Bounds CalculateBounds() { return CalculateBounds(null); }

	/// <summary>Bounds of the widget's rectangle in the space of relativeParent (its own space when null).</summary>
	public Bounds CalculateBounds(Transform relativeParent)
	{
		Vector3[] c = relativeParent == null ? localCorners : worldCorners;
		if (relativeParent != null) for (int i = 0; i < 4; ++i) c[i] = relativeParent.InverseTransformPoint(c[i]);
		Bounds b = new Bounds(c[0], Vector3.zero);
		for (int i = 1; i < 4; ++i) b.Encapsulate(c[i]);
		return b;
	}

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; mChanged = true; } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { if (mColor.a != value) { mColor.a = value; mChanged = true; } }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			// The rectangle stays where it is; the pivot point moves inside it.
			Vector3 before = worldCorners[0];
			mPivot = value;
			mChanged = true;
			Vector3 after = worldCorners[0];
			Transform t = cachedTransform;
			Vector3 pos = t.position;
			// NGUI also rounds the widget's new local x and y after this shift and keeps its local
			// z. This stub leaves the position as computed, so a pivot change can leave the widget
			// at a fractional position.
			t.position = pos + before - after;
		}
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; mChanged = true; } }
	}

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	public int width
	{
		get { return mWidth; }
		set { SetDimensionsInternal(value, keepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.RoundToInt(value / aspectRatio) : mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensionsInternal(keepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.RoundToInt(value * aspectRatio) : mWidth, value); }
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public void SetDimensions(int w, int h) { SetDimensionsInternal(w, h); }

	void SetDimensionsInternal(int w, int h)
	{
		w = Mathf.Max(w, minWidth);
		h = Mathf.Max(h, minHeight);
		if (w == mWidth && h == mHeight) return;
		mWidth = w;
		mHeight = h;
		if (keepAspectRatio == AspectRatioSource.Free && h > 0) aspectRatio = (float)w / h;
		MarkAsChanged();
		if (onChange != null) onChange();
	}

	public Vector4 drawRegion
	{
		get { return mDrawRegion; }
		set { if (mDrawRegion != value) { mDrawRegion = value; MarkAsChanged(); } }
	}

	/// <summary>Left, bottom, right, top of the drawn area in local space.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector4(
				mDrawRegion.x == 0f ? x0 : Mathf.Lerp(x0, x1, mDrawRegion.x),
				mDrawRegion.y == 0f ? y0 : Mathf.Lerp(y0, y1, mDrawRegion.y),
				mDrawRegion.z == 1f ? x1 : Mathf.Lerp(x0, x1, mDrawRegion.z),
				mDrawRegion.w == 1f ? y1 : Mathf.Lerp(y0, y1, mDrawRegion.w));
		}
	}

	public virtual Vector4 border { get { return Vector4.zero; } }

	[SerializeField] Material mMat;
	[SerializeField] Texture mTex;

	public virtual Material material { get { return mMat; } set { if (mMat != value) { mMat = value; MarkAsChanged(); } } }

	public virtual Texture mainTexture
	{
		get { Material m = material; return m != null ? m.mainTexture : mTex; }
		set { mTex = value; MarkAsChanged(); }
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public virtual void MarkAsChanged() { mChanged = true; }

	/// <summary>Leaves the panel's draw list; the next use finds the panel again.</summary>
	public void RemoveFromPanel()
	{
		mPanel = null;
		drawCall = null;
		mChanged = true;
	}

	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		t.localPosition = pos;
		Vector3 ls = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}

	public override void ParentHasChanged() { mPanel = null; mChanged = true; }

	/// <summary>Places the rectangle with its left-bottom corner at (x, y) in parent space and sizes it.</summary>
	public override void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		float fx = Mathf.Lerp(x, x + width, po.x);
		float fy = Mathf.Lerp(y, y + height, po.y);
		SetDimensionsInternal(Mathf.RoundToInt(width), Mathf.RoundToInt(height));
		Transform t = cachedTransform;
		t.localPosition = new Vector3(Mathf.Floor(fx + 0.5f), Mathf.Floor(fy + 0.5f), t.localPosition.z);
	}

	protected override void OnAnchor()
	{
		Transform t = cachedTransform;
		Transform parent = t.parent;
		Vector3 pos = t.localPosition;
		Vector2 po = pivotOffset;
		float lt = pos.x - po.x * mWidth, bt = pos.y - po.y * mHeight;
		float rt = lt + mWidth, tt = bt + mHeight;

		if (leftAnchor.target) lt = AnchorPosition(leftAnchor, parent, true);
		if (rightAnchor.target) rt = AnchorPosition(rightAnchor, parent, true);
		if (bottomAnchor.target) bt = AnchorPosition(bottomAnchor, parent, false);
		if (topAnchor.target) tt = AnchorPosition(topAnchor, parent, false);

		// An edge anchored alone moves the rectangle without resizing it.
		if (leftAnchor.target && !rightAnchor.target) rt = lt + mWidth;
		else if (!leftAnchor.target && rightAnchor.target) lt = rt - mWidth;
		if (bottomAnchor.target && !topAnchor.target) tt = bt + mHeight;
		else if (!bottomAnchor.target && topAnchor.target) bt = tt - mHeight;

		int w = Mathf.RoundToInt(rt - lt), h = Mathf.RoundToInt(tt - bt);
		if (keepAspectRatio == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / aspectRatio);
		SetDimensionsInternal(w, h);
		t.localPosition = new Vector3(Mathf.Lerp(lt, rt, po.x), Mathf.Lerp(bt, tt, po.y), pos.z);
	}

	/// <summary>Geometry of the widget; the stand-in draws nothing and adds none.</summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

	protected override void OnEnable()
	{
		base.OnEnable();
		mPanel = null;
		mChanged = true;
	}

	/// <summary>The end of the frame stands for the redraw that takes the changes in.</summary>
	void LateUpdate() { mChanged = false; }
}

/// <summary>Sprite-like widget: type, flip and fill.</summary>
public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected bool mInvert;
	[SerializeField] protected Flip mFlip = Flip.Nothing;

	public virtual Type type { get { return mType; } set { if (mType != value) { mType = value; MarkAsChanged(); } } }
	public Flip flip { get { return mFlip; } set { if (mFlip != value) { mFlip = value; MarkAsChanged(); } } }
	public FillDirection fillDirection { get { return mFillDirection; } set { if (mFillDirection != value) { mFillDirection = value; mChanged = true; } } }

	public float fillAmount
	{
		get { return mFillAmount; }
		set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; mChanged = true; } }
	}

	public bool invert { get { return mInvert; } set { if (mInvert != value) { mInvert = value; mChanged = true; } } }

	public virtual float pixelSize { get { return 1f; } }

	/// <summary>One quad over the drawing area with the outer texture rectangle.</summary>
	protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer, Rect inner)
	{
		// Unlike NGUI, whose Fill builds sliced, tiled, filled and flipped geometry according to
		// the sprite type, this stub always adds one plain quad. It ignores type, flip,
		// fillAmount, fillDirection, invert and the inner rectangle, and it takes the whole outer
		// rectangle as its texture coordinates.
		Vector4 v = drawingDimensions;
		Color32 c = new Color(mColor.r, mColor.g, mColor.b, finalAlpha);
		verts.Add(new Vector3(v.x, v.y)); uvs.Add(new Vector2(outer.xMin, outer.yMin)); cols.Add(c);
		verts.Add(new Vector3(v.x, v.w)); uvs.Add(new Vector2(outer.xMin, outer.yMax)); cols.Add(c);
		verts.Add(new Vector3(v.z, v.w)); uvs.Add(new Vector2(outer.xMax, outer.yMax)); cols.Add(c);
		verts.Add(new Vector3(v.z, v.y)); uvs.Add(new Vector2(outer.xMax, outer.yMin)); cols.Add(c);
	}
}

/// <summary>A sprite of an atlas, named by spriteName.</summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[NonSerialized] protected UISpriteData mSprite;
	[NonSerialized] bool mSpriteSet;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas == value) return;
			RemoveFromPanel();
			mAtlas = value;
			mSpriteSet = false;
			mSprite = null;
			if (string.IsNullOrEmpty(mSpriteName) && mAtlas != null && mAtlas.spriteList.Count > 0) SetAtlasSprite(mAtlas.spriteList[0]);
			MarkAsChanged();
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				if (string.IsNullOrEmpty(mSpriteName)) return;
				mSpriteName = "";
				mSprite = null;
				mChanged = true;
				mSpriteSet = false;
			}
			else if (mSpriteName != value)
			{
				mSpriteName = value;
				mSprite = null;
				mChanged = true;
				mSpriteSet = false;
			}
		}
	}

	public bool isValid { get { return GetAtlasSprite() != null; } }

	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } }

	public override Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } }

	public override float pixelSize { get { return mAtlas != null ? mAtlas.pixelSize : 1f; } }

	public override Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			return sp == null ? base.border : new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
		}
	}

	public UISpriteData GetAtlasSprite()
	{
		if (!mSpriteSet) mSprite = null;
		if (mSprite == null && mAtlas != null)
		{
			if (!string.IsNullOrEmpty(mSpriteName))
			{
				UISpriteData sp = mAtlas.GetSprite(mSpriteName);
				if (sp == null) return null;
				SetAtlasSprite(sp);
			}
			if (mSprite == null && mAtlas.spriteList.Count > 0) SetAtlasSprite(mAtlas.spriteList[0]);
		}
		return mSprite;
	}

	protected void SetAtlasSprite(UISpriteData sp)
	{
		mChanged = true;
		mSpriteSet = true;
		if (sp != null) { mSprite = sp; mSpriteName = sp.name; }
		else { mSpriteName = mSprite != null ? mSprite.name : ""; mSprite = null; }
	}

	/// <summary>Simple and filled sprites (and any without border) take the sprite's padded size, made even.</summary>
	public override void MakePixelPerfect()
	{
		if (!isValid) return;
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		if (mType == Type.Simple || mType == Type.Filled || !sp.hasBorder)
		{
			int x = Mathf.RoundToInt(pixelSize * (sp.width + sp.paddingLeft + sp.paddingRight));
			int y = Mathf.RoundToInt(pixelSize * (sp.height + sp.paddingTop + sp.paddingBottom));
			if ((x & 1) == 1) ++x;
			if ((y & 1) == 1) ++y;
			width = x;
			height = y;
		}
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		if (tex == null) return;
		if (mSprite == null) mSprite = mAtlas.GetSprite(spriteName);
		if (mSprite == null) return;
		Rect outer = NGUIMath.ConvertToTexCoords(new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height), tex.width, tex.height);
		Fill(verts, uvs, cols, outer, outer);
	}

	protected override void OnUpdate()
	{
		if (mChanged && !mSpriteSet) GetAtlasSprite();
		base.OnUpdate();
	}
}

/// <summary>A widget showing a whole texture (or the uvRect part of it).</summary>
public class UITexture : UIBasicSprite
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;

	public override Texture mainTexture
	{
		get { if (mTexture != null) return mTexture; return mMat != null ? mMat.mainTexture : null; }
		set { if (mTexture != value) { RemoveFromPanel(); mTexture = value; MarkAsChanged(); } }
	}

	public override Material material { get { return mMat; } set { if (mMat != value) { RemoveFromPanel(); mShader = null; mMat = value; MarkAsChanged(); } } }

	public Shader shader
	{
		get { return mMat != null ? mMat.shader : mShader; }
		set { if (mShader != value) { RemoveFromPanel(); mShader = value; if (mMat == null) MarkAsChanged(); } }
	}

	public Rect uvRect { get { return mRect; } set { if (mRect != value) { mRect = value; MarkAsChanged(); } } }

	/// <summary>Takes the texture's pixel size.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;
		Texture tex = mainTexture;
		if (tex == null) return;
		int x = Mathf.RoundToInt(tex.width * mRect.width), y = Mathf.RoundToInt(tex.height * mRect.height);
		if ((x & 1) == 1) ++x;
		if ((y & 1) == 1) ++y;
		width = x;
		height = y;
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (mainTexture == null) return;
		Fill(verts, uvs, cols, mRect, mRect);
	}
}

/// <summary>
/// A text widget. The text is kept as set; its printed size is estimated from the font size (half
/// the size for narrow characters, the full size for wide ones) since nothing is drawn.
/// </summary>
public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] bool mEncoding = true;
	[SerializeField] int mMaxLineCount;
	[SerializeField] int mSpacingY;
	[SerializeField] NGUIText.SymbolStyle mSymbols = NGUIText.SymbolStyle.Normal;

	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	string mProcessedText;
	Vector2 mPrintedSize;
	bool mShouldProcess = true;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			mShouldProcess = true;
			MarkAsChanged();
			ProcessAndResize();
		}
	}

	public UIFont bitmapFont { get { return mFont; } set { if (mFont != value) { RemoveFromPanel(); mFont = value; Reprocess(); } } }
	public int fontSize { get { return mFontSize; } set { value = Mathf.Clamp(value, 0, 256); if (mFontSize != value) { mFontSize = value; Reprocess(); } } }
	public Overflow overflowMethod { get { return mOverflow; } set { if (mOverflow != value) { mOverflow = value; Reprocess(); } } }
	public Effect effectStyle { get { return mEffectStyle; } set { if (mEffectStyle != value) { mEffectStyle = value; mChanged = true; } } }
	public Color effectColor { get { return mEffectColor; } set { if (mEffectColor != value) { mEffectColor = value; mChanged = true; } } }
	public bool supportEncoding { get { return mEncoding; } set { if (mEncoding != value) { mEncoding = value; Reprocess(); } } }
	public NGUIText.SymbolStyle symbolStyle { get { return mSymbols; } set { if (mSymbols != value) { mSymbols = value; Reprocess(); } } }

	public override Material material { get { return mFont != null ? mFont.material : base.material; } set { base.material = value; } }

	/// <summary>The text as it would be printed: markup removed, clamped to the label when the overflow clamps.</summary>
	public string processedText { get { if (mShouldProcess) ProcessText(); return mProcessedText; } }

	/// <summary>Estimated size of the printed text.</summary>
	public Vector2 printedSize { get { if (mShouldProcess) ProcessText(); return mPrintedSize; } }

	public override void MarkAsChanged() { mShouldProcess = true; base.MarkAsChanged(); }

	void Reprocess() { mShouldProcess = true; MarkAsChanged(); ProcessAndResize(); }

	static float CharWidth(char ch, int size) { return ch < 0x1100 ? size * 0.5f : size; }

	void ProcessAndResize()
	{
		ProcessText();
		if (mOverflow == Overflow.ResizeFreely) SetDimensions(Mathf.CeilToInt(mPrintedSize.x), Mathf.CeilToInt(mPrintedSize.y));
		else if (mOverflow == Overflow.ResizeHeight) height = Mathf.CeilToInt(mPrintedSize.y);
	}

	/// <summary>Wraps the text at the label's width (unless it resizes freely) and measures it.</summary>
	void ProcessText()
	{
		mShouldProcess = false;
		string s = mEncoding ? NGUIText.StripSymbols(mText) : mText;
		bool wrap = mOverflow != Overflow.ResizeFreely;
		float lineHeight = mFontSize + mSpacingY;
		List<string> lines = new List<string>();
		float widest = 0f;
		foreach (string para in s.Split('\n'))
		{
			float w = 0f;
			int start = 0;
			for (int i = 0; i < para.Length; ++i)
			{
				float cw = CharWidth(para[i], mFontSize);
				if (wrap && w + cw > mWidth && i > start)
				{
					lines.Add(para.Substring(start, i - start));
					widest = Mathf.Max(widest, w);
					start = i;
					w = 0f;
				}
				w += cw;
			}
			lines.Add(para.Substring(start));
			widest = Mathf.Max(widest, w);
		}

		int maxLines = lines.Count;
		if (mMaxLineCount > 0) maxLines = Mathf.Min(maxLines, mMaxLineCount);
		if (mOverflow == Overflow.ClampContent && lineHeight > 0f) maxLines = Mathf.Min(maxLines, Mathf.Max(1, Mathf.FloorToInt((mHeight + mSpacingY) / lineHeight)));
		if (maxLines < lines.Count) lines.RemoveRange(maxLines, lines.Count - maxLines);

		mProcessedText = string.Join("\n", lines.ToArray());
		mPrintedSize = new Vector2(widest, lines.Count * lineHeight - (lines.Count > 0 ? mSpacingY : 0));
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mOverflow != Overflow.ResizeFreely) return;
		ProcessText();
		SetDimensions(Mathf.CeilToInt(mPrintedSize.x), Mathf.CeilToInt(mPrintedSize.y));
	}
}

/// <summary>A group of widgets with a shared alpha, depth and optional clipping rectangle.</summary>
public class UIPanel : UIRect
{
	public enum RenderQueue { Automatic, StartAt, Explicit }

	public delegate void OnClippingMoved(UIPanel panel);

	public static List<UIPanel> list = new List<UIPanel>();

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public OnClippingMoved onClipMove;
	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;

	public override float alpha
	{
		get { return mAlpha; }
		// This stub only clamps and stores the value. NGUI's setter also marks the panel's draw
		// calls for a rebuild when alpha changes. Here the widgets under the panel are not marked
		// as changed; only finalAlpha picks up the new value when it is read.
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; list.Sort((a, b) => a.mDepth.CompareTo(b.mDepth)); } }
	}

	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }

	/// <summary>Clip rectangle (centre x, y and size z, w) before the offset.</summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { if (mClipRange != value) { mClipRange = value; if (onClipMove != null) onClipMove(this); } } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { if (mClipOffset != value) { mClipOffset = value; if (onClipMove != null) onClipMove(this); } }
	}

	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	/// <summary>The visible rectangle in local space (centre and size); the whole view when not clipped.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping != UIDrawCall.Clipping.None) return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
			Vector2 size = GetViewSize();
			return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
		}
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	/// <summary>The size of the screen in virtual pixels of the root.</summary>
	public Vector2 GetWindowSize()
	{
		UIRoot rt = root;
		Vector2 size = new Vector2(Screen.width, Screen.height);
		if (rt != null) size *= rt.GetPixelSizeAdjustment(Screen.height);
		return size;
	}

	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		return GetWindowSize();
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - 0.5f * cr.z, y0 = cr.y - 0.5f * cr.w, x1 = x0 + cr.z, y1 = y0 + cr.w;
			if (mClipping == UIDrawCall.Clipping.None)
			{
				// Without clipping the panel covers the screen, centred on the root.
				UIRoot rt = root;
				Transform t = cachedTransform;
				// NGUI takes the corners of an unclipped panel from its anchor camera's view. This
				// stub has no camera, so it centres the window-sized area on the root's position
				// instead, or on the panel's own origin when there is no root.
				Vector3 c = rt != null ? t.InverseTransformPoint(rt.transform.position) : Vector3.zero;
				Vector3 s = t.lossyScale, rs = rt != null ? rt.transform.lossyScale : Vector3.one;
				float sx = s.x != 0f ? rs.x / s.x : 1f, sy = s.y != 0f ? rs.y / s.y : 1f;
				x0 = c.x - 0.5f * cr.z * sx; x1 = c.x + 0.5f * cr.z * sx;
				y0 = c.y - 0.5f * cr.w * sy; y1 = c.y + 0.5f * cr.w * sy;
			}
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	/// <summary>Offset that keeps the rectangle (min, max) inside the clip area, softness taken off.</summary>
	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		Vector2 minArea = new Vector2(cr.x - hx, cr.y - hy), maxArea = new Vector2(cr.x + hx, cr.y + hy);
		if (mClipping == UIDrawCall.Clipping.SoftClip)
		{
			minArea += mClipSoftness;
			maxArea -= mClipSoftness;
		}
		return NGUIMath.ConstrainRect(min, max, minArea, maxArea);
	}

	/// <summary>Marks the panel's widgets as changed (what a redraw would pick up).</summary>
	public void Refresh() { foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) if (w.panel == this) w.MarkAsChanged(); }

	public override void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, Mathf.Max(width, 2f), Mathf.Max(height, 2f));
	}

	protected override void OnAnchor()
	{
		if (mClipping == UIDrawCall.Clipping.None) return;
		Transform t = cachedTransform;
		Transform parent = t.parent;
		Vector4 cr = finalClipRegion;
		Vector3 pos = t.localPosition;
		float lt = pos.x + cr.x - cr.z * 0.5f, bt = pos.y + cr.y - cr.w * 0.5f;
		float rt = lt + cr.z, tt = bt + cr.w;
		if (leftAnchor.target) lt = AnchorPosition(leftAnchor, parent, true);
		if (rightAnchor.target) rt = AnchorPosition(rightAnchor, parent, true);
		if (bottomAnchor.target) bt = AnchorPosition(bottomAnchor, parent, false);
		if (topAnchor.target) tt = AnchorPosition(topAnchor, parent, false);
		mClipRange = new Vector4((lt + rt) * 0.5f - pos.x - mClipOffset.x, (bt + tt) * 0.5f - pos.y - mClipOffset.y, Mathf.Max(rt - lt, 2f), Mathf.Max(tt - bt, 2f));
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (!list.Contains(this)) { list.Add(this); list.Sort((a, b) => a.mDepth.CompareTo(b.mDepth)); }
	}

	protected override void OnDisable()
	{
		list.Remove(this);
		base.OnDisable();
	}
}

/// <summary>The top of a UI hierarchy: it decides the virtual screen height and scales itself to it.</summary>
public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth;
	public bool fitHeight = true;

	static float ScreenAspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

	/// <summary>Height of the screen in the root's virtual pixels.</summary>
	public int activeHeight
	{
		get
		{
			// NGUI applies ConstrainedOnMobiles as Constrained only on mobile builds and as
			// Flexible elsewhere. This stub makes no platform check, so ConstrainedOnMobiles
			// always follows the constrained branch below.
			if (scalingStyle == Scaling.Flexible) return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
			if (fitWidth && fitHeight)
				return ScreenAspect < (float)manualWidth / manualHeight ? Mathf.RoundToInt(manualWidth / ScreenAspect) : manualHeight;
			if (fitWidth) return Mathf.RoundToInt(manualWidth / ScreenAspect);
			return manualHeight;
		}
	}

	public int activeWidth { get { return Mathf.RoundToInt(activeHeight * ScreenAspect); } }

	/// <summary>Virtual pixels per screen pixel.</summary>
	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }

	public float GetPixelSizeAdjustment(int height)
	{
		height = Mathf.Max(2, height);
		return (float)activeHeight / height;
	}

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	/// <summary>Scales the root so that one virtual pixel spans 2 / activeHeight world units.</summary>
	public void UpdateScale()
	{
		// NGUI leaves the scale alone when activeHeight is not above zero. This stub divides
		// regardless, so an activeHeight of zero, for example from a manualHeight of zero under
		// constrained scaling, gives an infinite scale.
		float size = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (!(Mathf.Abs(ls.x - size) <= float.Epsilon) || !(Mathf.Abs(ls.y - size) <= float.Epsilon) || !(Mathf.Abs(ls.z - size) <= float.Epsilon))
			transform.localScale = new Vector3(size, size, size);
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
	protected virtual void Start() { UpdateScale(); }
	void Update() { UpdateScale(); }
}

/// <summary>Steps a sprite through the atlas sprites that start with a prefix.</summary>
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	[SerializeField] protected bool mSnap = true;

	protected UISprite mSprite;
	protected float mDelta;
	protected int mIndex;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	public int frames { get { return mSpriteNames.Count; } }
	public bool loop { get { return mLoop; } set { mLoop = value; } }
	public bool isPlaying { get { return mActive; } }

	protected virtual void Start() { RebuildSpriteList(); }

	protected virtual void Update()
	{
		if (!mActive || mSpriteNames.Count <= 1 || !Application.isPlaying || mFPS <= 0) return;
		mDelta += RealTime.deltaTime;
		float rate = 1f / mFPS;
		while (rate < mDelta)
		{
			mDelta = rate > 0f ? mDelta - rate : 0f;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = mLoop;
			}
			if (mActive)
			{
				mSprite.spriteName = mSpriteNames[mIndex];
				if (mSnap) mSprite.MakePixelPerfect();
			}
		}
	}

	/// <summary>Collects the atlas sprites whose name starts with the prefix, sorted by name.</summary>
	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			foreach (UISpriteData sd in mSprite.atlas.spriteList)
				if (string.IsNullOrEmpty(mPrefix) || sd.name.StartsWith(mPrefix)) mSpriteNames.Add(sd.name);
			mSpriteNames.Sort();
		}
	}

	public void Play() { mActive = true; }
	public void Pause() { mActive = false; }

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mSpriteNames.Count > 0)
		{
			mSprite.spriteName = mSpriteNames[mIndex];
			if (mSnap) mSprite.MakePixelPerfect();
		}
	}
}
