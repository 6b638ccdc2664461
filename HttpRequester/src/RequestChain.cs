using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Helpers;
using Helpers.Extensions;

using HttpRequester.RequestMakers.Base;

namespace HttpRequester
{
	/// <summary>
	/// Runs its items in insertion order through a shared context; each item is guarded by an
	/// aspect that can skip it.
	/// </summary>
	public class RequestChain
	{
		#region - Private properties -
		private RequestChainContext _Context;
		private Dictionary<Guid, RequestChainItemBase> _Chain;
		private Dictionary<Guid, Func<bool>> _Aspects;
		private bool? _IsSuccessfulyInvoked;
		private string _LastContent;
		private int _LastInvokedIndex;
		private bool _ProcessFlag;
		private RequestChainContext _ParentContext;
		private bool _WithInheritedContext;
		#endregion - Private members -

		#region - Public members -

		#region - properties -
		public RequestChainContext Context
		{
			get { return _Context; }
			set { _Context = value; }
		}
		protected Dictionary<Guid, RequestChainItemBase> Chain
		{
			get { return _Chain; }
			set { _Chain = value; }
		}
		protected Dictionary<Guid, Func<bool>> Aspects
		{
			get { return _Aspects; }
			set { _Aspects = value; }
		}
		public bool? IsSuccessfulyInvoked
		{
			get { return _IsSuccessfulyInvoked; }
			set { _IsSuccessfulyInvoked = value; }
		}
		public string LastContent
		{
			get { return _LastContent; }
			set { _LastContent = value; }
		}
		public int LastInvokedIndex
		{
			get { return _LastInvokedIndex; }
			set { _LastInvokedIndex = value; }
		}
		protected bool ProcessFlag
		{
			get { return _ProcessFlag; }
			set { _ProcessFlag = value; }
		}
		public RequestChainContext ParentContext
		{
			get { return _ParentContext; }
			set { _ParentContext = value; }
		}
		public bool WithInheritedContext
		{
			get { return _WithInheritedContext;	}
			set { _WithInheritedContext = value; }
		}
		#endregion - properties -

		#region - Constructor -
		public RequestChain()
		{
			this.Clear();
		}

		/// <summary>
		/// Constructor for indicating that post will be executed in the separate parameters content space with inherited posting variables;
		/// </summary>
		/// <param name="parentContext">Object with external posting params;</param>
		public RequestChain(RequestChainContext parentContext)
		{
			// Clear resets WithInheritedContext and makes a fresh context, so both are set after it;
			// the context is a copy, and the parent's dictionaries do not change with the child's.
			this.ParentContext = parentContext;
			this.Clear();
			this.WithInheritedContext = true;
			this.Context = new RequestChainContext(parentContext);
		}
		#endregion - Constructor -

		#region - members -

		#region - public members -
		/// <summary>
		/// Initialization of the RequestChain
		/// </summary>
		public virtual void Init()
		{
		}
		/// <summary>
		/// Reset all request chain members to default values
		/// </summary>
		public void Clear()
		{
			Context = new RequestChainContext();
			Context.Cookies = new Dictionary<string, Cookie>();

			Context.CommonCustomHeaders = new Dictionary<string, string>();
			Context.CommonWellknownHeaders = new Dictionary<HttpRequestHeader, string>();

			this.Chain = new Dictionary<Guid, RequestChainItemBase>();
			this.Aspects = new Dictionary<Guid, Func<bool>>();

			this.IsSuccessfulyInvoked = null;
			this.LastContent = null;
			this.LastInvokedIndex = -1;
			this.WithInheritedContext = false;

			// Init runs last, so overrides see empty collections and a fresh context.
			this.Init();
		}

		/// <summary>
		/// Initialize properties of the object before Processing Chain
		/// </summary>
		protected virtual void PrepareRunChain()
		{
		}
		/// <summary>
		/// Request chain's workflow
		/// </summary>
		public void RunChain()
		{
			PrepareRunChain();

			this.ProcessFlag = true;
			this.LastContent = null;
			// With an inherited context, the chain starts from the last content of the previous
			// run.
			if (this.WithInheritedContext)
				this.LastContent = Context.LastResponseContent;

			try
			{
				// Dictionary order follows insertion order here because items are only ever added,
				// never removed.
				Chain.Keys.ToList().ForEach(key => 
				{
					var item = Chain[key];
					// Index of the step now running, kept so callers can tell where a failed run
					// stopped.
					LastInvokedIndex = Chain.Values.ToList().IndexOf(item);

					var checkFunc = Aspects[key];
					// A false aspect skips this item only; the chain goes on with the next one.
					if (!checkFunc()) return;

					//Validation Content
					ProcessFlag = item.IsContextValid();
					if (!ProcessFlag) throw new ChainInvokationIsFailedException("Context is Not Valid");

					try {
						item.PrepareRequest();
					}
					catch (Exception ex) {throw new ChainInvokationIsFailedException("Request prepearing was failed", ex);}

					//Validation Request
					ProcessFlag = item.IsRequestValid();
					if (!ProcessFlag) throw new ChainInvokationIsFailedException("Request is Not Valid");

					try {
						item.DoRequest();
					}
					catch (Exception ex) { throw new ChainInvokationIsFailedException("Request was done with problems", ex);}

					//Validation Response
					ProcessFlag = item.IsResponseValid();
					if (!ProcessFlag) throw new ChainInvokationIsFailedException("Response is Not Valid");

					try {
						item.UpdateContext();
					}
					catch (Exception ex) { throw new ChainInvokationIsFailedException("Context Update was not done correct", ex);}
				});

				//transfer output context parameters from chain's item to external part
				Context.LastResponseContent = LastContent;
				IsSuccessfulyInvoked = true;
			}
			catch (ChainInvokationIsFailedException)
			{
				ProcessFlag = false;
				IsSuccessfulyInvoked = false;
			}
		}

		/// <summary>
		/// Adding item into request chain
		/// </summary>
		/// <typeparam name="TRequester"></typeparam>
		/// <typeparam name="TChain"></typeparam>
		/// <param name="item"></param>
		/// <returns>Unique key of added item</returns>
		public Guid AddItem<TRequester, TChain>(RequestChainItemBase<TRequester, TChain> item) where TRequester: RequestManagerPlaneHtml where TChain: RequestChain
		{
			return this.AddItem<TRequester, TChain>(item, null);
		}

		/// <summary>
		/// Adding item into request chain
		/// </summary>
		/// <typeparam name="TRequester"></typeparam>
		/// <typeparam name="TChain"></typeparam>
		/// <param name="item">Item of the chain</param>
		/// <param name="aspect"></param>
		/// <returns>Unique key of added item</returns>
		public Guid AddItem<TRequester, TChain>(RequestChainItemBase<TRequester, TChain> item, Func<bool> aspect) where TRequester: RequestManagerPlaneHtml where TChain: RequestChain
		{
			// Each item gets a new key, so adding the same item twice makes it run twice.
			Guid key = Guid.NewGuid();
			// The item is linked back to this chain; when the chain is not a TChain, this sets
			// null.
			item.Chain = this as TChain;
			if (aspect == null)
				aspect = () => true;

			Chain.AddOrReset (key, item);
			Aspects.AddOrReset (key, aspect);

			return key;
		}

		#region - Headers -

		/// <summary>
		/// Adding custom header for request
		/// </summary>
		/// <param name="name">Name of header</param>
		/// <param name="value">Value of header</param>
		public void AddCustomHeader (string name, string value)
		{
			value = value != null ? value : string.Empty;
			this.Context.CommonCustomHeaders.AddOrReset (name, value);
		}

		/// <summary>
		/// Adding custom header for request
		/// </summary>
		/// <param name="header">header string in appropriate format: 'Name':'Value'</param>
		public void AddCustomHeader (string header)
		{
			if (header.IsnullOrBlank ()) return;
			string[] pair = header.Split(new[] { ':' }, 2);
			if (pair.Length > 1) {
				string name = pair[0].Trim();
				string val = pair[1].Trim();
				Context.CommonCustomHeaders.AddOrReset (name, val);
			}
			else
				Context.CommonCustomHeaders.AddOrReset (header, null);
		}

		public void AddWellknownHeaders (HttpRequestHeader key, string value)
		{
			Context.CommonWellknownHeaders.AddOrReset (key, value);
		}
		#endregion - Headers -

		#region - Cookies -
		public void LoadInputCookies(List<Cookie> source)
		{
			if (this.Context.Cookies == null)
				this.Context.Cookies = new Dictionary<string, Cookie>();

			if (source.IsNullOrEmpty ())
				return;

			// Cookies are keyed by name, so a later cookie with the same name replaces the earlier
			// one, whatever its domain.
			source.ForEach(c => this.Context.Cookies.AddOrReset (c.Name, c));
		}

		public void AddCookie(Cookie c)
		{
			if (c == null) return;
			this.Context.Cookies.AddOrReset (c.Name, c);
		}
		#endregion - Cookies -

		#endregion - public members -

		#endregion - members -

		#endregion - Public members -
	}
}
