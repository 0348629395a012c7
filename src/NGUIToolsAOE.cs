using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Static helpers over NGUI widgets, panels and anchors; the class holds no state.
/// </summary>
public static class NGUIToolsAOE
{
    public enum AnchorSlot
    {
        Left,
        Right,
        Bottom,
        Top
    }

    public enum AnchorValue
    {
        Left,
        Right,
        Bottom,
        Top,
        Center
    }

    /// <summary>
    /// One anchor side: which edge of the target to pin (Slot), which edge or centre of Transform
    /// to pin it to (SlotValue), and a pixel offset (Value). SetAnchors checks that Slot and
    /// SlotValue are on the same axis.
    /// </summary>
    public class AnchorSetting
    {
        public AnchorSetting(Transform target, AnchorSlot anchorSlot, AnchorValue anchorValue, int value = 0)
        {
            m_transform = target;
            m_anchorSlot = anchorSlot;
            m_anchorValue = anchorValue;
            m_value = value;
        }

        AnchorSlot m_anchorSlot;
        public AnchorSlot Slot { get { return m_anchorSlot; } set { m_anchorSlot = value; } }

        AnchorValue m_anchorValue;
        public AnchorValue SlotValue { get { return m_anchorValue; } set { m_anchorValue = value; } }

        Transform m_transform;
        public Transform Transform { get { return m_transform; } set { m_transform = value; } }

        int m_value;
        public int Value { get { return m_value; } set { m_value = value; } }
    }

    /// <summary>
    /// A panel root shifts every panel below it, inactive ones included, and leaves widget depths
    /// alone. Otherwise every widget below shifts. A null object does nothing, and a negative
    /// adjustment lowers depths.
    /// </summary>
    public static void AdjustDepth(this GameObject go, int adjustment)
    {
        if (go != null)
        {
            UIPanel pane = go.GetComponent<UIPanel>();
            if (pane != null)
            {
                // Includes the root panel itself, because GetComponentsInChildren also returns
                // components on the object it is called on.
                foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true))
                {
                    p.depth += adjustment;
                }
            }
            else
            {
                var widgets = go.GetComponentsInChildren<UIWidget>(true);

                for (int i = 0, imax = widgets.Length; i < imax; ++i)
                {
                    var w = widgets[i];
                    w.depth += adjustment;
                }
            }
        }
    }

    /// <summary>
    /// Returns given objects widget or panel depth.
    /// </summary>
    /// <param name="target">Object to get depth from</param>
    /// <returns>Depth of objects widget or panel, otherwise returns 0</returns>
    public static int GetDepth(this GameObject target)
    {
        // A widget wins over a panel when both sit on the same object. Widget and panel depths are
        // compared separately by NGUI, so a returned 0 cannot tell "no component" apart from a
        // real depth of 0.
        UIWidget widget = target.GetComponent<UIWidget>();

        int depth = 0;
        if (widget)
        {
            depth = widget.depth;
        }
        else
        {
            UIPanel panel = target.GetComponent<UIPanel>();

            if (panel)
            {
                depth = panel.depth;
            }
        }

        return depth;
    }

    /// <summary>
    /// Returns the index of the child closest to the center of the scrollviews panel.
    /// </summary>
    /// <param name="container">Container that has the scrollviews wanted child</param>
    public static int CalculateScrollViewCurrentIndex(UIScrollView scrollview, Transform container)
    {
        if (scrollview.panel != null)
        {
            // Calculate the position of the center of the scroll view
            Vector3[] corners = scrollview.panel.worldCorners;
            // Corners 0 and 2 are opposite corners, so their midpoint is the panel centre.
            Vector3 center = (corners[2] + corners[0]) * 0.5f;

            // Figure out the direction to the nearest child
            Vector3 offset = center - scrollview.currentMomentum * (scrollview.momentumAmount * 0.1f);
            // Side effect: this stops the scroll view's momentum, so calling it mid-fling halts
            // the motion.
            scrollview.currentMomentum = Vector3.zero;

            float min = float.MaxValue;
            int index = 0;

            // Index is into the children list that Utility.GetChildren returns with false, not
            // into raw sibling order. With no children it returns 0.
            List<Transform> children = Utility.GetChildren(container, false);
            for (int i = 0, imax = children.Count; i < imax; ++i)
            {
                Transform t = children[i];
                float mag = Vector3.SqrMagnitude(t.position - offset);

                // Strict less-than, so on a tie the earlier child keeps the index.
                if (mag < min)
                {
                    min = mag;
                    index = i;
                }
            }

            return index;
        }

        return 0;
    }

    /// <summary>
    /// Returns list of all active children on root.
    /// </summary>
    public static List<Transform> GetActiveChildren(Transform root)
    {
        List<Transform> list = new List<Transform>();
        for (int index = 0; index < root.childCount; ++index)
        {
            Transform t = root.GetChild(index);

            // Uses activeSelf, so a child switched on but under an inactive root is still counted.
            if (t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }

        return list;
    }

    /// <summary>
    /// Builds the whole list just to count it, so it allocates on every call.
    /// </summary>
    public static int GetActiveChildrenCount(Transform root)
    {
        return GetActiveChildren(root).Count;
    }

    /// <summary>
    /// Returns given UI object height. 
    /// </summary>
    /// <param name="target">Returns object to get height from</param>
    /// <returns>Height of object, if can't detect it will return 0</returns>
    public static int GetHeight(UIRect target)
    {
        // Panel height is a float and is rounded, so 99.5 gives 100 (RoundToInt rounds halves to
        // even). Any other UIRect gives 0.
        UIWidget widget = target as UIWidget;

        int height = 0;
        if (widget)
        {
            height = widget.height;
        }
        else
        {
            UIPanel panel = target as UIPanel;

            if (panel)
            {
                height = Mathf.RoundToInt(panel.height);
            }
        }

        return height;
    }

    /// <summary>
    /// Returns uvs of given sprite
    /// </summary>
    /// <param name="atlas">Atlas to get uvs from</param>
    /// <param name="name">Returns name of sprite to get uvs of</param>
    /// <returns></returns>
    public static Vector2[] GetTextureUVFromAtlas(UIAtlas atlas, string name)
    {
        // The sprite's y is measured from the top of the texture, while UVs start at the bottom,
        // hence texHeight minus y. For example, a 1024-high atlas with sprite y=0 and height=64
        // gives v from 960/1024=0.9375 to 1.
        UISpriteData sprite = atlas.GetSprite(name);
        int texWidth = atlas.texture.width;
        int texHeight = atlas.texture.height;

        // Order is bottom-left, top-right, bottom-right, top-left. Quad mesh triangles built on
        // these UVs rely on this order.
        return new Vector2[]
        {
            new Vector2(sprite.x / (float)texWidth, (texHeight - sprite.y - sprite.height) / (float)texHeight), // bottom-left
			new Vector2((sprite.x + sprite.width) / (float)texWidth, (texHeight - sprite.y) / (float)texHeight), // top-right
			new Vector2((sprite.x + sprite.width) / (float)texWidth, (texHeight - sprite.y - sprite.height) / (float)texHeight), // bottom-right
            new Vector2(sprite.x / (float)texWidth, (texHeight - sprite.y) / (float)texHeight) // top-left
        };
    }

    /// <summary>
    /// Returns gameobject of nguis uiroot.
    /// </summary>
    /// <returns></returns>
    public static GameObject GetUIRoot()
    {
        return GetUIRootComponent().gameObject;
    }

    /// <summary>
    /// Returns uiroot component of root object in the scene.
    /// </summary>
    /// <returns></returns>
    public static UIRoot GetUIRootComponent()
    {
        // UIRoot.list only fills from enabled UIRoots, so when it is empty the scene is searched.
        // Zero or several roots throw rather than picking one.
        if (UIRoot.list.Count < 1)
        {
            UIRoot[] uiroots = UnityEngine.Object.FindObjectsOfType<UIRoot>();

            if (uiroots == null || uiroots.Length < 1)
            {
                throw new UnityException("No UIRoot found");
            }
            if (uiroots.Length > 1)
            {
                throw new UnityException(string.Format("{0} UIRoot found. There should only be one", uiroots.Length));
            }

            return uiroots[0];
        }

        // With registered roots the first one is used, with no check for duplicates.
        return UIRoot.list[0];
    }

    /// <summary>
    /// Removes anchors from target if added.
    /// </summary>
    public static void RemoveAnchor(this UIRect target)
    {
        // Clearing only the targets keeps the relative and absolute values, so later setting a
        // target again brings back the old offsets.
        target.leftAnchor.target = null;
        target.rightAnchor.target = null;
        target.topAnchor.target = null;
        target.bottomAnchor.target = null;
    }

    /// <summary>
    /// Sets anchors to target with the given settings.
    /// </summary>
    /// <param name="target">Target UI panel to anchor</param>
    /// <param name="settings">Settings for anchoring</param>
    public static void SetAnchors(this UIRect target, List<AnchorSetting> settings)
    {
        // At most one setting per edge is meant. A duplicate slot within four items is not
        // rejected: the later one overwrites the earlier.
        if (settings.Count > 4)
        {
            throw new UnityException("Settings cannot contain more than 4 items");
        }

        foreach (AnchorSetting setting in settings)
        {
            UIRect.AnchorPoint toSet;

            switch (setting.Slot)
            {
                case AnchorSlot.Left:
                    {
                        toSet = target.leftAnchor;

                        // Left and right edges take Left, Right or Center only; top and bottom
                        // take Bottom, Top or Center. The checks below enforce this.
                        if (setting.SlotValue == AnchorValue.Bottom || setting.SlotValue == AnchorValue.Top)
                        {
                            throw new UnityException("Cannot assign a vertical anchor target to an horizontal slot");
                        }
                    }
                    break;
                case AnchorSlot.Right:
                    {
                        toSet = target.rightAnchor;

                        if (setting.SlotValue == AnchorValue.Bottom || setting.SlotValue == AnchorValue.Top)
                        {
                            throw new UnityException("Cannot assign a vertical anchor target to an horizontal slot");
                        }
                    }
                    break;
                case AnchorSlot.Bottom:
                    {
                        toSet = target.bottomAnchor;

                        if (setting.SlotValue == AnchorValue.Left || setting.SlotValue == AnchorValue.Right)
                        {
                            throw new UnityException("Cannot assign an horizontal anchor target to a vertical slot");
                        }
                    }
                    break;
                case AnchorSlot.Top:
                    {
                        toSet = target.topAnchor;

                        if (setting.SlotValue == AnchorValue.Left || setting.SlotValue == AnchorValue.Right)
                        {
                            throw new UnityException("Cannot assign an horizontal anchor target to a vertical slot");
                        }
                    }
                    break;
                default:
                    throw new UnityException("Invalid or uninitialized AnchorSlot value");
            }

            // relative is the fraction along the anchor target's axis: 0 is the left or bottom
            // edge, 1 the right or top edge, 0.5 the centre.
            switch (setting.SlotValue)
            {
                case AnchorValue.Center: toSet.relative = 0.5f; break;
                case AnchorValue.Left:
                case AnchorValue.Bottom:
                    {
                        toSet.relative = 0f;
                    }
                    break;
                case AnchorValue.Right:
                case AnchorValue.Top:
                    {
                        toSet.relative = 1f;
                    }
                    break;
                default:
                    throw new UnityException("Invalid or uninitialized AnchorValue value");
            }

            toSet.target = setting.Transform;
            // absolute is a pixel offset added to the relative point. Positive values move right
            // or up.
            toSet.absolute = setting.Value;
        }

        // ResetAnchors recalculates the cached anchor state after the targets change, and
        // UpdateAnchors then applies it this frame instead of waiting.
        target.ResetAnchors();
        target.UpdateAnchors();
    }

    /// <summary>
    /// Gives different anchor values to the target thats correspond to the given values in parent object space (Note: Withouth units).
    /// </summary>
    /// <param name="target">Target UI panel to update anchors at</param>
    /// <param name="parent">Parent object to get anchors relative to</param>
    /// <param name="left">Left anchor position relative to parent</param>
    /// <param name="right">Right anchor position relative to parent</param>
    /// <param name="bottom">Bottom anchor position relative to parent</param>
    /// <param name="top">Top anchor position relative to parent</param>
    public static void SetUnifiedAnchors(UIRect target, Transform parent, int left, int right, int bottom, int top)
    {
        // Each edge is pinned to the matching edge of the parent, so all four zeros in
        // SetUnifiedAnchorsToZero make the target fill the parent exactly.
        List<AnchorSetting> settings = new List<AnchorSetting>
        {
            new AnchorSetting(parent, AnchorSlot.Left, AnchorValue.Left, left),
            new AnchorSetting(parent, AnchorSlot.Right, AnchorValue.Right, right),
            new AnchorSetting(parent, AnchorSlot.Bottom, AnchorValue.Bottom, bottom),
            new AnchorSetting(parent, AnchorSlot.Top, AnchorValue.Top, top)
        };

        SetAnchors(target, settings);
    }

    /// <summary>
    /// Sets zero anchors to given target.
    /// </summary>
    /// <param name="target">Target to modify</param>
    /// <param name="parent">Parent object to use zero points from</param>
    public static void SetUnifiedAnchorsToZero(this UIRect target, Transform parent)
    {
        SetUnifiedAnchors(target, parent, 0, 0, 0, 0);
    }

    /// <summary>
    /// Sets up the labels specifications.
    /// </summary>
    /// <param name="label">Label to modify</param>
    /// <param name="color">Color of the label</param>
    /// <param name="fontSize">Fontsize of the label</param>
    /// <param name="text">Text of the label</param>
    public static void SetUpUILabel(UILabel label, Color color, int fontSize, string text)
    {
        label.color = color;
        label.fontSize = fontSize;
        label.text = text;
    }
    /// <summary>
    /// Sets widgets anchors to the given game object.
    /// </summary>
    /// <param name="target">Widget to modify</param>
    /// <param name="targetObj">GameObject to get anchors values from</param>
    /// <param name="offset">YOffset for widget from the game object (downwards if negative)</param>
    public static void SetWidgetAnchorsToGameObject(UIWidget target, GameObject targetObj, int offset = 0, bool half = false)
    {
        Camera cam = NGUITools.FindCameraForLayer(targetObj.layer);
        if (cam != null)
        {
            // Only active renderers count. If there are none, the widget's own height stands in
            // for the object's half-height.
            Renderer[] renderers = targetObj.GetComponentsInChildren<Renderer>(false);
            int anchorOffset;

            if (renderers.Length == 0)
            {
                anchorOffset = target.height;
            }
            else
            {
                Bounds screenBounds = new Bounds(Vector3.zero, Vector3.zero);
                for (int cnt = 0; cnt < renderers.Length; cnt++)
                {
                    // Particle renderers are left out so their changing bounds do not inflate the
                    // box.
                    if (renderers[cnt].GetComponent<ParticleSystem>() != null)
                    {
                        continue;
                    }
                    
                    // A zero-size box marks the first renderer to use. A renderer whose bounds are
                    // zero-size does the same, so the next renderer replaces it rather than being
                    // added to it.
                    if(screenBounds.size == Vector3.zero)
                    {
                        screenBounds = renderers[cnt].bounds;
                        continue;
                    }
                    screenBounds.Encapsulate(renderers[cnt].bounds);
                }
                
                // ToScreenSpace takes the world box into screen pixels, so extents.y is half the
                // on-screen height of the object.
                screenBounds = screenBounds.ToScreenSpace(cam);
                anchorOffset = Mathf.RoundToInt(screenBounds.extents.y);
                        
            }

            // target.width / 2 is integer division, so it already truncates: width 101 gives 50,
            // and the widget spans -50..50, 100 pixels.
            int width = Mathf.RoundToInt(target.width / 2);

            if (!half)
            {
                // The bottom sits anchorOffset+offset above the object's centre, and the widget
                // keeps its own height above that. Example: half-height 40, offset 10, widget
                // height 30 gives bottom 50 and top 80.
                SetUnifiedAnchors(target, targetObj.transform, -width, width, (anchorOffset + offset), (anchorOffset + target.height + offset));
            }
            else
            {
                int height = Mathf.RoundToInt(target.height / 2);

                // With half set, the widget is centred on the object, moved only by offset, and
                // the renderer-based anchorOffset is ignored.
                SetUnifiedAnchors(target, targetObj.transform, -width, width, -height + offset, height + offset);
            }
        }
    }
    /// <summary>
    /// Set the widget anchors to a gameobject without using the renerer to determine the height
    /// </summary>
    /// <param name="target">Widget to modify</param>
    /// <param name="targetObj">GameObject to get anchors values from</param>
    /// <param name="offset">YOffset for widget from the game object (downwards if negative)</param>
    public static void SetWidgetAnchorsToGameObjectNotRenderer(UIWidget target, GameObject targetObj, int offset = 0)
    {
        // Like the renderer version, but the bottom edge sits at offset from the object's centre
        // with no allowance for its size. No camera is needed.
        int width = Mathf.RoundToInt(target.width / 2);
        SetUnifiedAnchors(target, targetObj.transform, -width, width, offset, target.height + offset);
    }
    /// <summary>
    /// Sets widgets anchors to the given game object.
    /// </summary>
    /// <param name="target">Widget to modify</param>
    /// <param name="targetObj">GameObject to get anchors values from</param>
    /// <param name="layer">Camera layer for screen space translating</param>
    /// <param name="offset">YOffset for widget from the game object (downwards if negative)</param>
    public static void SetWidgetAnchorsToGameObject(UIWidget target, GameObject targetObj, int layer, int offset)
    {
        // The camera comes from the given layer rather than the object's own layer, and only the
        // root's renderer is measured. Nothing happens when no camera renders that layer.
        Camera cam = NGUITools.FindCameraForLayer(layer);
        if (cam != null)
        {
            Bounds screenBounds = targetObj.renderer.bounds.ToScreenSpace(cam);

            int width = Mathf.RoundToInt(target.width / 2);
            int anchorOffset = Mathf.RoundToInt(screenBounds.extents.y);

            SetUnifiedAnchors(target, targetObj.transform, -width, width, (anchorOffset + offset), (anchorOffset + target.height + offset));
        }
    }

    /// <summary>
    /// Sets the target depth to the given value.
    /// </summary>
    /// <param name="target">Target to modify depth of</param>
    /// <param name="value">Depth value to set</param>
    public static void SetWidgetDepthsTo(Transform target, int value)
    {
        // Depth grows by one per hierarchy level, so siblings share a depth and children draw over
        // their parent.
        UIWidget w = target.GetComponent<UIWidget>();
        if (w)
        {
            w.depth = value;
        }

        for (int index = 0; index < target.childCount; ++index)
        {
            SetWidgetDepthsTo(target.GetChild(index), value + 1);
        }
    }
    
    /// <summary>
    /// Shifts every widget in the subtree by the same amount, inactive ones included. Panels are
    /// not changed.
    /// </summary>
    public static void IncrWidgetDepthsBy(Transform target, int value)
    {
        UIWidget w = target.GetComponent<UIWidget>();
        if (w)
        {
            w.depth += value;
        }

        for (int index = 0; index < target.childCount; ++index)
        {
            IncrWidgetDepthsBy(target.GetChild(index), value);
        }
    }
    
    /// <summary>
    /// Simple calculation casted to a method just for self documenting code.
    /// </summary>
    public static int CalculateNextDepth(this GameObject go)
    {
        // Takes the highest of NGUI's next depth and every widget and panel depth under go, then
        // adds one. Inactive children are skipped, so their depths are not counted.
        int depth = NGUITools.CalculateNextDepth(go);

        // iterate through all children UIWidgets and UIPanels and found the highest depth
        var widgets = go.GetComponentsInChildren<UIWidget>();
        var panels = go.GetComponentsInChildren<UIPanel>();

        foreach (var w in widgets)
        {
            depth = Mathf.Max(depth, w.depth);
        }

        foreach (var p in panels)
        {
            depth = Mathf.Max(depth, p.depth);
        }
        return depth + 1;
    }
}
