/*
 * Switches a drag-loading placeholder between three child states (dragging, past the release
 * threshold, loading); each Show method leaves only its own child active, and the list calls them
 * as the overrun changes.
 */
using UnityEngine;

public class VerticalListDragLoadingItem : MonoBehaviour {
    [SerializeField] GameObject draggingInfo = null;
    [SerializeField] GameObject draggingOverInfo = null;
    [SerializeField] GameObject loadingInfo = null;

    /// <summary>
    /// All three start hidden until the list first calls a Show method.
    /// </summary>
    void Awake() 
    {
        draggingInfo.SetActive(false);
        draggingOverInfo.SetActive(false);
        loadingInfo.SetActive(false);
    }

    public void ShowDraggingInfo()
    {
        if (!draggingInfo.activeInHierarchy)
            draggingInfo.SetActive(true);
        if (draggingOverInfo.activeInHierarchy)
            draggingOverInfo.SetActive(false);
        if (loadingInfo.activeInHierarchy)
            loadingInfo.SetActive(false);
    }

    public void ShowDraggingOverInfo()
    {
        if (draggingInfo.activeInHierarchy)
            draggingInfo.SetActive(false);
        if (!draggingOverInfo.activeInHierarchy)
            draggingOverInfo.SetActive(true);
        if (loadingInfo.activeInHierarchy)
            loadingInfo.SetActive(false);
    }

    public void ShowLoadingInfo()
    {
        if (draggingInfo.activeInHierarchy)
            draggingInfo.SetActive(false);
        if (draggingOverInfo.activeInHierarchy)
            draggingOverInfo.SetActive(false);
        if (!loadingInfo.activeInHierarchy)
            loadingInfo.SetActive(true);
    }
}
