/*
 * Adds two checks to the Id and Name filter for forms: an optional HTTP method, matched without
 * regard to case, and an optional action.
 */
using System;
using Common.Constants;
using Helpers;
using mshtml;

namespace HtmlParsing.Helpers.Conditions
{
    public class FormCondition : BaseTagCondition<IHTMLFormElement>
    {

        public HttpMethod? Method { get; set; }
        public string Action { get; set; }

        /// <summary>
        /// Validating Forms over all conditions.
        /// </summary>
        /// <param name="form">tag under validation</param>
        /// <returns>is element condition fit</returns>
        public override bool IsAccepted(IHTMLFormElement form)
        {
            bool result = base.IsAccepted(form);
            // Method is compared through its ToString text, upper-cased like the form's method
            // attribute. A Method with no value skips the check.
            result &=
                (!Method.HasValue || form.method.ToUpper() == Method.Value.ToString().ToUpper());

            // Unlike the other checks, Action must equal the form's action exactly, including
            // case.
            result &=
                StringHelper.IsnullOrBlank(Action) || 
                form.action == Action;
            return result;
        }
    }
}
