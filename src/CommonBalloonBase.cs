/*
 * Builds tooltip-style balloons from two prefabs: a shared base, and a content prefab that
 * prefabMaps picks by balloon type and spawns inside it. The static Show methods run the whole
 * path. They spawn the base, move it to the parent's world position, and call SetUp<T>, which
 * spawns the content, sizes the frame and calls SetPosition. They then call Initialize on the
 * content controller and return it for type-specific Setup. ShowBase parents the base under the UI
 * root, ShowBaseOnParent under the given transform, and GetDiffPositionX shifts the content
 * sideways to keep it on screen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バルーン下敷き.
/// </summary>
public class CommonBalloonBase : MonoBehaviour
{
    /// <summary>
    /// パーツ Prefabs 対応表
    /// </summary>
    private static IDictionary<System.Type, string> prefabMaps = new Dictionary<System.Type, string>() 
    {
        { typeof(ItemBalloon),      "Prefabs/Balloon/ItemBalloon"       },
        { typeof(HeroSkillBalloon), "Prefabs/Balloon/HeroSkillBalloon"  },
        { typeof(RewardBalloon),    "Prefabs/Balloon/RewardBalloon"     },
        { typeof(RewardHeroBalloon),"Prefabs/Balloon/RewardHeroBalloon" }
    };

    /// <summary>矢印スプライト名 上向き</summary>
    private const string ArrowUpSpriteName   = "bg-balloon-arrow-up";
    /// <summary>矢印スプライト名 下向き</summary>
    private const string ArrowDownSpriteName = "bg-balloon-arrow-down";

    /// <summary>
    /// Outer frame: SetUp copies the content's width and height onto it, SetPosition changes its
    /// pivot and moves it, and Widget hands it to the content controller's Initialize.
    /// </summary>
    [SerializeField] private UIWidget wrapperWidget = null;
    /// <summary>
    /// Every arrow anchor in SetPosition targets this widget, so all the anchor offsets are
    /// measured from its edges or center.
    /// </summary>
    [SerializeField] private UIWidget fixPosWidget = null;
    /// <summary>
    /// Parent of the spawned content; its left and right anchor absolutes receive the sideways
    /// shift from GetDiffPositionX.
    /// </summary>
    [SerializeField] private UIWidget contentWidget = null;
    /// <summary>
    /// Its UISprite gets the up or down arrow sprite, and its anchors are rebuilt for each
    /// direction.
    /// </summary>
    [SerializeField] private UIWidget arrowWidget   = null;

    /// <summary>
    /// Gap left between the balloon edge and the screen edge when GetDiffPositionX pushes the
    /// balloon back inside.
    /// </summary>
    private readonly float paddingX = 16.0f;

    /// <summary>
    /// 吹き出し方向
    /// </summary>
    public enum ArrowDirection
    {
        /// <summary>
        /// Top variants use pivot Top and the up arrow, and Bottom variants use pivot Bottom and
        /// the down arrow. Left and Right variants place the arrow toward that side and move the
        /// frame the opposite way by arrowOffset.
        /// </summary>
        Top=0,
        TopLeft,
        TopRight,
        Bottom,
        BottomLeft,
        BottomRight
    }

    public UIWidget Widget
    {
        get
        {
            return this.wrapperWidget;
        }
    }

    /// <summary>
    /// バルーンが保持するPrefabのパス一覧を返します.
    /// </summary>
    /// <returns>バルーンが保持するPrefabのパス一覧</returns>
    /// <typeparam name="T">バルーンの型</typeparam>
    public static IList<string> GetPartsPrefabPathList<T>() where T : BalloonBase
    {
        System.Type type = typeof(T);

        // Only the four types keyed in prefabMaps are accepted; any other BalloonBase subtype
        // throws NotImplementedException.
        if (prefabMaps.ContainsKey(type) == false)
        {
            throw new System.NotImplementedException("this type balloon is not implement.");
        }

        // The base prefab comes first, then the type's content prefab; for ItemBalloon the second
        // entry is Prefabs/Balloon/ItemBalloon.
        IList<string> list = new List<string>() { 
            "Prefabs/Balloon/CommonBalloonBase",
            prefabMaps[type]
        };
        return list;
    }

    /// <summary>
    /// バルーンが保持するPrefabのパス一覧を返します.
    /// </summary>
    /// <returns>バルーンが保持するPrefabのパス一覧</returns>
    public static IList<string> GetAllPartsPrefabPathList()
    {
        // Only content prefab paths are copied, so unlike GetPartsPrefabPathList the base prefab
        // path is left out; order follows the dictionary's value enumeration.
        string[] paths = new string[CommonBalloonBase.prefabMaps.Values.Count];
        CommonBalloonBase.prefabMaps.Values.CopyTo(paths, 0);

        IList<string> list = new List<string>( paths );
        return list;
    }

    /// <summary>
    /// バルーンをセットアップします
    /// </summary>
    /// <param name="direction">Direction.</param>
    /// <param name="offset">Offset.</param>
    public T SetUp<T>(ArrowDirection direction, Vector3 offset) where T : BalloonBase
    {
        System.Type type = typeof(T);

        // Same type check as GetPartsPrefabPathList, made before anything is spawned.
        if (prefabMaps.ContainsKey(type) == false)
        {
            throw new System.NotImplementedException("this type balloon is not implement.");
        }

        // The content spawns under contentWidget, so it moves with the anchor shift that
        // SetPosition later writes to that widget.
        GameObject go = ResourceManager.Spawn(prefabMaps[type], contentWidget.transform, Daughters.CategoryEnum.Common, true);
        UIWidget widget          = go.GetComponent<UIWidget>();
        // The frame takes the content's size before SetPosition runs, because the side-arrow
        // offsets and the screen check both read wrapperWidget.width.
        this.wrapperWidget.width = widget.width;
        this.wrapperWidget.height = widget.height;

        //位置調整
        this.SetPosition(direction, offset);

        // Returns the T component on the spawned content; the Show methods then call Initialize
        // and Setup on it.
        return go.GetComponent<T>();
    }

    /// <summary>
    /// 位置調整
    /// </summary>
    /// <param name="direction">Direction.</param>
    /// <param name="offset">Offset.</param>
    private void SetPosition(ArrowDirection direction, Vector3 offset)
    {
        // Stays zero for Top and Bottom, so those directions leave the frame unshifted sideways.
        Vector3 arrowOffset = Vector3.zero;
        string spriteName = string.Empty;

        List<NGUIToolsAOE.AnchorSetting> anchorSettings = null;

        // The final position is this starting position plus the caller's offset plus arrowOffset.
        Vector3 orgWrapperPos = this.wrapperWidget.transform.localPosition;
        switch(direction)
        {
            // The arrow sits around fixPosWidget's top edge, horizontally centered, spanning -12
            // to 12 across and -11 to 13 vertically.
            case ArrowDirection.Top:
                this.wrapperWidget.pivot = UIWidget.Pivot.Top;
                spriteName = ArrowUpSpriteName;
                anchorSettings = new List<NGUIToolsAOE.AnchorSetting>()
                {
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Top,    NGUIToolsAOE.AnchorValue.Top,    13),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Top,   -11),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Right,  NGUIToolsAOE.AnchorValue.Center, 12),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Left,   NGUIToolsAOE.AnchorValue.Center, -12)
                };
                break;
            // The arrow spans 50 to 74 units in from fixPosWidget's left edge. The frame moves
            // right by half its width less 62, so a width of 300 gives 88.
            case ArrowDirection.TopLeft:
                this.wrapperWidget.pivot = UIWidget.Pivot.Top;
                spriteName = ArrowUpSpriteName;
                anchorSettings = new List<NGUIToolsAOE.AnchorSetting>()
                {
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Top,    NGUIToolsAOE.AnchorValue.Top,      13),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Top,     -11),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Right,  NGUIToolsAOE.AnchorValue.Left,    74),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Left,   NGUIToolsAOE.AnchorValue.Left,    50)
                };
                arrowOffset.x = this.wrapperWidget.width/2f - 62f;
                break;
            // Mirror of TopLeft: the arrow spans 74 to 50 units in from the right edge, and the
            // frame moves left by the same amount, -88 for a width of 300.
            case ArrowDirection.TopRight:
                this.wrapperWidget.pivot = UIWidget.Pivot.Top;
                spriteName = ArrowUpSpriteName;
                anchorSettings = new List<NGUIToolsAOE.AnchorSetting>()
                {
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Top,    NGUIToolsAOE.AnchorValue.Top,     13),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Top,    -11),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Right,  NGUIToolsAOE.AnchorValue.Right, -50),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Left,   NGUIToolsAOE.AnchorValue.Right, -74)
                };
                arrowOffset.x = -this.wrapperWidget.width/2f + 62f;
                break;
            // The arrow sits around fixPosWidget's bottom edge, from 9 below to 15 above,
            // horizontally centered; the frame pivots at its bottom.
            case ArrowDirection.Bottom:
                this.wrapperWidget.pivot = UIWidget.Pivot.Bottom;
                spriteName = ArrowDownSpriteName;
                anchorSettings = new List<NGUIToolsAOE.AnchorSetting>()
                {
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Top,    NGUIToolsAOE.AnchorValue.Bottom, 15),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, -9),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Right,  NGUIToolsAOE.AnchorValue.Center, 12),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Left,   NGUIToolsAOE.AnchorValue.Center, -12)
                };
                break;
            // Same horizontal arrow span and frame shift as TopLeft, with the bottom-edge vertical
            // anchors.
            case ArrowDirection.BottomLeft:
                this.wrapperWidget.pivot = UIWidget.Pivot.Bottom;
                spriteName = ArrowDownSpriteName;
                anchorSettings = new List<NGUIToolsAOE.AnchorSetting>()
                {
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Top,    NGUIToolsAOE.AnchorValue.Bottom, 15),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, -9),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Right,  NGUIToolsAOE.AnchorValue.Left,    74),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Left,   NGUIToolsAOE.AnchorValue.Left,    50)
                };
                arrowOffset.x = this.wrapperWidget.width/2f - 62f;
                break;
            // Same horizontal arrow span and frame shift as TopRight, with the bottom-edge
            // vertical anchors.
            case ArrowDirection.BottomRight:
                this.wrapperWidget.pivot = UIWidget.Pivot.Bottom;
                spriteName = ArrowDownSpriteName;
                anchorSettings = new List<NGUIToolsAOE.AnchorSetting>()
                {
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Top,    NGUIToolsAOE.AnchorValue.Bottom, 15),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, -9),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Right,  NGUIToolsAOE.AnchorValue.Right, -50),
                    new NGUIToolsAOE.AnchorSetting( this.fixPosWidget.transform, NGUIToolsAOE.AnchorSlot.Left,   NGUIToolsAOE.AnchorValue.Right, -74)
                };
                arrowOffset.x = -this.wrapperWidget.width/2f + 62f;
                break;
        }

        // 矢印スプライトをセット
        this.arrowWidget.GetComponent<UISprite>().spriteName = spriteName;
        // アンカー設定
        NGUIToolsAOE.SetAnchors(this.arrowWidget, anchorSettings);

        // ラッパーを移動
        this.wrapperWidget.transform.localPosition = orgWrapperPos + offset + arrowOffset;

        // 画面からはみ出ないように移動させる
        float diffPositionX = this.GetDiffPositionX();
        // Writing one value to both anchors slides the content by that amount without changing its
        // width. The int cast truncates toward zero, so 36.7 becomes 36 and -36.7 becomes -36.
        contentWidget.rightAnchor.absolute = (int)diffPositionX;
        contentWidget.leftAnchor.absolute  = (int)diffPositionX;
    }


    /// <summary>
    /// Returns how far to move the content sideways to keep the frame on screen. The value is
    /// positive when the left edge is off the left side, negative when the right edge is off the
    /// right side, and zero otherwise. Only one side is corrected, and the left check wins when
    /// both edges are out.
    /// </summary>
    private float GetDiffPositionX()
    {
        UIRoot uiRoot = NGUIToolsAOE.GetUIRoot().GetComponent<UIRoot>();
        // バルーンのポジションをUIRootから見たポジションに補正
        Vector3 normalized = uiRoot.transform.InverseTransformPoint(this.transform.position);

        // バルーンの幅の半分
        float hw = wrapperWidget.width / 2.0f;
        // バルーン左端
		float l = normalized.x - hw;
        // バルーン右
		float r = normalized.x + hw;

        // 画面サイズとUIRootのサイズの比を取得
		float ratio = uiRoot.pixelSizeAdjustment;

        // Screen size in UI root units, centered on the origin; a 1000-pixel-wide screen with
        // ratio 1 spans x from -500 to 500.
        Vector2 screeSize = new Vector2 (Screen.width * ratio, Screen.height * ratio);
		Bounds bounds = new Bounds (Vector3.zero, screeSize);

		float diffPosition = 0.0f;
		// Only x is tested; y and z are set to the bounds center, so vertical position never
		// affects the result.
		if (!bounds.Contains (new Vector3 (l, bounds.center.y, bounds.center.z)))
        {
			// With min -500 and a left edge at -520, the result is -500 + 520 + 16 = 36, moving
			// the content 36 to the right.
			diffPosition = bounds.min.x - l + paddingX;
		}
        else if(!bounds.Contains (new Vector3 (r, bounds.center.y, bounds.center.z)))
        {
			// With max 500 and a right edge at 530, the result is 500 - 530 - 16 = -46.
			diffPosition = bounds.max.x - r - paddingX;
		}

        return diffPosition;
    }

    /// <summary>
    /// 吹き出しを生成
    /// </summary>
    /// <returns>The base.</returns>
    /// <param name="parent">Parent.</param>
    /// <param name="direction">Direction.</param>
    /// <param name="offset">Offset.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    private static T ShowBase<T>(Transform parent, ArrowDirection direction, Vector3 offset)
        where T : BalloonBase
    {
        // 下敷きPrefabを生成
        GameObject go = ResourceManager.Spawn( "Prefabs/Balloon/CommonBalloonBase", NGUIToolsAOE.GetUIRoot().transform, Daughters.CategoryEnum.Common, true);
        // 生成したPrefabを "親オブジェクト(EffectRootとか)"の場所に移動
        go.transform.position = parent.position;

        // 下敷きのPrefabが持つバルーンの下敷きControllerを取得
        CommonBalloonBase wrapperController = go.GetComponent<CommonBalloonBase>();
        // SetUp creates the content and sizes the frame; Initialize then receives that frame
        // widget and the target transform.
        T controller = wrapperController.SetUp<T>( direction, offset );
        controller.Initialize( wrapperController.Widget, parent );
        return controller;
    }
    
    /// <summary>
    /// Same steps as ShowBase, except the base is spawned as a child of parent instead of the UI
    /// root.
    /// </summary>
    private static T ShowBaseOnParent<T>(Transform parent, ArrowDirection direction, Vector3 offset)
        where T : BalloonBase
    {
        // 下敷きPrefabを生成
        GameObject go = ResourceManager.Spawn( "Prefabs/Balloon/CommonBalloonBase", parent.transform, Daughters.CategoryEnum.Common, true);
        // 生成したPrefabを "親オブジェクト(EffectRootとか)"の場所に移動
        go.transform.position = parent.position;

        // 下敷きのPrefabが持つバルーンの下敷きControllerを取得
        CommonBalloonBase wrapperController = go.GetComponent<CommonBalloonBase>();
        T controller = wrapperController.SetUp<T>( direction, offset );
        controller.Initialize( wrapperController.Widget, parent );
        return controller;
    }

    /// <summary>
    /// 建造物タップ時表示
    /// </summary>
    /// <returns>The item.</returns>
    /// <param name="name">Name.</param>
    /// <param name="description">Description.</param>
    /// <param name="atlas">Atlas.</param>
    /// <param name="spriteName">Sprite name.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="direction">Direction.</param>
    /// <param name="offset">Offset.</param>
    public static ItemBalloon ShowItem(string name, string description, UIAtlas atlas, string spriteName, Transform parent, ArrowDirection direction, Vector3 offset)
    {
        // Item balloons always go under the UI root through ShowBase.
        ItemBalloon controller = ShowBase<ItemBalloon>( parent, direction, offset);
        // A null atlas is passed straight through, and ItemBalloon then loads its own item atlas.
        controller.Setup( name, description, atlas, spriteName);

        return controller;
    }
    /// <summary>
    /// ユニットタップ時表示
    /// </summary>
    /// <returns>The hero skill.</returns>
    /// <param name="skill">Skill.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="direction">Direction.</param>
    /// <param name="offset">Offset.</param>
    public static HeroSkillBalloon ShowHeroSkill(DataModel.Skill skill, Transform parent, ArrowDirection direction, Vector3 offset)
    {
        // Parented under the UI root; ShowHeroSkillOnParent does the same but keeps the balloon
        // under parent.
        HeroSkillBalloon controller = ShowBase<HeroSkillBalloon>(parent, direction, offset);
        controller.Setup(skill);
        return controller;
    }
    /// <summary>
    /// ユニットタップ時表示
    /// </summary>
    /// <returns>The hero skill.</returns>
    /// <param name="skill">Skill.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="direction">Direction.</param>
    /// <param name="offset">Offset.</param>
    public static HeroSkillBalloon ShowHeroSkillOnParent(DataModel.Skill skill, Transform parent, ArrowDirection direction, Vector3 offset)
    {
        HeroSkillBalloon controller = ShowBaseOnParent<HeroSkillBalloon>(parent, direction, offset);
        controller.Setup(skill);
        return controller;
    }

    /// <summary>
    /// Shows the reward.
    /// </summary>
    /// <returns>The reward.</returns>
    /// <param name="text">Text.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="direction">Direction.</param>
    /// <param name="offset">Offset.</param>
    public static RewardBalloon ShowReward(string text, Transform parent, ArrowDirection direction, Vector3 offset)
    {
        // Both reward balloons are spawned under parent, and neither has a UI-root variant.
        RewardBalloon controller = ShowBaseOnParent<RewardBalloon>( parent, direction, offset);
        controller.Setup( text );

        return controller;
    }

    /// <summary>
    /// Shows the reward hero.
    /// </summary>
    /// <returns>The reward hero.</returns>
    /// <param name="hero">Hero.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="direction">Direction.</param>
    /// <param name="offset">Offset.</param>
    public static RewardHeroBalloon ShowRewardHero(DataModel.IHero hero, Transform parent, ArrowDirection direction, Vector3 offset)
    {
        RewardHeroBalloon controller = ShowBaseOnParent<RewardHeroBalloon>( parent, direction, offset);
        controller.Setup( hero );

        return controller;
    }
}
