/*
 * Base class for tag wrappers that pull attributes out of one tag's text. The constructor stores
 * TegString and then calls the derived Parse. Derived field initializers have already run by then,
 * so defaults such as TegForm's "GET" method survive a missing attribute. GetAttributeValue
 * normalises the text and extracts one attribute. ToString prints the marked properties.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using Helpers.FastToString;

namespace HtmlParsing.Tegs
{
    public abstract class TegBase
    {
        private const string NULL_VALUE_STR = "<<<NULL>>>";
        public TegBase(string tegString)
        {
            TegString = tegString;
            Parse();
        }

        /// <summary>
        /// Rewrites the tag so that each attribute reads name=value: double quotes become single
        /// quotes, spaces around "=" are removed, and "&lt;" and "&gt;" each get one space on their
        /// inner side. Example: &lt;a href = "x"&gt; becomes &lt; a href='x' &gt;.
        /// </summary>
        protected string PrepareTegString(string tegString)
        {
            string result = tegString;
            result = result.Replace("\"", "'");
            while (result.Contains(" =")) result = result.Replace(" =", "=");
            while (result.Contains("= ")) result = result.Replace("= ", "=");
            while (result.Contains("< ")) result = result.Replace("< ", "<");
            result = result.Replace("<", "< ");
            while (result.Contains(" >")) result = result.Replace(" >", ">");
            result = result.Replace(">", " >");
            return result;
        }

        abstract public string TegName { get; }
        protected abstract void Parse();

        protected string GetAttributeValue(string attributeName, string tegString)
        {
            string attrName = attributeName.ToUpper().Trim();
            string preparedTegString = PrepareTegString(tegString);
            string preparedUpperTegString = preparedTegString.ToUpper();
            // The name is upper-cased and searched for in an upper-cased copy of the text, so the
            // lookup ignores case. The value is the run of non-whitespace characters after "=".
            Regex regex = new Regex(attrName + "=[^\\s]+");
            MatchCollection matches = regex.Matches(preparedUpperTegString);
            if (matches == null || matches.Count < 1) return null;
            // A repeated attribute throws InvalidTegFormatException instead of returning one of
            // the values.
            if (matches.Count > 1)
                throw new Exceptions.InvalidTegFormatException("Teg " + TegName.ToUpper() +
                                                               " contains more than 1 " + attrName + " attribute!");
            // The match position is reused on the prepared text before upper-casing, so the value
            // keeps its original case.
            var val = preparedTegString.Substring(matches[0].Index, matches[0].Length);
            // Only the first "=" separates the name from the value, and the later parts are joined
            // back. For example, href='a.php?x=1' splits into href, 'a.php?x and 1', is rejoined
            // to 'a.php?x=1', and returns a.php?x=1 once the quotes are removed.
            var parts = val.Split('=');
            if (parts.Length > 1)
            {
                var value = parts[1];
                for (var index = 2; index < parts.Length; index++)
                    value += "=" + parts[index];
                return value.Replace("'", string.Empty);
            }
            return string.Empty;
        }

        /// <summary>
        /// Each property marked with PrintableAttr becomes one line of the form name = |value|. The
        /// line uses PublicName when it is set, otherwise the property name, and prints a marker
        /// string for null.
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;
            var properties = GetType().GetProperties();
            foreach (var prop in properties)
            {
                var attrs = prop.GetCustomAttributes(typeof(PrintableAttrAttribute), true);
                if (attrs.Length < 1) continue;
                var attr = attrs[0] as PrintableAttrAttribute;
                var name = attr.PublicName ?? prop.Name;
                var pv = prop.GetValue(this, null);
                var value = pv == null ? NULL_VALUE_STR : pv.ToString();
                result += name + " = |" + value + "|" + Environment.NewLine;
            }
            return result;
        }
        private string _tegString = null;
        public string TegString
        {
            get { return _tegString; }
            set { _tegString = value; }
        }
        /// <summary>
        /// String concatenation treats null parts as empty, so a form with no closing tag yields
        /// only the opening tag.
        /// </summary>
        public string TegContent { get { return OpenTeg + TegInnerText + CloseTeg; } }
        private string _tegInnerText = null;
        public string TegInnerText
        {
            get { return _tegInnerText; }
            set { _tegInnerText = value; }
        }
        private string _openTeg = null;
        public string OpenTeg
        {
            get { return _openTeg; }
            set { _openTeg = value; }
        }
        private string _closeTeg = null;

        [PrintableAttr]
        public string CloseTeg
        {
            get { return _closeTeg; }
            set { _closeTeg = value; }
        }
    }
}
