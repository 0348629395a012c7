/*
 * Scales a production gauge widget with the battle camera's zoom and fills reserve badges from a
 * list of ids. In each LateUpdate, unless IsNoUpdateScale is set, the camera distance is compared
 * with the last value seen. Only when it changes is the distance mapped from the
 * MinDistance..MaxDistance range onto an x/y scale of 1.0 down to 0.5. OnDisable stores -1 so the
 * scale is recomputed when the gauge is enabled again.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIWidget))]
public class BattleUIProductionGauge : MonoBehaviour {
    [SerializeField]
    protected UILabel remainingTimeLabel;

    [SerializeField]
    protected UIProgressBar progressGauge;

	[SerializeField]
	private BadgeCtrl[] reserveIcons;
	[SerializeField]
	private UISmartGrid gridReserveIcon;

    private UIWidget widget;
    public UIWidget Widget
    {
        get
        {
            if(widget == null)
            {
                widget = GetComponent<UIWidget>();
            }
            return widget;
        }
    }

    private GameObject cacheGameObject;
    public GameObject CachedGameObject
    {
        get
        {
            return cacheGameObject ?? (cacheGameObject = gameObject);
        }
    }

    public float ProgressValue
    {
        get { return progressGauge.value; }
        set { progressGauge.value = value; }
    }

    public string RemainingTimeLabel
    {
        get { return remainingTimeLabel.text; }
        set { remainingTimeLabel.text = value; }
    }

    public bool IsNoUpdateScale = false;

    private float prevCameraDistance;

    private Battle.BattleCamera battleCamera;

    void LateUpdate()
    {
        if(IsNoUpdateScale) return;

        // Looks up the BattleCamera on Camera.main once and caches it.
        var camera = battleCamera ?? (battleCamera = Camera.main.GetComponent<Battle.BattleCamera>());

        if(prevCameraDistance == camera.CameraDistance) return;
        prevCameraDistance = camera.CameraDistance;
        float camLength = prevCameraDistance - camera.MinDistance;
        float camLengthRange = camera.MaxDistance - camera.MinDistance;
        // Example: Min 10, Max 30 and distance 20 give 0.5 of the range, so the scale is 0.75.
        // Because Lerp clamps, distances outside the range stay within 1.0 to 0.5.
        float scale = Mathf.Lerp(1.0f, 0.5f,camLength / camLengthRange);

        // This reads the Widget property, which fetches the widget on first use.
        Vector3 localScale = Widget.cachedTransform.localScale;
        localScale.x = localScale.y = scale;
        Widget.cachedTransform.localScale = localScale;
    }

    protected void OnDestroy()
    {
        cacheGameObject = null;
    }

    void OnDisable()
    {
        prevCameraDistance = -1.0f;
    }

	/// <summary>
	/// Ids go into the icons in order, surplus icons get 0, ids past the last icon are ignored, and
	/// a null list leaves every icon unchanged. For example, ids [5, 7] with three icons give 5, 7,
	/// 0.
	/// </summary>
	public void SetReserveIcon(List<int> id )
	{
		if( id == null) return;

		int idIdx = 0;
		int idCount = id.Count;

		for (int i = 0, max = reserveIcons.Length; i < max; i++) {
			var icon = reserveIcons [i];

			if (idIdx < idCount) {
				icon.Value = id[idIdx];
				idIdx++;
			}
			else {
				icon.Value = 0;
			}
		}

		if (gridReserveIcon != null) {
			gridReserveIcon.Reposition ();
		}
	}
}
