using Helpers;
using mshtml;

namespace HtmlParsing.Helpers.Conditions
{
    public class AnchorCondition : BaseTagCondition<IHTMLAnchorElement>
    {

        public string Href { get; set; }

        /// <summary>
        /// Validating Anchor over all conditions.
        /// </summary>
        /// <param name="anchor">tag under validation</param>
        /// <returns>is element condition fit</returns>
        public override bool IsAccepted(IHTMLAnchorElement anchor)
        {
            // An empty or blank Href matches any anchor; otherwise the match ignores letter case.
            bool result = base.IsAccepted(anchor);
            result &=
                StringHelper.IsnullOrBlank(Href) ||
                (anchor.href != null && anchor.href.ToUpper() == Href.ToUpper());
            return result;
        }
    }
}
