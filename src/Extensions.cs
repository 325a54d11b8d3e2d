/*
 * Both array helpers return new arrays and leave the input array unchanged, while ReverseRange
 * lazily counts downward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

//
// Misc extension code.
//

public static class Extensions
{
    public static T[] ExceptElement<T>(this T[] arr, int idx)
    {
        var res = new T[arr.Length - 1];
        // Removing index 2 from [a,b,c,d] copies [a,b], then [d], giving [a,b,d].
        if (idx > 0) Array.Copy(arr, res, idx);
        if (idx < arr.Length - 1)
            Array.Copy(arr, idx + 1, res, idx, arr.Length - idx - 1);
        return res;
    }

    public static T[] ReplaceElement<T>(this T[] arr, int idx, T elem)
    {
        var res = new T[arr.Length];
        Array.Copy(arr, res, arr.Length);
        res[idx] = elem;
        return res;
    }
	public static IEnumerable<int> ReverseRange(int start, int count)
	{
		int curr = start;
		// ReverseRange(5, 3) yields 5, 4, 3, and a count of zero yields nothing.
		for(int i = 0; i < count; i++)
		{
			yield return curr;
			curr--;
		}
	}
}
