/*
 * Runs HtmlParsingHelper over one fixed page and checks lookups by title, by id and by condition.
 * The page holds two forms, two anchors and four inputs, one input outside any form. A condition
 * property left unset matches everything, and the string properties other than Action compare
 * without regard to case.
 */
using System.Linq;
using Common.Constants;
using HtmlParsing.Helpers;
using HtmlParsing.Helpers.Conditions;
using mshtml;
using Xunit;

namespace Tests
{
    public class HtmlParsingHelperTests
    {
        /// <summary>
        /// The first input has no type and the second form no method, so the defaults get
        /// exercised; the hidden input sits outside both forms.
        /// </summary>
        private const string Page =
            "<html><head><title>Sample</title></head><body>" +
            "<div id='main'>Hello</div>" +
            "<form id='login' name='loginForm' method='post' action='/login'>" +
            "<input name='user'><input type='password' name='pass'></form>" +
            "<form id='search' action='/find'><input type='submit' name='go'></form>" +
            "<a href='/one'>1</a><a href='/two'>2</a>" +
            "<input type='hidden' name='outside'>" +
            "</body></html>";

        private readonly HtmlParsingHelper _helper = new HtmlParsingHelper(Page);

        [Fact]
        public void TitleAndElementByIdComeFromTheDocument()
        {
            Assert.Equal("Sample", _helper.GetTitle());
            Assert.Equal("Hello", _helper.GetElementById("main").InnerText);
            Assert.Null(_helper.GetElementById("missing"));
        }

        [Fact]
        public void FormsAreFoundByTheirConditions()
        {
            Assert.Equal(2, _helper.GetForms(new FormCondition()).Count);
            Assert.Equal("/login", _helper.GetForms(new FormCondition { Id = "LOGIN" }).Single().action);
            Assert.Equal("/login", _helper.GetForms(new FormCondition { Name = "loginform" }).Single().action);
            Assert.Equal("/login", _helper.GetForms(new FormCondition { Method = HttpMethod.POST }).Single().action);
            // A form without a method attribute has the default "get".
            Assert.Equal("/find", _helper.GetForms(new FormCondition { Method = HttpMethod.GET }).Single().action);
            // Action is compared with case, so /LOGIN finds nothing.
            Assert.Empty(_helper.GetForms(new FormCondition { Action = "/LOGIN" }));
        }

        [Fact]
        public void AnchorsAreFoundByHref()
        {
            Assert.Equal(2, _helper.GetAnchors(new AnchorCondition()).Count);
            Assert.Equal("/two", _helper.GetAnchors(new AnchorCondition { Href = "/TWO" }).Single().href);
        }

        [Fact]
        public void InputsAreFoundByType()
        {
            // All four inputs count, including the one outside the forms.
            Assert.Equal(4, _helper.GetInputs(new InputCondition()).Count);
            // An input without a type attribute is a text input.
            var text = (IHTMLElement)_helper.GetInputs(new InputCondition { Type = "TEXT" }).Single();
            // getAttribute matches the attribute name regardless of case.
            Assert.Equal("user", text.getAttribute("NAME", 0));
        }

        [Fact]
        public void InputsArePickedOutByTheirForm()
        {
            var inputs = _helper.GetInputsInForm(new InputCondition(), new FormCondition { Id = "login" });
            // Inputs come back in document order with their effective types, text for the untyped
            // one.
            Assert.Equal(new[] { "text", "password" }, inputs.Select(i => i.type));
            // With every form matched, only the search form's submit input qualifies; the hidden
            // input outside any form is never returned here.
            Assert.Single(_helper.GetInputsInForm(new InputCondition { Type = "submit" }, new FormCondition()));
        }
    }
}
