/*
 * Keeps a scroll view centred on a chosen child index. Start runs Setup, which builds a per-scene
 * key and listens for drag ends. With rememberValues, the index is kept in a static map, so it
 * outlives this component. Update retries centring until a move is issued or the view is already
 * in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/AOE/Interaction/ScrollView Set Page")]
public class UIScrollViewSetPage : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it; entries are keyed by scene name and object name.
    /// </summary>
    private static Dictionary<String, int> map = new Dictionary<string, int>();

    private string      key;
    [SerializeField]
    private int         centerAt = 0;
    [SerializeField]
    private bool        rememberValues = false;
    private ListWrapper list = new ListWrapper();
    private bool needUpdate = true;
    private bool needSetup = true;

    public int CenterAt
    {
        get { return centerAt; }
        set
        {
            if (centerAt != value)
            {
                centerAt = value;
                needUpdate = true;
            }
        }
    }

    void Start()
    {
        if (needSetup)
            Setup();
    }

    private void Setup()
    {
        list.Initialize(this.gameObject);
        if (!list.isValid) throw new UnityException("Could not setup UIScrollViewSetPage");

        key = string.Format("{0}/{1}", Application.loadedLevelName, this.name);

        list.onDragFinished += OnDragFinished;

        // Only the first instance with a given key seeds the map from the serialized value; later
        // ones reuse the stored index.
        if (rememberValues && !map.ContainsKey(key))
            map[key] = centerAt; 

        needSetup = false;
    }

    void OnEnable()
    {
        // Each enable forces a re-centre on the next Update.
        needUpdate = true;
    }

    private void OnDragFinished()
    {
        if (!list.isValid) return;

        int centerIndex = list.CenterIndex;
        // An empty key means Setup has not run yet; out-of-range indexes are ignored.
        if (!string.IsNullOrEmpty(key) && (centerIndex >= 0 && centerIndex < list.Container.transform.childCount))
        {   
            if (rememberValues)
                map[key] = centerIndex;
            
            centerAt = centerIndex;
            UpdateScrollview();
        }
    }

    public void RequestRefresh()
    {
        this.needSetup = true;
    }

    void Update()
    {
        if (needUpdate && UpdateScrollview())
            needUpdate = false;
    }

    private bool UpdateScrollview()
    {
        if (list.Container.transform.childCount > 0)
        {
            int currentIndex = list.CenterIndex;
            int targetIndex  = centerAt;
            if (rememberValues)
            {
                // The stored value overrides centerAt. Setup has already put the key in the map,
                // so this lookup finds it.
                targetIndex = map[this.key];
            }

            // Returns true after issuing a move so Update clears the flag. If no move is needed it
            // clears the flag itself. With no children it returns false, so Update retries next
            // frame.
            if (targetIndex != currentIndex)
            {
                this.centerAt = targetIndex;
                list.CenterOn(centerAt);
                return true;
            }
            else
                needUpdate = false;
        }
        return false;
    }
}
