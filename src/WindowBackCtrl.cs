/*
 * Drives a window's close/back button: it swaps the button's sprite between two icons and records
 * which one is showing, attaches or clears click callbacks, and turns pressing on or off.
 * Initialize is called with a scene node. It pins the movable sprite to that node's bottom-left
 * corner, then lifts this widget's depth to at least the highest depth under the parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowBackCtrl : MonoBehaviour
{
    [SerializeField]
    Transform movableObject;
    [SerializeField]
    UIButtonAOE button;
    [SerializeField]
    UISprite sprite;
    readonly List<string> spriteNames = new List<string> { "btn-close", "btn-back" };

    public event System.Action<WindowBackCtrl> onStatusChanged;
    
    /// <summary>
    /// Starts true, so IsClose reads true until ChangeIcon is called.
    /// </summary>
    bool isClose = true;
    public bool IsClose { get { return isClose; } }
    public float ShowCloseDuration = 0.3f;

    public void SetButtonEvent(EventDelegate.Callback clickEvent)
    {
        EventDelegate.Add(button.GetComponent<UIButtonEvent>().onClick, clickEvent);
    }
    public void ResetButtonEvent()
    {
        button.GetComponent<UIButtonEvent>().onClick.Clear();
    }

    public void SetEnable(bool enabled)
    {
        button.isEnabled = enabled;
    }

    public void ChangeIcon(bool isClose)
    {
        sprite.spriteName = isClose ? spriteNames[0] : spriteNames[1];
        this.isClose = isClose;
    }

    public void Initialize(UISceneNode node)
    {
        ResetAnchors(node);

        // The depth starts one above the parent's depth and rises to the highest depth found under
        // the parent, including inactive widgets. For example, a parent at depth 4 with children
        // up to depth 9 gives 9.
        int baseDepth = NGUIToolsAOE.GetDepth(transform.parent.gameObject) + 1;
        UIWidget[] widgets = transform.parent.GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget widget in widgets)
        {
            baseDepth = Mathf.Max(baseDepth, widget.depth);
        }
        GetComponent<UIWidget>().depth = baseDepth;
        GetComponent<UIAutoAdjustDepth>().AdjustDepths();
    }

    void ResetAnchors(UISceneNode node)
    {
        Transform parent = node.transform;
        UISprite uisp = movableObject.GetComponent<UISprite>();
        // Right is measured from the node's left edge plus the sprite width, and top from the
        // bottom edge plus its height, so the sprite keeps its size at the corner. For example, a
        // width of 80 puts the right edge 80 units from the node's left edge.
        List<NGUIToolsAOE.AnchorSetting> settings = new List<NGUIToolsAOE.AnchorSetting>
        {
            // Left
            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left  , 0),
            // Right
            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Right , NGUIToolsAOE.AnchorValue.Left, uisp.width),
            // Bottom
            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom, 0),
            // Top
            new NGUIToolsAOE.AnchorSetting(parent, NGUIToolsAOE.AnchorSlot.Top , NGUIToolsAOE.AnchorValue.Bottom, uisp.height)
        };
        NGUIToolsAOE.SetAnchors(uisp, settings);
    }
}
