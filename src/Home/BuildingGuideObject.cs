/*
 * Lets callers show or hide the arrow object assigned in the Unity inspector.
 */
namespace Home
{
    using UnityEngine;

    public class BuildingGuideObject : MonoBehaviour
    {
        public void ArrowVisible(bool isVisible)
        {
            this.arrows.SetActive(isVisible);
        }

        [SerializeField]
        private GameObject arrows;
    }
}
