/*
 * Turns the reply body into text in PageContent when DoRequest calls ProcessResponse, and can
 * write that text to a file. The body is always decoded as windows-1251, whatever charset the
 * reply declares. Read errors are logged, not thrown, and leave PageContent null.
 */
using System;
using System.Net;
using System.Linq;
using System.Text;
using System.IO;

using log4net;

using Common.Constants;

using Helpers;
using Helpers.Extensions;

namespace HttpRequester.RequestMakers.Base
{
	/// <summary>
	/// Html Request-Response Manager Class
	/// </summary>
	public class RequestManagerPlaneHtml : RequestManagerBase
	{
		#region - constructor -
		public RequestManagerPlaneHtml () 
		{
		}
		#endregion - constructor -

		#region - Private members -
		private string _PageContent;


		#endregion - Private members -


		#region - Public members -

		#region - Request Info -

		/// <summary>
		/// Content observed response
		/// </summary>
		public string PageContent
		{
			get { return _PageContent; }
			protected set { _PageContent = value; }
		}

		#endregion - Request Info -

		#region - PostponeProcessing -
		public override void ProcessResponse (HttpWebResponse response)
		{
			this.PageContent = ReadResponseContent (response);
		}

		protected string ReadResponseContent (HttpWebResponse response)
		{
			// A null response, which is what MakeRequest leaves after a failed send, gives null
			// PageContent.
			if (response == null) return null;
			string result = null;
			Stream stream = null;
			StreamReader reader = null;

			try
			{
				stream = response.GetResponseStream();
				reader = new StreamReader(stream, Encoding.GetEncoding("windows-1251"));

				char[] buff    = new char[256];
				StringBuilder sb = new StringBuilder ();

				// The text is read in chunks of up to 256 characters until Read returns 0 at the
				// end of the stream.
				int count = reader.Read( buff, 0, buff.Length );
				while( count > 0 )
				{
					sb.Append( buff, 0, count );
					count = reader.Read( buff, 0, buff.Length );
				}
				result = sb.ToString ();
			}
			catch(Exception ex)
			{
				LogHelper.Log.Error(ex.Message);
			}
			finally
			{
				if (stream != null) stream.Close ();
				// Closing the reader closes the already closed stream again, which does nothing.
				if (reader != null) reader.Close ();
			}
			return result;
		}
		#endregion - PostponeProcessing -

		#region - SaveResponseContent -
		public override void SaveResponseContent (string fileName)
		{
			StreamWriter sw = null;

			try
			{
				// The StreamWriter(string) constructor overwrites an existing file and writes
				// UTF-8. WriteLine adds a line break after the content, and a null PageContent
				// leaves only that line break.
				sw = new StreamWriter(fileName);
				sw.WriteLine(this.PageContent);
			}
			catch(Exception ex)
			{
				LogHelper.Log.Error(ex.Message);
			}
			finally
			{
				if (sw != null) sw.Close ();
			}
		}
		#endregion - SaveResponseContent -

		#endregion - Public members -
	}
}
