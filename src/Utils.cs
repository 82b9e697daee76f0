/*
 * Adds an extension that picks a uniformly random element from any sequence.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Utils
{
    public static T RandomElement<T>(this IEnumerable<T> list) {
        // The integer Random.Range leaves out its upper bound, so indices run from 0 to Count - 1.
        // An empty sequence throws.
        return list.ElementAt (Random.Range (0, list.Count ()));
    }

}
