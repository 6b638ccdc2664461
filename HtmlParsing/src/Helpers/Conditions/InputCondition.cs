using System;
using Helpers;
using mshtml;

namespace HtmlParsing.Helpers.Conditions
{
    public class InputCondition : BaseTagCondition<IHTMLInputElement>
    {
        public string Type { get; set; }

        /// <summary>
        /// Validating Input over all conditions.
        /// </summary>
        /// <param name="input">tag under validation</param>
        /// <returns>is element condition fit</returns>
        public override bool IsAccepted(IHTMLInputElement input)
        {
            bool result = base.IsAccepted(input);
            // A blank Type matches every input; otherwise the type is compared without regard to
            // case.
            result &=
                StringHelper.IsnullOrBlank(Type) ||
                    input.type.ToUpper() == Type.ToUpper();
            return result;
        }
    }
}
