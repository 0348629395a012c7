using UnityEngine;

public static class BoundsExtensions
{
    /// <summary>
    /// 자신(3d 공간상의 볼륨)값을 카메라 공간의 위치로 변환 후 Bound를 생성한다
    /// </summary>
    /// <param name="camera"> 특정 바운드 범위를 변환할 대상 보는 시점 </param>
    public static Bounds ToScreenSpace(this Bounds bounds, Camera camera)
    {
        Vector3 screenSpaceCenter = camera.WorldToScreenPoint(bounds.center);
        Vector3 max = camera.WorldToScreenPoint(bounds.max);
        Vector3 min = camera.WorldToScreenPoint(bounds.min);
        // The screen size is the distance between the projected min and max corners, passed to
        // Bounds as a size. The center is projected separately.
        Vector3 extents = max - min;

        Bounds result =  new Bounds(screenSpaceCenter, extents);
        
        return result;
    }
}
