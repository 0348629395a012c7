/*
 * A panel that can shrink the constraint area by a fixed padding on each side and offers a
 * centre-point constraint.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIPanelMod : UIPanel {
    [HideInInspector][SerializeField] Vector2 mDiscretePadding = new Vector2(4, 4);
    public bool useDiscretePadding = true;

    public Vector2 discretePadding {
        get {
            return mDiscretePadding;
        }
        set {
            mDiscretePadding = value;
        }
    }

    /// <summary>
    /// For SoftClip or ConstrainButDontClip with padding on, the content is constrained to the clip
    /// region shrunk by the padding. For example, a region centred at 0 sized 400×300 with padding
    /// (4,4) gives bounds (-196,-146) to (196,146). Other cases use the base calculation.
    /// </summary>
    public override Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max) {
        if (useDiscretePadding) {
            if (clipping == UIDrawCall.Clipping.SoftClip || clipping == UIDrawCall.Clipping.ConstrainButDontClip) {
                Vector4 cr = finalClipRegion;
                float right = cr.z * .5f;
                float bottom = cr.w * .5f;
                Vector2 vecMin = new Vector2(min.x, min.y);
                Vector2 vecMax = new Vector2(max.x, max.y);
                Vector2 vecMinBound = new Vector2(cr.x - right, cr.y - bottom);
                Vector2 vecMaxBound = new Vector2(cr.x + right, cr.y + bottom);
                vecMinBound.x += mDiscretePadding.x;
                vecMinBound.y += mDiscretePadding.y;
                vecMaxBound.x -= mDiscretePadding.x;
                vecMaxBound.y -= mDiscretePadding.y;
                return NGUIMath.ConstrainRect(vecMin, vecMax, vecMinBound, vecMaxBound);
            }
        }
        return base.CalculateConstrainOffset(min, max);
    }

    /// <summary>
    /// Constrains to a 2-by-2 area around the clip centre instead of the full region, ignoring
    /// clipping mode and padding.
    /// </summary>
    public Vector3 CalcCenterConstrainOffset(Vector2 min, Vector2 max) {
        Vector4 cr = finalClipRegion;
        float right = 1f;
        float bottom = 1f;
        Vector2 vecMin = new Vector2(min.x, min.y);
        Vector2 vecMax = new Vector2(max.x, max.y);
        Vector2 vecMinBound = new Vector2(cr.x - right, cr.y - bottom);
        Vector2 vecMaxBound = new Vector2(cr.x + right, cr.y + bottom);
        return NGUIMath.ConstrainRect(vecMin, vecMax, vecMinBound, vecMaxBound);
    }

    protected override void OnEnable () {
        base.OnEnable();
        Refresh();
    }
}
