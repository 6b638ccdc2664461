/*
 * String tests: blank detection, and a containment check that first normalises both strings by the
 * requested modifications, plus the space-collapsing step it uses. IsContains settles null and
 * empty inputs itself, then applies each modification in the order given to both strings alike and
 * ends with an ordinal Contains.
 */
using System;

namespace Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// Determines whether string is null or exists from white spaces
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static bool IsnullOrBlank(this String src)
        {
            // Trim strips all whitespace, so tabs and line breaks count as blank too.
            return src == null || src.Trim() == String.Empty;
        }

        public static bool IsContains(String src, String part, params StringCompareModifications[] modifications)
        {
            bool result = false;
            // Null matches only null, empty matches only empty, and a non-empty source never
            // contains an empty part, unlike String.Contains, which returns true for it.
            if (src == null)
                return part == null;
            if (part == null)
                return false;
            if (src == String.Empty)
                return part == String.Empty;
            if (part == String.Empty)
                return false;
            //modifications check
            String srcToCheck = src;
            String partToCheck = part;
            if (!CollectionHelper.IsNullOrEmpty(modifications))
            {
                foreach (StringCompareModifications modification in modifications)
                {
                    // Each value is matched alone, so a combined value such as RemoveCase |
                    // RemoveSpaces (5) reaches the default and throws. Example: 'Hello  World' and
                    // 'hello world' with RemoveCase, RemoveDoubleSpaces both become 'HELLO WORLD',
                    // giving true.
                    switch (modification)
                    {
                        case StringCompareModifications.RemoveCase:
                            srcToCheck = srcToCheck.ToUpper();
                            partToCheck = partToCheck.ToUpper();
                            break;
                        case StringCompareModifications.RemoveDoubleSpaces:
                            srcToCheck = RemoveDoubleSpaces(srcToCheck);
                            partToCheck = RemoveDoubleSpaces(partToCheck);
                            break;
                        case StringCompareModifications.RemoveSpaces:
                            srcToCheck = srcToCheck.Replace(" ", String.Empty);
                            partToCheck = partToCheck.Replace(" ", String.Empty);
                            break;
                        // Only the Environment.NewLine sequence is removed, so where that is \r\n
                        // a lone \n stays.
                        case StringCompareModifications.RemovenewLines:
                            srcToCheck = srcToCheck.Replace(Environment.NewLine, String.Empty);
                            partToCheck = partToCheck.Replace(Environment.NewLine, String.Empty);
                            break;
                        default:
                            throw new Exception("Unknown type of StringCompareModifications");
                    }
                }
            }
            result = srcToCheck.Contains(partToCheck);
            return result;
        }

        /// <summary>
        /// Replaces all double spaces in the string to single
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static String RemoveDoubleSpaces(String src)
        {
            if (src == null || src == String.Empty)
                return src;
            // One Replace pass is not enough: three spaces become two, so the loop repeats until
            // no pair remains; four spaces go to two, then one.
            while (src.IndexOf("  ") >= 0)
                src = src.Replace("  ", " ");
            return src;
        }
    }
    public enum StringCompareModifications
    {
        RemoveCase = 1,
        RemoveDoubleSpaces = 2,
        RemoveSpaces = 4,
        RemovenewLines = 8 
    }
}
