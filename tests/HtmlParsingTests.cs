/*
 * Checks how HtmlDocParser pulls forms, input values and link targets out of raw markup. Also
 * checks the TegForm model built from an opening form tag, and UrlParser's split of a URL into
 * protocol, site, path and query arguments, including the inputs each one rejects.
 */
using System;
using System.Linq;
using HtmlParsing;
using HtmlParsing.Exceptions;
using HtmlParsing.Tegs;
using Xunit;

namespace Tests
{
    public class HtmlParsingTests
    {
        [Fact]
        public void GetFormTegsKeysEachFormByItsUpperCasedNameOrAFreshKey()
        {
            // The second form has no name, so its key is a freshly made Guid string.
            var forms = HtmlDocParser.GetFormTegs(
                "<p>x</p><form name=\"Login\" id=\"f1\" action=\"/in\" method=\"post\"><input name=\"u\"></form>" +
                "<form action=\"/find\">q</form>");

            Assert.Equal(2, forms.Count);
            var login = (TegForm)forms["LOGIN"];
            Assert.Equal("f1", login.Id);
            Assert.Equal("/in", login.Action);
            Assert.Equal("post", login.Method);
            Assert.Equal("<input name=\"u\">", login.TegInnerText);
            Assert.Equal("</form>", login.CloseTeg);
            var other = forms.Values.Cast<TegForm>().Single(f => f.Name == null);
            Assert.True(Guid.TryParse(forms.Keys.Cast<string>().Single(k => k != "LOGIN"), out _));
            Assert.Equal("q", other.TegInnerText);
            // Markup without any form gives null, not an empty collection.
            Assert.Null(HtmlDocParser.GetFormTegs("<p>no forms</p>"));

            // Upper-case tags, single-quoted attributes and a space after < are still recognised,
            // and the key is the name upper-cased.
            var upper = (TegForm)HtmlDocParser.GetFormTegs("< FORM NAME='Up' ACTION='/u'>x</FORM>")["UP"];
            Assert.Equal("/u", upper.Action);
            Assert.Equal("x", upper.TegInnerText);
        }

        [Fact]
        public void InputValueAndAnchorHrefAreFoundByALowerCasePattern()
        {
            const string page = "<INPUT type=\"hidden\" name=\"token\" value=\"AbC=1\"><A HREF=\"/Next?p=2\">next</A>";
            // The pattern is written in lower case yet matches upper-case tags, while the returned
            // value keeps its case.
            Assert.Equal("AbC=1", HtmlDocParser.GetInputValue(page, "<input[^>]*name=.token.[^>]*>"));
            Assert.Equal("/Next?p=2", HtmlDocParser.GetAHref(page, "<a [^>]*>"));
            Assert.Equal("/x", HtmlDocParser.GetAHref("<a href = \"/x\">", "<a [^>]*>"));
            Assert.Null(HtmlDocParser.GetAHref(page, "<b>"));
            Assert.Null(HtmlDocParser.GetInputValue(page, "<select[^>]*>"));
        }

        [Fact]
        public void AFormWithoutMethodOrActionKeepsTheDefaults()
        {
            var form = new TegForm("<form name='f'>");
            Assert.Equal("GET", form.Method);
            Assert.Equal("#", form.Action);
            Assert.Equal("http://example.com/dir/#", form.CreateActionUrl("example.com/dir"));
        }

        [Fact]
        public void CreateActionUrlJoinsTheActionToThePageUrl()
        {
            Assert.Equal("http://example.com/dir/do.php", new TegForm("<form action='do.php'>").CreateActionUrl("example.com/dir"));
            // An action starting with / replaces the whole path of the page URL, x.html included,
            // and a full URL as the action is returned as it is.
            Assert.Equal("http://example.com/abs/do.php", new TegForm("<form action='/abs/do.php'>").CreateActionUrl("example.com/dir/x.html"));
            Assert.Equal("http://other.org/a", new TegForm("<form action='http://other.org/a'>").CreateActionUrl("example.com/dir"));
        }

        [Fact]
        public void ARepeatedAttributeIsAnInvalidTag()
        {
            Assert.Throws<InvalidTegFormatException>(() => new TegForm("<form action='a' action='b'>"));
        }

        [Fact]
        public void ToStringListsThePrintableProperties()
        {
            var lines = new TegForm("<form name='f' action='/go'>").ToString()
                .Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Sorting makes the check independent of the order the properties are printed in. Each
            // line reads Name = |value|, with <<<NULL>>> for null.
            Assert.Equal(new[] { "Action = |/go|", "CloseTeg = |<<<NULL>>>|", "Id = |<<<NULL>>>|", "Method = |GET|", "Name = |f|" },
                lines.OrderBy(l => l, StringComparer.Ordinal));
        }

        [Fact]
        public void UrlParserSplitsTheUrl()
        {
            // Protocol, host and query keys are lower-cased, while the path and values keep their
            // case. Duplicate values for x are kept once, the empty segment from && is skipped,
            // and a value may itself contain =.
            var info = UrlParser.Parse("HTTP://Example.com:8080/A/b.php?x=1&Y=2&x=3&&x=1&t=a=B");
            Assert.Equal("http", info.Protocol);
            Assert.Equal("example.com:8080", info.SiteAddress);
            Assert.Equal("A/b.php", info.RelativePath);
            Assert.Equal(new[] { "1", "3" }, info.QueryArgs["x"]);
            Assert.Equal(new[] { "2" }, info.QueryArgs["y"]);
            Assert.Equal(new[] { "a=B" }, info.QueryArgs["t"]);

            var bare = UrlParser.Parse("example.com");
            Assert.Null(bare.Protocol);
            Assert.Null(bare.RelativePath);
        }

        [Fact]
        public void UrlParserRejectsWrongFormats()
        {
            Assert.Throws<Exception>(() => UrlParser.Parse("///example.com"));
            Assert.Throws<Exception>(() => UrlParser.Parse("example.com/?a=1?b=2"));
            // Each of these throws a plain Exception: a leading ///, a second ?, and a query
            // argument with no =.
            Assert.Throws<Exception>(() => UrlParser.Parse("example.com/?a"));
        }
    }
}
