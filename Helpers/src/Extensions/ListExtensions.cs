/*
 * List helpers: AddIfNotExist keeps items unique by the default equality used by Contains, and
 * RemoveIfExist removes only the first equal item.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Helpers.Extensions
{
	public static class ListExtensions
	{
		public static void AddIfNotExist<T>(this List<T> list, T item)
		{
			if (list.Contains(item)) return;
			list.Add(item);
		}

        public static void RemoveIfExist<T>(this List<T> list, T item)
        {
            if (!list.Contains(item)) return;
            list.Remove(item);
        }
	}
}
