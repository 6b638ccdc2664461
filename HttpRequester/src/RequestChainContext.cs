/*
 * Holds the state that the steps of a request chain share: a proxy, cookies keyed by name, headers
 * sent with every request, and the last response body. The copy constructor and Copy move that
 * state from another context into this one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Helpers.Extensions;

namespace HttpRequester
{
    public class RequestChainContext
    {
        public ProxyInfo Proxy { get; set; }
        public Dictionary<string, Cookie> Cookies { get; set; }
        public Dictionary<string, string> CommonCustomHeaders { get; set; }
        public Dictionary<HttpRequestHeader, string> CommonWellknownHeaders { get; set; }
        public string LastResponseContent { get; set; }

        public RequestChainContext()
        {
            Cookies = new Dictionary<string, Cookie>();
            CommonCustomHeaders = new Dictionary<string, string>();
            CommonWellknownHeaders = new Dictionary<HttpRequestHeader, string>();
        }

        /// <summary>
        /// Calls this() first so the dictionaries exist; a null source leaves an empty context.
        /// </summary>
        public RequestChainContext(RequestChainContext context) : this()
        {
            if (context != null) Copy(context);
        }

        /// <summary>
        /// The source must be non-null, and so must its three dictionaries, because they are read
        /// without checks.
        /// </summary>
        public void Copy(RequestChainContext context)
        {
            if (context.Proxy != null)
            {
                // Builds a new ProxyInfo from the source's URL and credentials instead of sharing
                // the source's instance; a proxy without credentials stays without them.
                var credentials = context.Proxy.ProxyCredentials;
                Proxy = new ProxyInfo(context.Proxy.ProxyUrl, credentials == null ? null :
                    new NetworkCredential(credentials.UserName, credentials.Password));
            }
            else Proxy = null;

            // Recreated here because the public setters allow these dictionaries to be set to
            // null.
            if (Cookies == null) Cookies = new Dictionary<string, Cookie>();
            // Each source key is written through AddOrReset. This loop never removes keys that are
            // already here but absent from the source.
            context.Cookies.Keys.ToList().ForEach(key => Cookies.AddOrReset(key, context.Cookies[key]));

            if (CommonCustomHeaders == null) CommonCustomHeaders = new Dictionary<string, string>();
            context.CommonCustomHeaders.Keys.ToList().ForEach(key => CommonCustomHeaders.AddOrReset(key,
                context.CommonCustomHeaders[key]));

            if (CommonWellknownHeaders == null)
                CommonWellknownHeaders = new Dictionary<HttpRequestHeader, string>();
            context.CommonWellknownHeaders.Keys.ToList().ForEach(key => CommonWellknownHeaders.AddOrReset(key,
                context.CommonWellknownHeaders[key]));

            LastResponseContent = context.LastResponseContent;
        }
    }
}
