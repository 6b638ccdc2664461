/*
 * Dictionary helpers that tolerate existing and missing keys: AddOrReset overwrites an existing
 * key instead of throwing as Add does, and RemoveIfExist skips absent keys.
 */
using System.Collections.Generic;

namespace Helpers.Extensions
{
	public static class DictionaryExtansions
	{
		public static void AddOrReset<TK, TV>(this Dictionary<TK,TV> set,TK key, TV value)
		{
            if (set.ContainsKey(key))
                set[key] = value;
            else
                set.Add(key, value);
        }

        public static void RemoveIfExist<TK, TV>(this Dictionary<TK, TV> set, TK key)
        {
            if (set.ContainsKey(key))
                set.Remove(key);
        }
	}
}
