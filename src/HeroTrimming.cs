/*
 * Turns a comma-separated rectangle string from the model's trimming service into a Rect.
 */
using System;
using UnityEngine;

public class HeroTrimming
{
    public static Rect Get(string key, string category)
    {
        var str = Model.Instance.D.HeroTrimmingService.GetHeroTrimmingMaster(key, category);
        var arr = str.Split(new []{','});
        // Any field count other than four gives an all-zero Rect.
        if (arr.Length != 4)
            return new Rect(0,0,0,0);

        return new Rect(float.Parse(arr[0]),float.Parse(arr[1]),float.Parse(arr[2]),float.Parse(arr[3]));
    }
}
