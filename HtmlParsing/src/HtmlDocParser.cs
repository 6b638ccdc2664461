/*
 * Finds form, input and link tags in raw markup with regular expressions, not with a DOM.
 * GetFormTegs pairs each opening form tag with the next closing form tag and parses its attributes
 * through TegForm. GetInputValue and GetAHref take the first match of a pattern supplied by the
 * caller and read one attribute through TegInput or TegA.
 */
using System.Collections;
using System.Text.RegularExpressions;
using HtmlParsing.Tegs;

namespace HtmlParsing
{
    public class HtmlDocParser
    {
        public static Hashtable GetFormTegs(string content)
        {
            Hashtable result = new Hashtable();
            string pattern = "<[ \\f\\n\\r\\t\\v]*form[^>]*>";
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            MatchCollection matches = regex.Matches(content);
            // When there is no opening form tag the method returns null, not an empty table, so
            // callers must test for null.
            if (matches.Count <= 0) return null;
            foreach (Match match in matches)
            {
                TegForm teg = new TegForm(match.Value);
                // The search for the closing tag starts just past this opening tag. When no
                // closing tag follows, TegInnerText and CloseTeg stay null.
                int startIndex = match.Index + match.Length;
                teg.OpenTeg = match.Value;
                SetInnerTextAndContent(teg, content, startIndex);
                // A form without a name gets a random GUID key so that it still fits in the table.
                // Two forms with the same name, ignoring case, make Hashtable.Add throw
                // ArgumentException.
                string key = (teg.Name == null || teg.Name.Trim() == string.Empty) ?
                    System.Guid.NewGuid().ToString() :
                    teg.Name;
                result.Add(key.ToUpper(), teg);
            }
            return result;
        }

        public static void SetInnerTextAndContent(TegForm form, string content, int startAt)
        {
            string pattern = "<[ \\f\\n\\r\\t\\v]*/[ \\f\\n\\r\\t\\v]*form[ \\f\\n\\r\\t\\v]*>";
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            Match match = regex.Match(content, startAt);
            if (match == null || !match.Success) return;
            form.TegInnerText = content.Substring(startAt, match.Index - startAt);
            form.CloseTeg = match.Value;
        }

        public static string GetSearchContent(string content, string pattern)
        {
            // The pattern runs on a lower-cased copy of the content, so it must be written in
            // lower case. The text is then cut from the original content at the match's index and
            // length, so it keeps its case.
            string lContent = content.ToLower();
            var regex = new Regex(pattern);
            MatchCollection matches = regex.Matches(lContent);
            // No match gives null, and the callers below then return null.
            if (matches.Count <= 0) return null;
            string result = content.Substring(matches[0].Index, matches[0].Length);
            return result;
        }

        public static string GetInputValue(string content, string pattern)
        {
            var result = GetSearchContent(content, pattern);
            if (result == null) return null;
            TegInput teg = new TegInput(result);
            return teg.Value;
        }

        public static string GetAHref(string content, string pattern)
        {
            var result = GetSearchContent(content, pattern);
            if (result == null) return null;
            TegA teg = new TegA(result);
            return teg.Href;
        }
    }
}
