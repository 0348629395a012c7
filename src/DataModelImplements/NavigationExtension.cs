/*
 * Shuffles a list in place with a Fisher–Yates pass from the last index down, swapping each slot
 * with a random slot at or before it.
 */
using System;
using System.Collections.Generic;

namespace DataModelImplements
{
    public static class NavigationExtension
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            Random rnd = new Random(Environment.TickCount);
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rnd.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
