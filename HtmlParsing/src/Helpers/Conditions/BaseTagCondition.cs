/*
 * Filters MSHTML elements by optional Id and Name. Each property that is set must equal the
 * element's attribute of that name, ignoring case, and a blank property matches any element.
 * Derived conditions AND their own checks onto this result.
 */
using System;
using Helpers;
using Helpers.Conditions;
using mshtml;

namespace HtmlParsing.Helpers.Conditions
{
    public class BaseTagCondition<T> : BaseCondition<T>
    {
        public virtual string Id { get; set; }
        public virtual string Name { get; set; }

        /// <summary>
        /// Validating Elements over all conditions.
        /// </summary>
        /// <param name="tag">tag under validation</param>
        /// <returns>is element condition fit</returns>
        public override bool IsAccepted(T tag)
        {
            IHTMLElement htmlElement = tag as IHTMLElement;
            // Any T that does not implement IHTMLElement throws instead of returning false. This
            // includes null, because null as IHTMLElement is null.
            if (htmlElement == null) throw new Exception("Wrong element type");
            var result = true;

            result &= 
                StringHelper.IsnullOrBlank(Id) || 
                (htmlElement.getAttribute("Id", 0) != null && htmlElement.getAttribute("Id", 0).ToString().ToUpper() == Id.ToUpper());

            result &=
                 StringHelper.IsnullOrBlank(Name) ||
                 (htmlElement.getAttribute("Name", 0) != null && htmlElement.getAttribute("Name", 0).ToString().ToUpper() == Name.ToUpper());
           
            return result;
        }
    }
}
