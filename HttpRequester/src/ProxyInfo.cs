using System;
using System.Net;

using Helpers;

namespace HttpRequester
{
	/// <summary>
	/// Keeps the URL and credentials in its own properties and hands them on as the base WebProxy
	/// address and credentials, which the request reads.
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
			set { _ProxyCredentials = value; Credentials = value; }
		}

		public string ProxyUrl
		{
			get { return _ProxyUrl; }
			set { _ProxyUrl = value; Address = new Uri(value); }
		}
	}
}
