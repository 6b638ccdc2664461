using System;
using System.Net;
using System.Drawing;
using System.IO;

using log4net;

using Common.Constants;

using Helpers;
using Helpers.Extensions;

namespace HttpRequester.RequestMakers.Base
{
	/// <summary>
	/// Image Request-Response Manager Class
	/// </summary>
	public class RequestManagerImage : RequestManagerBase
	{
		#region - Private members -
		private Image _Image;


		#endregion - Private members -

		#region - Public members -

		#region - Request Info -

		/// <summary>
		/// Content observed response
		/// </summary>
		public Image Image
		{
			get { return _Image; }
			set { _Image = value; }
		}

		#endregion - Request Info -

		#region - Constructor -
		public RequestManagerImage () 
		{
			Method = HttpMethod.GET;
		}
		#endregion - Constructor -

		#region - PostponeProcessing -
		/// <summary>
		/// Reads the reply body as a picture; Image is null when the reply is null or cannot be
		/// decoded.
		/// </summary>
		public override void ProcessResponse (HttpWebResponse response)
		{
			Image = ReadResponseContent(response);
		}

		protected Image ReadResponseContent(HttpWebResponse response)
		{
			Image result = null;
			Stream stream = null;

			try
			{
				stream = response.GetResponseStream();
				// The image reads its stream for as long as it lives, so it gets a copy in memory
				// that stays open after the reply's stream is closed.
				var memory = new MemoryStream();
				stream.CopyTo(memory);
				result = Image.FromStream(memory);
			}
			catch(Exception ex)
			{
				LogHelper.Log.Error(ex.Message);
			}
			finally
			{
				if (stream != null) stream.Close ();
			}
			return result;
		}
		#endregion - PostponeProcessing -

		#region - SaveResponseContent -
		/// <summary>
		/// Image.Save picks the format from the image itself; errors, including a null Image, are
		/// logged only.
		/// </summary>
		public override void SaveResponseContent (string fileName)
		{
			try
			{
				this.Image.Save(fileName);
			}
			catch(Exception ex)
			{
				LogHelper.Log.Error(ex.Message);
			}
		}
		#endregion - SaveResponseContent -

		#endregion - Public members -
	}
}
