/*
 * Tests whether one Bounds encloses another by checking the target's min and max corners.
 */
namespace UnityEngine
{
    public static class BoundsExtension
    {
        public static bool ContainBounds(this Bounds bounds, Bounds target)
        {
            return bounds.Contains(target.min) && bounds.Contains(target.max);
        }
    }
}
