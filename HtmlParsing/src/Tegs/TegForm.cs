using System;
using Helpers;
using Helpers.FastToString;

namespace HtmlParsing.Tegs
{
    public class TegForm : TegBase
    {
        private const string ATTR_NAME_NAME = "name";
        private const string ATTR_NAME_ID = "id";
        private const string ATTR_NAME_ACTION = "action";
        private const string ATTR_NAME_METHOD = "method";
        public TegForm(string tegString) : base(tegString)
        {
        }
        public override string TegName
        {
            get { return "form"; }
        }
        protected override void Parse()
        {
            Name = GetAttributeValue(ATTR_NAME_NAME, TegString);
            Action = GetAttributeValue(ATTR_NAME_ACTION, TegString) ?? Action;
            Id = GetAttributeValue(ATTR_NAME_ID, TegString);
            var method = GetAttributeValue(ATTR_NAME_METHOD, TegString);
            // A missing attribute leaves the declared default in place ("GET", and "#" for the action).
            Method = method ?? Method;
        }

        /// <summary>
        ///  Creates URL for submit the Form.
        /// </summary>
        /// <param name="baseUrl">base URL where the form is.</param>
        /// <returns>URL of Form action.</returns>
        public string CreateActionUrl(string baseUrl)
        {
            return CreateActionUrl(baseUrl, "http://");
        }

        /// <summary>
        /// Creates URL for submit the Form.
        /// </summary>
        /// <param name="baseUrl">base URL where the form is.</param>
        /// <param name="protocolName">how information sends to the server. http say the browser page settings</param>
        /// <returns>URL of Form action.</returns>
        public string CreateActionUrl(string baseUrl, string protocolName)
        {
            const string rootPath = "/";
            if (Action.StartsWith(protocolName, StringComparison.Ordinal)) return Action;
            // This makes sure baseUrl carries the protocol before it is joined.
            if (!baseUrl.StartsWith(protocolName, StringComparison.Ordinal)) baseUrl = protocolName + baseUrl;
            string result = null;
            if (!Action.StartsWith(rootPath, StringComparison.Ordinal))
            {
                // A relative action is appended to the whole base URL, which already carries the
                // protocol, and ClearUrl tidies the doubled slashes.
                result = baseUrl + @"/" + Action;
                result = UrlHelper.ClearUrl(result);
            }
            else
            {
                string domain = UrlHelper.GetDomainName(baseUrl);
                // When the domain cannot be read from baseUrl, null is returned instead of a URL.
                if (domain == null) return null;
                result = protocolName + @"//" + domain + @"//" + Action;
                result = UrlHelper.ClearUrl(result);
            }
            return result;
        }


        private string _method = "GET";

        [PrintableAttr(PublicName = "Method")]
        public string Method
        {
            get { return _method; }
            set { _method = value; }
        }

        /// <summary>
        /// A form without an action attribute keeps this "#" default.
        /// </summary>
        private string _action = "#";

        [PrintableAttr(PublicName = "Action")]
        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        private string _name = null;

        [PrintableAttr(PublicName = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _id = null;

        [PrintableAttr(PublicName = "Id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
