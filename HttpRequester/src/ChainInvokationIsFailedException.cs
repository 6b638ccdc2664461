using System;

namespace HttpRequester
{
	/// <summary>
	/// The custom exception that is raised when invocation of the request chain fails.
	/// </summary>
	public class ChainInvokationIsFailedException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the ChainInvokationIsFailedException class.
		/// </summary>
		public ChainInvokationIsFailedException(): base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ChainInvokationIsFailedException class.
		/// </summary>
		/// <param name="message">Error Message</param>
		public ChainInvokationIsFailedException(string message):base (message)
		{
		}

		/// <summary>
		/// Exception with combinatio Inner Exception and Message.
		/// </summary>
		/// <param name="message">Error Message</param>
		/// <param name="innerException">contatin Inner Excpetion message</param>
		public ChainInvokationIsFailedException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
