using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shuffles any IList in place with a Fisher–Yates pass that draws from one shared System.Random.
/// </summary>
public static class ListExtension
{
    private static System.Random rng = new System.Random();

    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        // Lists with 0 or 1 items are left unchanged.
        while (n > 1)
        {
            n--;
            // Picks k from 0 to n inclusive, so the item at position n can also stay where it is.
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
