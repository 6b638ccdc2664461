using System;
using System.Net;

using Helpers;

namespace HttpRequester
{
	/// <summary>
	/// Keeps the URL and credentials in its own properties; it does not set the base WebProxy
	/// address or credentials.
	/// </summary>
	public class ProxyInfo : WebProxy
	{
		NetworkCredential _ProxyCredentials;
		string _ProxyUrl;

		public ProxyInfo (string url, NetworkCredential credentials)
		{
			// The URL is checked before anything is stored, so an invalid URL never yields an
			// object.
			if (!UrlHelper.IsUrlCorrect (url)) throw new Exception ("Incorrect proxy URL");
			this.ProxyUrl = url;
			this.ProxyCredentials = credentials;
		}

		public ProxyInfo (string url, string login, string password) : this (url, new NetworkCredential(login, password)) {}

		public NetworkCredential ProxyCredentials

		{
			get { return _ProxyCredentials; }
			set { _ProxyCredentials = value; }
		}

		public string ProxyUrl
		{
			get { return _ProxyUrl; }
			set { _ProxyUrl = value; }
		}
	}
}
