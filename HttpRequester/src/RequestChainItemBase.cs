/*
 * Defines one step of a request chain and the fixed pipeline that runs it. The non-generic base
 * carries the status flags and declares the steps. The generic class implements the steps around a
 * requester: check the chain, load chain-level and item-level request data, validate the URL, send
 * the request, require a non-blank response, then pass the body and output cookies to the chain.
 * DoIndividualRequest runs the steps in order and turns a false check or a failed step into
 * failure flags. Clear must run first, since it creates InvokationInfo and the requester.
 */
using System;
using System.Linq;
using HttpRequester.RequestMakers.Base;

namespace HttpRequester
{
    public abstract class RequestChainItemBase : RequestInfo, IRequestStatus
    {
        public Nullable<bool> IsSuccessfulyInvoked { get; set; }
        public Nullable<bool> ProcessFlag { get; set; }
        public bool IsInvoked { get; set; }
        public bool IsInProgress { get; set; }
        /// <summary>
        /// Defaults to the runtime type's name, so each subclass reports its own class name.
        /// </summary>
        public virtual string Name
        {
            get { return GetType().Name; }
        }

        public RequestInvokationInfo InvokationInfo { get; set; }

        public override void Clear()
        {
            base.Clear();
            IsSuccessfulyInvoked = null;
            ProcessFlag = null;
            IsInvoked = false;
            IsInProgress = false;
            IsRequestInProgress = false;
            // A new invocation record bound to this item replaces the previous one, so errors from
            // later runs go to the new record.
            InvokationInfo = new RequestInvokationInfo(this);
        }

        public bool IsRequestInProgress { get; set; }
        public string ResponseContent { get; set; }
        public abstract bool IsContextValid();
        public abstract void PrepareRequest();
        public abstract bool IsRequestValid();
        public abstract void DoRequest();
        public abstract bool IsResponseValid();
        public abstract void UpdateContext();
    }

    public abstract class RequestChainItemBase<TRequester, TChain> : RequestChainItemBase
        where TRequester : RequestManagerPlaneHtml
        where TChain : RequestChain
    {
        public TChain Chain { get; set; }

        public TRequester Requester { get; set; }

        public override void Clear()
        {
            base.Clear();
            // TRequester needs a public parameterless constructor. There is no new() constraint,
            // so a type without one fails only at run time, here.
            Requester = Activator.CreateInstance<TRequester>();
        }

        protected virtual bool IsContextValidInternal()
        {
            return true;
        }

        public override bool IsContextValid()
        {
            // Marked in progress as soon as validation starts; only UpdateContext sets it back to
            // false.
            IsInProgress = true;
            var result = true;
            if (Chain == null)
            {
                InvokationInfo.AddException("Chain is null!");
                // With no chain, the internal hook is not called.
                return false;
            }

            result &= IsContextValidInternal();

            return result;
        }

        protected virtual void BeforePrepareRequestInternal()
        {
        }

        protected virtual void PrepareRequestInternal()
        {
        }

        protected virtual void AfterPrepareRequestInternal()
        {
        }

        public override void PrepareRequest()
        {
            BeforePrepareRequestInternal();
            // Chain-level proxy, cookies and headers are loaded before PrepareRequestInternal and
            // before the item's own cookies and headers. A subclass can therefore fill in the
            // item's request data in that hook and still have it loaded afterwards.
            if (Chain != null)
            {
                Requester.Proxy = Chain.Context.Proxy;
                Requester.LoadInputCookies(Chain.Context.Cookies.Values.ToList());
                Requester.LoadHeaders(Chain.Context.CommonCustomHeaders,
                    Chain.Context.CommonWellknownHeaders);
            }

            PrepareRequestInternal();
            Requester.LoadInputCookies(InputCookies);
            Requester.LoadHeaders(CustomHeaders, WellknownHeaders);
            Requester.LoadGetData(GetMembers);
            Requester.LoadPostData(PostMembers);
            Requester.Method = Method;
            Requester.ContentType = ContentType;
            Requester.Url = Url;
            AfterPrepareRequestInternal();
        }

        protected virtual bool IsRequestValidInternal()
        {
            return true;
        }

        public override bool IsRequestValid()
        {
            var result = true;

            // The URL is checked first; if the check fails, the error is recorded and
            // IsRequestValidInternal is skipped.
            result &= Helpers.UrlHelper.IsUrlCorrect(Requester.Url);
            if (!result)
            {
                InvokationInfo.AddError("Incorrect URL : " + Requester.Url);
                return result;
            }

            result &= IsRequestValidInternal();
            return result;
        }

        public virtual void BeforeDoRequest()
        {
        }

        public virtual void AfterDoRequest()
        {
        }

        public override void DoRequest()
        {
            IsRequestInProgress = true;
            BeforeDoRequest();

            try
            {
                Requester.DoRequest();
                ResponseContent = Requester.PageContent;
            }
            catch (Exception e)
            {
                InvokationInfo.AddException(e.Message);
                // Rethrows with the original stack after recording the message, so AfterDoRequest
                // is skipped and IsRequestInProgress stays true.
                throw;
            }

            AfterDoRequest();
            IsRequestInProgress = false;
        }

        public virtual bool IsResponseValidInternal()
        {
            return true;
        }

        public override bool IsResponseValid()
        {
            var result = true;

            // Checks the requester's page content, which DoRequest also copied into
            // ResponseContent. A blank body fails without calling the hook.
            result &= !Helpers.StringHelper.IsnullOrBlank(Requester.PageContent);
            if (!result)
            {
                InvokationInfo.AddError("Empty PageContent");
                return result;
            }

            result &= IsResponseValidInternal();
            return result;
        }

        public virtual void BeforeUpdateContext()
        {
        }

        public virtual void AfterUpdateContext()
        {
        }

        public override void UpdateContext()
        {
            BeforeUpdateContext();
            if (Chain != null)
            {
                // Without a chain, only the flags below change.
                Chain.LastContent = Requester.PageContent;
                Chain.LoadInputCookies(Requester.OutputCookies);
            }

            IsInProgress = false;
            IsInvoked = true;
            AfterUpdateContext();
        }

        public void DoIndividualRequest()
        {
            // ProcessFlag holds the result of the latest check. Each false check throws the
            // failure exception, and the catch below turns it into both flags being false.
            ProcessFlag = true;
            try
            {
                ProcessFlag = IsContextValid();
                if (ProcessFlag == false) throw new ChainInvokationIsFailedException("Context is Not Valid");
                try
                {
                    PrepareRequest();
                }
                catch (Exception e)
                {
                    // Exceptions from the action steps are wrapped, with the original kept as the
                    // inner exception. The outer catch swallows them, so the caller sees only the
                    // flags and whatever InvokationInfo recorded.
                    throw new ChainInvokationIsFailedException("Request prepearing was failed", e);
                }

                // The three checks are not wrapped. Any other exception they throw, such as a
                // NullReferenceException from a null Requester, leaves this method.
                ProcessFlag = IsRequestValid();
                if (ProcessFlag == false) throw new ChainInvokationIsFailedException("Request is Not Valid");
                try
                {
                    DoRequest();
                }
                catch (Exception e)
                {
                    throw new ChainInvokationIsFailedException("Request was done with problems", e);
                }

                ProcessFlag = IsResponseValid();
                if (ProcessFlag == false) throw new ChainInvokationIsFailedException("Response is Not Valid");
                try
                {
                    UpdateContext();
                }
                catch (Exception e)
                {
                    throw new ChainInvokationIsFailedException("Context Update was not done correct", e);
                }

                // Reached only when every check returned true and no step threw.
                IsSuccessfulyInvoked = true;
            }
            catch (ChainInvokationIsFailedException)
            {
                ProcessFlag = false;
                IsSuccessfulyInvoked = false;
            }
        }
    }
}
