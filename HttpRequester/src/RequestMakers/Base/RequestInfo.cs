/*
 * RequestInfo gathers the settings of one HTTP request: URL, method, content type, proxy, query
 * and form members, headers and input cookies. RequestManagerBase turns them into an
 * HttpWebRequest, sends it, keeps the response and the cookies found in the request's container,
 * and passes the response to the abstract ProcessResponse of a subclass. A caller fills the
 * settings first, then calls DoRequest, which runs MakeRequest and then ProcessResponse. A bad URL
 * or an unsupported well-known header throws, but failures while writing the body or getting the
 * reply are only logged and leave Response null.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;

using log4net;

using Common.Constants;

using Helpers;
using Helpers.Extensions;

namespace HttpRequester.RequestMakers.Base
{
	public abstract class RequestInfo
	{
		private WebProxy _Proxy;
		private string _Url;
		private string _ContentType;
		private HttpMethod	_Method;
		private Dictionary<string, string> _PostMembers;
		private Dictionary<string, string> _GetMembers;
		private Dictionary<string, string> _CustomHeaders;
		private Dictionary<HttpRequestHeader,string> _WellknownHeaders;
		private List<Cookie> _InputCookies;

		#region - Public members -

		#region - Request Info -
		/// <summary>
		/// Observed proxy object
		/// </summary>
		public WebProxy Proxy
		{
			get { return _Proxy; }
			set { _Proxy = value; }
		}

		/// <summary>
		/// URL requested by performer
		/// </summary>
		public String Url
		{
			get { return _Url; }
			set { _Url = value; }
		}

		/// <summary>
		/// Content type of request
		/// </summary>
		public String ContentType
		{
			get { return _ContentType; }
			set { _ContentType = value; }
		}

		/// <summary>
		/// Method of request (GET, POST, OPTIONS, ...)
		/// </summary>
		public HttpMethod Method
		{
			get { return _Method; }
			set { _Method = value; }
		}

		/// <summary>
		/// Automatically added members of POST request and their values
		/// </summary>
		protected Dictionary<string, string> PostMembers
		{
			get { return _PostMembers; }
			set { _PostMembers = value; }
		}

		/// <summary>
		/// Automatically added members of GET request and their values
		/// </summary>
		protected Dictionary<string, string> GetMembers
		{
			get { return _GetMembers; }
			set { _GetMembers = value; }
		}

		/// <summary>
		/// Custom headers of HTTP request
		/// </summary>
		protected Dictionary<string, string> CustomHeaders
		{
			get { return _CustomHeaders; }
			set { _CustomHeaders = value; }
		}

		/// <summary>
		/// Wellknown headers of HTTP request
		/// </summary>
		protected Dictionary<HttpRequestHeader,string> WellknownHeaders
		{
			get { return _WellknownHeaders; }
			set { _WellknownHeaders = value; }
		}

		/// <summary>
		/// Input cookies
		/// </summary>
		protected List<Cookie> InputCookies
		{
			get { return _InputCookies; }
			set { _InputCookies = value; }
		}

		#endregion - Request Info -

		#region - Constructor -
		/// <summary>
		/// Clear is virtual, so a derived override such as RequestManagerBase.Clear already runs
		/// here, before the derived constructor body, which then calls it a second time. Proxy and
		/// Url are not touched by Clear and start as null.
		/// </summary>
		public RequestInfo ()
		{
			Clear ();
		}
		#endregion - Constructor -

		#region - members -
		#region - Common -
		public virtual void Clear ()
		{
			ContentType = HttpContentType.APPLICATION_X_WWW_FORM_URLENCODED;
			Method = HttpMethod.GET;
			PostMembers = new Dictionary<string, string>();
			GetMembers = new Dictionary<string, string>();
			CustomHeaders = new Dictionary<string, string>();
			WellknownHeaders = new Dictionary<HttpRequestHeader, string>();
			InputCookies = new List<Cookie>();
		}

		/// <summary>
		/// Only references are taken, so afterwards both objects share the same member dictionaries
		/// and cookie list, and AddPost, AddGet, AddCustomHeader or AddCookie on either one changes
		/// both.
		/// </summary>
		public void Copy (RequestInfo ri)
		{
			Proxy = ri.Proxy;
			Url = ri.Url;
			ContentType = ri.ContentType;
			Method = ri.Method;
			PostMembers = ri.PostMembers;
			GetMembers = ri.GetMembers;
			CustomHeaders = ri.CustomHeaders;
			WellknownHeaders = ri.WellknownHeaders;
			InputCookies = ri.InputCookies;
		}
		#endregion - Common -

		#region - Post -
		public void AddPost(string key, string val)
		{
			this.PostMembers.AddOrReset (key, val);
		}

		public void LoadPostData (Dictionary<string, string> postMembers)
		{
			// A null or empty dictionary adds nothing; otherwise each pair goes through AddPost,
			// with the keys copied to a list first.
			if (!postMembers.IsNullOrEmpty ()) 
				postMembers.Keys.ToList().ForEach( name => { var val = postMembers[name]; AddPost (name, val); } );
		}
		#endregion - Post -

		#region - Get -
		public void AddGet (string key, string val)
		{
			this.GetMembers.AddOrReset (key, val);
		}

		public void LoadGetData (Dictionary<string, string> getMembers)
		{
			if (!getMembers.IsNullOrEmpty ()) 
				getMembers.Keys.ToList().ForEach( name => { var val = getMembers[name]; AddGet (name, val); } );
		}
		#endregion - Get -

		#region - Headers -
		public void AddCustomHeader (string name, string value)
		{
			// A null value is stored as an empty string here, while the one-string overload below
			// stores null when the text has no colon.
			value = value != null ? value : string.Empty;
			this.CustomHeaders.AddOrReset (name, value);
		}

		/// <summary>
		/// The text before the first colon is the name and the rest is the value, so "Host: a:8080"
		/// gives the value "a:8080". Without a colon the whole string becomes the name with a null
		/// value.
		/// </summary>
		public void AddCustomHeader (string header)
		{
			if (header.IsnullOrBlank ()) return;
			string[] pair = header.Split(new[] { ':' }, 2);
			if (pair.Length > 1) {
				string name = pair[0].Trim();
				string val = pair[1].Trim();
				this.CustomHeaders.AddOrReset (name, val);
			}
			else
				this.CustomHeaders.AddOrReset (header, null);
		}

		/// <summary>
		/// Custom headers go through AddCustomHeader(name, value), so their null values become
		/// empty strings; well-known header values are stored as given.
		/// </summary>
		public void LoadHeaders (Dictionary<string, string> customHeaders, Dictionary<HttpRequestHeader, string> wellknownHeaders)
		{
			if (!customHeaders.IsNullOrEmpty ()) 
				customHeaders.Keys.ToList().ForEach( name => AddCustomHeader (name, customHeaders[name]) );
			if (!wellknownHeaders.IsNullOrEmpty ()) 
				wellknownHeaders.Keys.ToList().ForEach( name => AddWellknownHeaders (name, wellknownHeaders[name]) );
		}

		public void AddWellknownHeaders (HttpRequestHeader key, string value)
		{
			this.WellknownHeaders.AddOrReset (key, value);
		}
		#endregion - Headers -

		#region - Cookies -
		public void LoadInputCookies(List<Cookie> source)
		{
			// The list is created before the source check, so it exists afterwards even when the
			// source is null or empty.
			if (this.InputCookies == null)
				this.InputCookies = new List<Cookie>();

			if (source.IsNullOrEmpty ())
				return;

			source.ForEach(c => this.InputCookies.AddIfNotExist (c));
		}

		public void AddCookie(Cookie c)
		{
			if (c == null) return;
			this.InputCookies.AddIfNotExist(c);
		}
		#endregion - Cookies -

		#endregion - members -

		#endregion - Public members -
	}



	/// <summary>
	/// Sends the request described by the inherited settings and holds the reply; subclasses decide
	/// in ProcessResponse how the body is read.
	/// </summary>
	public abstract class RequestManagerBase : RequestInfo
	{
		#region - Private members -
		private List<Cookie> _OutputCookies;
		private HttpWebResponse _Response;


		#endregion - Private members -

		#region - Public members -

		#region - Request Info -
		/// <summary>
		/// Content observed response
		/// </summary>
		public HttpWebResponse Response
		{
			get { return _Response; }
			set { _Response = value; }
		}

		/// <summary>
		/// Cookies got from response
		/// </summary>
		public List<Cookie> OutputCookies
		{
			get { return _OutputCookies; }
			set { _OutputCookies = value; }
		}

		#endregion - Request Info -

		#region - Constructor -
		public RequestManagerBase () 
		{
			Clear ();
		}
		#endregion - Constructor -

		#region - members -
		#region - Public members -
		/// <summary>
		/// Response is not reset here; MakeRequest clears it at its start.
		/// </summary>
		public override void Clear ()
		{
			base.Clear ();
			OutputCookies = new List<Cookie>();
		}

		/// <summary>
		/// If sending failed, Response is null when it reaches ProcessResponse, so each subclass
		/// has to accept a null response.
		/// </summary>
		public void DoRequest ()
		{
			MakeRequest ();
			ProcessResponse (this.Response);
		}
		#endregion - Public members -

		#region - Protected members -
		public virtual void MakeRequest ()
		{
			// Clearing first means a stale reply from an earlier call is never left behind when a
			// later step throws.
			Response = null;

			if (!UrlHelper.IsUrlCorrect (Url)) throw new NullReferenceException ("Incorrect request URL!");

			string requestUri = Url;
			string getString = GetGetString ();
			if (getString.Length > 0)
				requestUri = Url + (Url.Contains ("?") ? "&" : "?") + getString;

			WebRequest request = WebRequest.Create (requestUri);
			if (Proxy != null) request.Proxy = Proxy;
			request.ContentType = ContentType;
			request.Method = Method.ToString ();

			// A fresh container per call holds the input cookies and collects the cookies the
			// reply sets; they are read back from it after the response arrives.
			CookieContainer cc = new CookieContainer ();

			HttpWebRequest httpRequest = request as HttpWebRequest;
			// WebRequest.Create gives an HttpWebRequest only for http and https addresses; any
			// other scheme ends here with an exception.
			if (httpRequest == null) throw new Exception ("Incorrect request!");
			httpRequest.CookieContainer = cc;
			InputCookies.ForEach (c => httpRequest.CookieContainer.Add (c));

			SetHeadersToRequest (httpRequest);

			HttpWebResponse response = null;
			CookieCollection resultCookies = null;
			Stream streamWriter = null;
			try {
				// Only POST gets a body: the form string is encoded as UTF-8 and ContentLength is
				// set before GetRequestStream, which it has to precede.
				if (Method == HttpMethod.POST) {
					string post = GetPostString ();
					byte[] byteArray = Encoding.UTF8.GetBytes (post);
					request.ContentLength = byteArray.Length;

					streamWriter = request.GetRequestStream ();
					streamWriter.Write (byteArray, 0, byteArray.Length);
					streamWriter.Close ();
				}

				// GetResponse throws a WebException for error status codes such as 404 or 500, so
				// those replies are logged by the catch below and Response stays null.
				response = (HttpWebResponse)request.GetResponse ();
				resultCookies = cc.GetCookies (request.RequestUri);
			}
			catch (Exception ex) {
				LogHelper.Log.Error(ex.Message);
			}
			finally {
				// This covers a Write that throws; after the normal Close above, a second Close
				// does nothing.
				if (streamWriter != null) streamWriter.Close ();
			}

			Response = response;
			OutputCookies = LoadOutputCookies (resultCookies);
		}

		protected void SetHeadersToRequest (HttpWebRequest request)
		{
			// Headers.Add throws an ArgumentException for restricted headers such as User-Agent or
			// Accept, which is why those are set through request properties in the switch below.
			CustomHeaders.Keys.ToList().ForEach(name => request.Headers.Add (name, CustomHeaders[name]));

			WellknownHeaders.Keys.ToList().ForEach(key => 
				{
					switch (key) {
						case HttpRequestHeader.UserAgent:
							request.UserAgent = WellknownHeaders[HttpRequestHeader.UserAgent];
							break;
						case HttpRequestHeader.Connection:
							// The Connection value is compared case-insensitively with
							// "keep-alive"; any other value, for example "close", turns KeepAlive
							// off.
							request.KeepAlive = WellknownHeaders[HttpRequestHeader.Connection].ToLower()=="Keep-Alive".ToLower();
							break;
						case HttpRequestHeader.Accept:
							request.Accept = WellknownHeaders[HttpRequestHeader.Accept];
							break;
						case HttpRequestHeader.AcceptLanguage: 
							request.Headers.Add(HttpRequestHeader.AcceptLanguage, WellknownHeaders[HttpRequestHeader.AcceptLanguage]);
							break;
						case HttpRequestHeader.AcceptCharset:
							request.Headers.Add(HttpRequestHeader.AcceptCharset, WellknownHeaders[HttpRequestHeader.AcceptCharset]);
							break;
						// Any other well-known header throws, and because this runs before the try
						// block, the exception leaves MakeRequest without being logged.
						default:
							throw new Exception("Unsupported header type: " + key.ToString());
					}
				});
		}

		protected List<Cookie> LoadOutputCookies (CookieCollection cookies)
		{
			List<Cookie> result = new List<Cookie>();
			if (cookies.IsNullOrEmpty ()) return result;

			foreach (Cookie c in cookies)
			{
				result.AddIfNotExist (c);
			}

			return result;
		}

		protected string GetPostString()
		{
			return this.GetRequestString (this.PostMembers);
		}

		protected string GetGetString()
		{
			return this.GetRequestString (this.GetMembers);
		}

		/// <summary>
		/// Values are URL-encoded but keys are not, and pairs follow the dictionary's enumeration
		/// order: {a: "1", b: "x&amp;y"} gives "a=1&amp;b=x%26y". A null or empty set gives an
		/// empty string, which adds no query to the URL.
		/// </summary>
		protected string GetRequestString(Dictionary<string, string> set)
		{
			string sReturnData = string.Empty;
			if (set == null || set.Count == 0)
				return sReturnData;

			var pairsKeyVal = set.Select (kv => string.Format ("{0}={1}", kv.Key, HttpUtility.UrlEncode(kv.Value))).ToArray ();

			sReturnData = string.Join ("&", pairsKeyVal);
			
			return sReturnData;
		}
		#endregion - Protected members -

		#endregion - members -

		#endregion - Public members -


		#region - Abstract members -
		#region - Public members -
		/// <summary>
		/// Called by DoRequest right after MakeRequest, with a null argument when no reply was
		/// received.
		/// </summary>
		public abstract void ProcessResponse(HttpWebResponse Response);

		public abstract void SaveResponseContent(string fileName);
		#endregion - Public members -
		#endregion - Abstract members -
	}
}
