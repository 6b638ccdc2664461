// Stand-in for MSHTML, the HTML engine of Windows' browser, which no package serves and which
// cannot run on this platform. It holds only the members that HtmlParsing calls: the text
// written to the document is parsed by HtmlAgilityPack, and every answer comes from that document.
using System.Collections;
using System.Linq;
using System.Text;
using HtmlAgilityPack;

namespace mshtml
{
    public interface IHTMLDocument2
    {
        void write(params object[] psarray);
        void close();
        IHTMLElement body { get; }
    }

    public interface IHTMLElement
    {
        string tagName { get; }
        object all { get; }
        object getAttribute(string strAttributeName, int lFlags);
    }

    public interface IHTMLElementCollection : IEnumerable
    {
    }

    public interface IHTMLFormElement
    {
        string method { get; }
        string action { get; }
    }

    public interface IHTMLAnchorElement
    {
        string href { get; }
    }

    public interface IHTMLInputElement
    {
        string type { get; }
        IHTMLFormElement form { get; }
    }

    public class HTMLDocumentClass : IHTMLDocument2
    {
        private readonly StringBuilder _written = new StringBuilder();
        private HtmlDocument _document;

        public void write(params object[] psarray)
        {
            foreach (var part in psarray) _written.Append(part);
        }

        /// <summary>
        /// Ends the write stream and builds the document from what was written.
        /// </summary>
        public void close()
        {
            _document = new HtmlDocument();
            _document.LoadHtml(_written.ToString());
        }

        /// <summary>
        /// Text without a body element is taken as the body itself, as the engine does.
        /// </summary>
        public IHTMLElement body
        {
            get
            {
                if (_document == null) return null;
                return HTMLElement.Wrap(_document.DocumentNode.SelectSingleNode("//body") ?? _document.DocumentNode);
            }
        }
    }

    public class HTMLElement : IHTMLElement
    {
        protected HtmlNode Node { get; private set; }

        protected HTMLElement(HtmlNode node)
        {
            Node = node;
        }

        public static HTMLElement Wrap(HtmlNode node)
        {
            switch (node.Name)
            {
                case "form": return new HTMLFormElement(node);
                case "a": return new HTMLAnchorElement(node);
                case "input": return new HTMLInputElement(node);
                default: return new HTMLElement(node);
            }
        }

        public string tagName
        {
            get { return Node.Name.ToUpperInvariant(); }
        }

        /// <summary>
        /// Every element below this one, in document order.
        /// </summary>
        public object all
        {
            get { return new HTMLElementCollection(Node.Descendants().Where(n => n.NodeType == HtmlNodeType.Element).Select(Wrap).ToList()); }
        }

        /// <summary>
        /// The name is matched without regard to case; an absent attribute gives null.
        /// </summary>
        public object getAttribute(string strAttributeName, int lFlags)
        {
            var attribute = Node.Attributes[strAttributeName.ToLowerInvariant()];
            return attribute == null ? null : attribute.DeEntitizeValue;
        }

        protected string GetAttribute(string name, string defaultValue)
        {
            return (string)getAttribute(name, 0) ?? defaultValue;
        }
    }

    public class HTMLElementCollection : IHTMLElementCollection
    {
        private readonly IList _elements;

        public HTMLElementCollection(IList elements)
        {
            _elements = elements;
        }

        public IEnumerator GetEnumerator()
        {
            return _elements.GetEnumerator();
        }
    }

    public class HTMLFormElement : HTMLElement, IHTMLFormElement
    {
        public HTMLFormElement(HtmlNode node) : base(node)
        {
        }

        public string method
        {
            get { return GetAttribute("method", "get"); }
        }

        public string action
        {
            get { return GetAttribute("action", null); }
        }
    }

    public class HTMLAnchorElement : HTMLElement, IHTMLAnchorElement
    {
        public HTMLAnchorElement(HtmlNode node) : base(node)
        {
        }

        public string href
        {
            get { return GetAttribute("href", null); }
        }
    }

    public class HTMLInputElement : HTMLElement, IHTMLInputElement
    {
        public HTMLInputElement(HtmlNode node) : base(node)
        {
        }

        public string type
        {
            get { return GetAttribute("type", "text"); }
        }

        /// <summary>
        /// The form that encloses the input, or null outside every form.
        /// </summary>
        public IHTMLFormElement form
        {
            get
            {
                var formNode = Node.Ancestors("form").FirstOrDefault();
                return formNode == null ? null : new HTMLFormElement(formNode);
            }
        }
    }
}
