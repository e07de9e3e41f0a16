/*
 * Copies a sequence into a new list, then either shuffles it in place with Fisher–Yates or sorts
 * it with the default comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class EnumerableExtensions
{
	public static List<T> Randomize<T>(this IEnumerable<T> source)
	{
		
		List<T> ret = source.ToList ();
		Random random = new Random ();
		int n = ret.Count;

		while (n > 1)
		{
			n--;
			// k may equal n, so an element can stay where it is.
			int k = random.Next(n + 1);

			T value = ret [k];
			ret [k] = ret [n];
			ret [n] = value;
		}

		return ret;
	}


	public static List<T> ToSortedList<T>(this IEnumerable<T> source)
	{
		List<T> sortedList = source.ToList ();
		sortedList.Sort ();
		return sortedList;
	}
}
