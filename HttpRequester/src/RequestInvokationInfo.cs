/*
 * Logs errors and exceptions and also marks the given status object as failed. Each override
 * clears both IsSuccessfulyInvoked and ProcessFlag on StatusItem before passing the text on to the
 * base logger, so one call both records the message and stops the related status.
 */
using System;

using Helpers;
using Helpers.Tools;

namespace HttpRequester
{
	public class  RequestInvokationInfo: InvokationInfo
	{
		#region - Private members -
		private IRequestStatus _StatusItem;
		#endregion - Private members -

		#region - Protected members -

		/// <summary>
		/// Status of Current Post Element
		/// </summary>
		protected IRequestStatus StatusItem
		{
			get { return _StatusItem; }
			set { _StatusItem = value; }
		}

		#endregion - Public members -

		#region - Constructor -
		/// <summary>
		/// The status object is used without a null check, so with a null one AddException and
		/// AddError throw before anything reaches the base logger.
		/// </summary>
		public RequestInvokationInfo (IRequestStatus statusItem)
		{
			this.StatusItem = statusItem;
		}
		#endregion - Constructor -

		#region - Public members -
		/// <summary>
		/// Logging Errors
		/// </summary>
		/// <param name="exception">Loggin Exception</param>
		public override void AddException (string exception)
		{
			StatusItem.IsSuccessfulyInvoked = false;
			StatusItem.ProcessFlag = false;
			base.AddException (exception);
		}

		/// <summary>
		/// Logging Errors
		/// </summary>
		/// <param name="error">Logging Error</param>
		public override void AddError (string error)
		{
			StatusItem.IsSuccessfulyInvoked = false;
			StatusItem.ProcessFlag = false;
			base.AddError (error);
		}
		#endregion - Public members -
	}
}
