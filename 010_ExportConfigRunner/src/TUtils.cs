/*
 * Gives list helpers for any element type, comparing items with Equals.
 */
using System;
using System.Collections.Generic;

namespace ExportConfigRunner
{
	/// <summary>
	/// A small collection of generic list helper methods.
	/// </summary>
	class TUtils<T>
	{
		internal static void Append(List<T> a, List<T> b)
		{
			foreach (T obj in b)
			{
				a.Add(obj);
			}
		}

		/// <summary>
		/// Keeps only the first occurrence of each value, in source order: [a, b, a, c] gives [a,
		/// b, c], and source is left unchanged.
		/// </summary>
		internal static List<T> GetRemovedDuplicates(List<T> source)
		{
			List<T> dest = new List<T>();
			foreach (T obj in source)
			{
				if (!IsInList(dest, obj))
				{
					dest.Add(obj);
				}
			}
			return dest;
		}

		internal static bool IsInList(List<T> list, T findme)
		{
			foreach (T obj in list)
			{
				if (obj.Equals(findme))
					return true;
			}
			return false;
		}
		
		internal static bool IsInList(T[] list, T findme)
		{
			foreach (T obj in list)
			{
				if (obj.Equals(findme))
					return true;
			}
			return false;
		}
	}
}
