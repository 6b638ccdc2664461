/*
 * Parses an anchor tag's text, reading its href attribute once during construction. Href is
 * printable, so TegBase.ToString lists it.
 */
using Helpers.FastToString;

namespace HtmlParsing.Tegs
{
    class TegA : TegBase
    {
        private const string ATTR_NAME_HREF = "href";
        public TegA(string tegString) : base(tegString)
        {
        }
        public override string TegName
        {
            get { return "a"; }
        }
        protected override void Parse()
        {
            // Href is null when the tag has no href attribute.
            Href = GetAttributeValue(ATTR_NAME_HREF, TegString);
        }
        private string _href = null;

        [PrintableAttr(PublicName = "Href")]
        public string Href
        {
            get { return _href; }
            set { _href = value; }
        }
    }
}
