/*
 * Fetches one page through a single-step RequestChain and prints its title, each form's method and
 * absolute action URL, and each link's href. The steps run in order: check the arguments, run the
 * chain, report the step's messages on failure, then parse the fetched content. The exit code is 2
 * for wrong usage, 1 for a failed request and 0 otherwise.
 */
using System;
using System.Linq;
using HtmlParsing;
using HtmlParsing.Helpers;
using HtmlParsing.Helpers.Conditions;
using HtmlParsing.Tegs;
using HttpRequester;
using HttpRequester.RequestMakers.Base;

namespace Example
{
    /// <summary>
    /// The one step of the example's chain: it fetches the page at its URL.
    /// </summary>
    public class PageStep : RequestChainItemBase<RequestManagerPlaneHtml, RequestChain>
    {
        /// <summary>
        /// The step only carries its URL; the request is made when the chain runs it.
        /// </summary>
        public PageStep(string url)
        {
            Url = url;
        }
    }

    /// <summary>
    /// Fetches a page and prints its title, its forms and its links.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: mono Example.exe <page URL>");
                return 2;
            }
            var pageUrl = args[0];
            var chain = new RequestChain();
            var step = new PageStep(pageUrl);
            chain.AddItem(step);
            chain.RunChain();
            // Anything but true counts as failure, and the step's exception messages are printed
            // before its error messages.
            if (chain.IsSuccessfulyInvoked != true)
            {
                step.InvokationInfo.ExceptionMessages.Concat(step.InvokationInfo.ErrorMessages).ToList()
                    .ForEach(message => Console.Error.WriteLine("Error: " + message));
                return 1;
            }

            var content = chain.Context.LastResponseContent;
            var helper = new HtmlParsingHelper(content);
            Console.WriteLine("Title: " + helper.GetTitle());
            // GetFormTegs gives null rather than an empty collection for a page without forms,
            // hence the check.
            var forms = HtmlDocParser.GetFormTegs(content);
            if (forms != null)
                foreach (TegForm form in forms.Values)
                    Console.WriteLine("Form: " + form.Method + " " + form.CreateActionUrl(pageUrl));
            foreach (var anchor in helper.GetAnchors(new AnchorCondition()))
                Console.WriteLine("Link: " + anchor.href);
            return 0;
        }
    }
}
