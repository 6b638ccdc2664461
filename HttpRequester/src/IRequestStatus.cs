/*
 * Declares the status flags of one request step; the nullable flags stay null until they are
 * decided.
 */
using System;

namespace HttpRequester
{
    public interface IRequestStatus
    {
        Nullable<bool> IsSuccessfulyInvoked { get; set; }
        Nullable<bool> ProcessFlag { get; set; }
        bool IsInvoked { get; set; }
        bool IsInProgress { get; set; }
    }
}
