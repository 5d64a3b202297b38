/*
 * Lazily yields a value while a condition holds, stepping it with a supplied function each time,
 * like a for loop.
 */
using System;
using System.Collections.Generic;

namespace EnumberatorExtensions
{
	public static class EnumeratorExtention
	{
		public static IEnumerable<T> EnumerateFor<T>(this T value, Func<T, bool> condition, Func<T, T> iteration)
		{
			while(condition.Invoke(value))
			{
				yield return value;
				value = iteration.Invoke(value);
			}
		}
	}
}
