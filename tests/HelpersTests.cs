/*
 * Unit tests for the Helpers library cover null-tolerant collection checks, combinable conditions
 * and enum attributes. They also cover the dictionary and list extensions, the attribute-driven
 * Printer, encoded file reads, message logging through InvokationInfo, reflection lookups, MD5,
 * string comparison modes and URL helpers. Each Fact builds its own input and checks the exact
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Helpers;
using Helpers.Conditions;
using Helpers.Enums;
using Helpers.Extensions;
using Helpers.FastToString;
using Helpers.Tools;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace Tests
{
    public class HelpersTests
    {
        [Fact]
        public void CollectionHelperCountsNullAsEmpty()
        {
            Assert.True(CollectionHelper.IsNullOrEmpty((IEnumerable)null));
            Assert.True(new ArrayList().IsNullOrEmpty());
            Assert.False(new ArrayList { 1 }.IsNullOrEmpty());
            // A LINQ Select result is a lazy sequence with no Count, so this checks that emptiness
            // is found by enumerating. The cast picks the non-generic overload.
            Assert.False(CollectionHelper.IsNullOrEmpty((IEnumerable)new List<int> { 1 }.Select(i => i)));
            Assert.True(CollectionHelper.IsNullOrEmpty(new List<int>()));
            Assert.False(new List<int> { 1 }.IsNullOrEmpty());
            Assert.True(((int[])null).IsNullOrEmpty());
            Assert.False(CollectionHelper.IsNullOrEmpty(new[] { 1 }));
        }

        private class Even : BaseCondition<int>
        {
            public override bool IsAccepted(int element) { return element % 2 == 0; }
        }

        [Fact]
        public void ConditionsCombine()
        {
            var even = new Even();
            // Despite its name, positive accepts odd numbers. For 3, Or(False, Even) is false and
            // Not turns it true; for 2 it is the reverse.
            var positive = new NotCondition<int>(new OrCondition<int>(new FalseCondition<int>(), new Even()));
            Assert.True(new AndCondition<int>(even, new TrueCondition<int>()).IsAccepted(4));
            Assert.False(new AndCondition<int>(new List<BaseCondition<int>> { even, new FalseCondition<int>() }).IsAccepted(4));
            Assert.True(new OrCondition<int>(new FalseCondition<int>(), even).IsAccepted(2));
            Assert.False(new OrCondition<int>(new FalseCondition<int>(), even).IsAccepted(3));
            Assert.True(positive.IsAccepted(3));
            Assert.False(positive.IsAccepted(2));
            // A NotCondition with no inner condition rejects everything, and Set(null) below puts
            // an existing one into the same state.
            Assert.False(new NotCondition<int>(null).IsAccepted(1));
            positive.Set(null);
            Assert.False(positive.IsAccepted(3));
            // With no members, both AndCondition and OrCondition accept every element.
            Assert.True(new AndCondition<int>().IsAccepted(1));
            Assert.True(new OrCondition<int>().IsAccepted(1));
        }

        private enum Color
        {
            [EnumDescription("Bright red")] Red = 1,
            [EnumDefaultValue] Green = 2,
            Blue = 3
        }

        private enum Plain { B = 2, A = 1 }

        [Fact]
        public void EnumHelperReadsDescriptionsAndDefaults()
        {
            Assert.Equal("Bright red", EnumHelper.GetDescription(Color.Red));
            Assert.Equal("Blue", EnumHelper.GetDescription(Color.Blue));
            // The int overload looks the member up by value, so 1 gives Red's description. A value
            // with no member falls back to its digits, so 7 gives "7".
            Assert.Equal("Bright red", EnumHelper.GetDescription<Color>(1));
            Assert.Equal("7", EnumHelper.GetDescription<Color>(7));
            Assert.Equal(Color.Green, EnumHelper.GetDefaultValue(typeof(Color)));
            // Without EnumDefaultValue the expected default is A, the member with the smallest
            // value, even though B is declared first.
            Assert.Equal(Plain.A, EnumHelper.GetDefaultValue(typeof(Plain)));
        }

        [Fact]
        public void DictionaryAndListExtensionsDoNotThrowOnPresentOrAbsentItems()
        {
            var set = new Dictionary<string, int>();
            // AddOrReset overwrites the value for an existing key instead of throwing, and
            // RemoveIfExist ignores an absent key.
            set.AddOrReset("a", 1);
            set.AddOrReset("a", 2);
            set.RemoveIfExist("b");
            Assert.Equal(2, set["a"]);
            set.RemoveIfExist("a");
            Assert.Empty(set);

            var list = new List<int>();
            // AddIfNotExist keeps the list free of duplicates, so the second add of 1 changes
            // nothing.
            list.AddIfNotExist(1);
            list.AddIfNotExist(1);
            list.RemoveIfExist(2);
            Assert.Equal(new[] { 1 }, list);
            list.RemoveIfExist(1);
            Assert.Empty(list);
        }

        private class Person
        {
            [PrintableAttr] public string Name { get; set; }
            /// <summary>
            /// PublicName replaces the property name in the output and Format is applied to the
            /// value, so Age 7 prints as Years:007.
            /// </summary>
            [PrintableAttr(PublicName = "Years", Format = "{0:D3}")] public int Age { get; set; }
            public string Secret { get; set; }
            [PrintableAttr] public Person Child { get; set; }
        }

        [Fact]
        public void PrinterPrintsOnlyMarkedProperties()
        {
            var person = new Person { Name = "Bob", Age = 7, Secret = "x", Child = new Person { Name = "Kid", Age = 1 } };
            // Each object prints as brackets around one [Name:value] pair per marked property.
            // Nested objects are printed the same way, and a null value as <NULL>.
            Assert.Equal("[[Name:Bob][Years:007][Child:[[Name:Kid][Years:001][Child:<NULL>]]]]", new Printer().Print(person));
            Assert.Equal("<NULL>", new Printer().Print(null));

            var parent = new Person { Name = "P" };
            // Parent and child refer to each other. The printer writes ... where it meets an
            // object it is already printing instead of recursing forever, and the unset Age prints
            // as 000.
            parent.Child = new Person { Name = "C", Child = parent };
            Assert.Equal("[[Name:P][Years:000][Child:[[Name:C][Years:000][Child:...]]]]", new Printer().Print(parent));
        }

        [Fact]
        public void FileHelperReadsTextInTheGivenOrDetectedEncoding()
        {
            var path = Path.GetTempFileName();
            try
            {
                // windows-1251 has no byte-order mark, so the first read is given the encoding
                // explicitly.
                File.WriteAllText(path, "Привет", Encoding.GetEncoding("windows-1251"));
                Assert.Equal("Привет", FileHelper.GetContent(path, Encoding.GetEncoding("windows-1251")));
                // With Encoding.Unicode, File.WriteAllText writes a UTF-16 byte-order mark, which
                // the overload without an encoding is expected to detect.
                File.WriteAllText(path, "Привет", Encoding.Unicode);
                Assert.Equal("Привет", FileHelper.GetContent(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void InvokationInfoSortsMessagesAndLogsThem()
        {
            var appender = new MemoryAppender();
            BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(LogHelper).Assembly), appender);
            var info = new InvokationInfo();
            info.AddError("log-e1");
            info.AddWarning("log-w1");
            info.AddInfo("log-i1");
            // AddException files the message under ExceptionMessages and, per the assertion below,
            // logs it at FATAL.
            info.AddException("log-x1");
            // AddRecord takes the kind as a string constant such as InvokationInfo.ERR; an unknown
            // kind like "XYZ" throws a plain Exception.
            info.AddRecord("log-e2", InvokationInfo.ERR);
            Assert.Equal(new[] { "log-e1", "log-e2" }, info.ErrorMessages);
            Assert.Equal(new[] { "log-w1" }, info.WarningMessages);
            Assert.Equal(new[] { "log-i1" }, info.InfoMessages);
            Assert.Equal(new[] { "log-x1" }, info.ExceptionMessages);
            Assert.Throws<Exception>(() => info.AddRecord("r", "XYZ"));

            // Filtering by logger name and the log- prefix keeps out events that other code writes
            // to the same repository. The order checked is the order of the Add calls.
            var logged = appender.GetEvents().Where(e => e.LoggerName == "Tests" && e.RenderedMessage.StartsWith("log-"));
            Assert.Equal(new[] { "log-e1 ERROR", "log-w1 WARN", "log-i1 INFO", "log-x1 FATAL", "log-e2 ERROR" },
                logged.Select(e => e.RenderedMessage + " " + e.Level.Name));
        }

        private class Base
        {
            private void Hidden() { }
        }

        [Description("first")]
        private class Derived : Base
        {
            public void Own() { }
        }

        [Fact]
        public void ReflectionHelperFindsAttributesAndInheritedMethods()
        {
            Assert.Equal("first", ReflectionHelper.GetFirstAttribute<DescriptionAttribute>(typeof(Derived)).Description);
            Assert.Single(ReflectionHelper.GetAttributes<DescriptionAttribute>(typeof(Derived)));
            Assert.True(ReflectionHelper.HasAttribute<DescriptionAttribute>(typeof(Derived)));
            Assert.False(ReflectionHelper.HasAttribute<DescriptionAttribute>(typeof(Base)));
            // GetAttributes gives null, not an empty array, when the type has no such attribute.
            Assert.Null(ReflectionHelper.GetAttributes<DescriptionAttribute>(typeof(Base)));
            Assert.Null(ReflectionHelper.GetFirstAttribute<DescriptionAttribute>(typeof(Base)));

            Assert.Equal(typeof(Derived), ReflectionHelper.GetMethodInfoWithParent("Own", typeof(Derived)).DeclaringType);
            // Private methods of base classes are found too: Hidden is private in Base yet is
            // found through Derived, and GetHashCode resolves to object.
            Assert.Equal(typeof(Base), ReflectionHelper.GetMethodInfoWithParent("Hidden", typeof(Derived)).DeclaringType);
            Assert.Equal(typeof(object), ReflectionHelper.GetMethodInfoWithParent("GetHashCode", typeof(Base)).DeclaringType);
            Assert.Null(ReflectionHelper.GetMethodInfoWithParent("Missing", typeof(Derived)));
        }

        [Fact]
        public void SecureHelperGivesTheUpperCaseMd5Digest()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", SecureHelper.GetMD5("abc"));
        }

        [Fact]
        public void StringHelperComparesWithModifications()
        {
            Assert.True(StringHelper.IsnullOrBlank(null));
            Assert.True(" \t".IsnullOrBlank());
            Assert.False(" a ".IsnullOrBlank());

            Assert.True(StringHelper.IsContains(null, null));
            Assert.True(StringHelper.IsContains("", ""));
            // An empty search string is not counted as contained in a non-empty one, while two
            // empty strings or two nulls are.
            Assert.False(StringHelper.IsContains("abc", ""));
            Assert.False(StringHelper.IsContains("Hello World", "WORLD"));
            // Without a modification the comparison is case-sensitive; RemoveCase makes it ignore
            // case.
            Assert.True(StringHelper.IsContains("Hello World", "WORLD", StringCompareModifications.RemoveCase));
            Assert.True(StringHelper.IsContains("a   b c", "a b c", StringCompareModifications.RemoveDoubleSpaces));
            Assert.True(StringHelper.IsContains("a b c", "bc", StringCompareModifications.RemoveSpaces));
            // RemovenewLines strips Environment.NewLine, so the input is built with it rather than
            // with a fixed line break.
            Assert.True(StringHelper.IsContains("a" + Environment.NewLine + "b", "ab", StringCompareModifications.RemovenewLines));
            Assert.Throws<Exception>(() => StringHelper.IsContains("a", "a", (StringCompareModifications)3));

            Assert.Equal("a b c", StringHelper.RemoveDoubleSpaces("a    b  c"));
        }

        [Fact]
        public void UrlHelperChecksCleansAndReadsTheDomain()
        {
            Assert.False(UrlHelper.IsUrlCorrect(null));
            Assert.False(UrlHelper.IsUrlCorrect(" "));
            // IsUrlCorrect rejects only null and blank strings; any other text, even "x", passes.
            Assert.True(UrlHelper.IsUrlCorrect("x"));

            // Runs of slashes collapse to one, except the pair after the scheme.
            Assert.Equal("http://a.com/b/c", UrlHelper.ClearUrl("http://a.com//b///c"));
            Assert.Equal("a/b", UrlHelper.ClearUrl("a//b"));

            Assert.Equal("example.com", UrlHelper.GetDomainName("http://example.com/path/index.html?x=1"));
            // Path and query are dropped, and a dot inside the query value does not make it part
            // of the domain.
            Assert.Equal("example.com", UrlHelper.GetDomainName("example.com?x=1.2"));
            Assert.Null(UrlHelper.GetDomainName("localhost/x.html"));
            // A host with no dot, such as localhost, yields null instead of a domain.
            Assert.Null(UrlHelper.GetDomainName("nodot"));
        }
    }
}
