/*
 * Drives RequestChain against a LocalServer whose handler echoes the path, the received cookies in
 * sorted order and the X-Common header, so each response shows what the chain sent. The tests
 * cover step order and skip conditions, carrying cookies and headers between steps, and how a
 * failing step stops the chain. They also cover running one step alone and child chains built on a
 * copy of a parent context.
 */
using System.Linq;
using System.Net;
using System.Text;
using HttpRequester;
using HttpRequester.RequestMakers.Base;
using Xunit;

namespace Tests
{
    public class RequestChainTests
    {
        private class Step : RequestChainItemBase<RequestManagerPlaneHtml, RequestChain>
        {
            public Step(string url)
            {
                Url = url;
            }
        }

        /// <summary>
        /// "/login" sets a cookie, "/fail" answers 500, "/empty" answers nothing, and any other
        /// path answers with the cookies and the common header that it was sent.
        /// </summary>
        private static LocalServer StartServer()
        {
            return new LocalServer((request, response) =>
            {
                if (request.Url.AbsolutePath == "/login")
                {
                    response.Headers.Add("Set-Cookie", "sid=42; Path=/");
                    LocalServer.Write(response, "logged in", Encoding.ASCII);
                }
                else if (request.Url.AbsolutePath == "/fail") response.StatusCode = 500;
                else if (request.Url.AbsolutePath != "/empty")
                    LocalServer.Write(response, request.Url.AbsolutePath + " " +
                        string.Join(" ", request.Cookies.Cast<Cookie>().Select(c => c.Name + "=" + c.Value).OrderBy(c => c)) +
                        " h=" + request.Headers["X-Common"], Encoding.ASCII);
            });
        }

        [Fact]
        public void ChainRunsItsStepsInOrderAndPassesCookiesAndHeadersOn()
        {
            using (var server = StartServer())
            {
                var chain = new RequestChain();
                // The header is given as one "Name: value" line, and the value after the first
                // colon stays c:1, as the echoed h=c:1 shows.
                chain.AddCustomHeader("X-Common: c:1");
                chain.AddCookie(new Cookie("lang", "ru", "/", "127.0.0.1"));
                var login = new Step(server.Url + "login");
                var skipped = new Step(server.Url + "skipped");
                var data = new Step(server.Url + "data");
                chain.AddItem(login);
                // A condition returning false skips the step: no request is made and the step
                // stays not invoked.
                chain.AddItem(skipped, () => false);
                chain.AddItem(data);
                chain.RunChain();

                Assert.True(chain.IsSuccessfulyInvoked);
                // LastInvokedIndex counts skipped items, so the data step at position 2 is the
                // last one.
                Assert.Equal(2, chain.LastInvokedIndex);
                Assert.Equal(new[] { "/login", "/data" }, server.Requests.Select(r => r.Path));
                // The sid cookie set by /login is sent with the later request alongside lang, and
                // the server sorts them, giving lang=ru sid=42.
                Assert.Equal("/data lang=ru sid=42 h=c:1", chain.Context.LastResponseContent);
                Assert.True(login.IsInvoked);
                Assert.False(skipped.IsInvoked);
                Assert.Equal("logged in", login.ResponseContent);
            }
        }

        private static RequestInvokationInfo RunWithFailingStep(LocalServer server, string url)
        {
            var chain = new RequestChain();
            var step = new Step(url);
            var last = new Step(server.Url + "last");
            chain.AddItem(new Step(server.Url + "first"));
            chain.AddItem(step);
            chain.AddItem(last);
            chain.RunChain();

            Assert.False(chain.IsSuccessfulyInvoked);
            // The failing step sits at index 1, and no later step runs.
            Assert.Equal(1, chain.LastInvokedIndex);
            Assert.False(step.IsSuccessfulyInvoked);
            Assert.False(last.IsInvoked);
            return step.InvokationInfo;
        }

        [Fact]
        public void AFailingStepStopsTheChainAndIsRecorded()
        {
            using (var server = StartServer())
            {
                // A 500 status and an empty body both end up as the same error.
                Assert.Equal(new[] { "Empty PageContent" }, RunWithFailingStep(server, server.Url + "fail").ErrorMessages);
                Assert.Equal(new[] { "Empty PageContent" }, RunWithFailingStep(server, server.Url + "empty").ErrorMessages);
                // A blank URL is reported as an error with the URL appended, here a single space.
                Assert.Equal(new[] { "Incorrect URL :  " }, RunWithFailingStep(server, " ").ErrorMessages);
                var badUrl = RunWithFailingStep(server, "http://[bad");
                // A URL that cannot be parsed shows up as an exception message instead of an
                // error.
                Assert.Empty(badUrl.ErrorMessages);
                Assert.Single(badUrl.ExceptionMessages);
                Assert.DoesNotContain(server.Requests, r => r.Path == "/last");
            }
        }

        [Fact]
        public void AStepRunsAloneOnlyInAChain()
        {
            using (var server = StartServer())
            {
                var chain = new RequestChain();
                var step = new Step(server.Url + "login");
                chain.AddItem(step);
                // Run on its own, a step still writes its content and cookies into the chain it
                // was added to.
                step.DoIndividualRequest();
                Assert.True(step.IsSuccessfulyInvoked);
                Assert.Equal("logged in", chain.LastContent);
                Assert.Equal("42", chain.Context.Cookies["sid"].Value);

                var alone = new Step(server.Url + "login");
                alone.DoIndividualRequest();
                // A step that was never added to a chain fails and reports an exception message.
                Assert.False(alone.IsSuccessfulyInvoked);
                Assert.Equal(new[] { "Chain is null!" }, alone.InvokationInfo.ExceptionMessages);
            }
        }

        [Fact]
        public void AChildChainRunsOnACopyOfItsParentsContext()
        {
            using (var server = StartServer())
            {
                var parent = new RequestChainContext { LastResponseContent = "previous", Proxy = new ProxyInfo(server.Url, "u", "p") };
                parent.Cookies.Add("sid", new Cookie("sid", "7", "/", "127.0.0.1"));
                parent.CommonCustomHeaders.Add("X-Common", "p");

                var child = new RequestChain(parent);
                Assert.True(child.WithInheritedContext);
                // The child copies the proxy instead of sharing it, and its cookies are its own,
                // so its changes stay out of the parent.
                Assert.NotSame(parent.Proxy, child.Context.Proxy);
                Assert.Equal(parent.Proxy.Address, child.Context.Proxy.Address);
                // Clearing the proxy sends the child's requests straight to the server, whose URL
                // served as the proxy address.
                child.Context.Proxy = null;
                child.AddCookie(new Cookie("extra", "1", "/", "127.0.0.1"));
                Assert.False(parent.Cookies.ContainsKey("extra"));

                child.AddItem(new Step(server.Url + "skipped"), () => false);
                // A run in which every step is skipped leaves the inherited LastResponseContent in
                // place.
                child.RunChain();
                Assert.Equal("previous", child.Context.LastResponseContent);

                child.AddItem(new Step(server.Url + "data"));
                // The chain runs again with the skipped step still in it. The answer shows the
                // child's own extra cookie, the inherited sid and the inherited header, and the
                // parent's content stays unchanged.
                child.RunChain();
                Assert.Equal("/data extra=1 sid=7 h=p", child.Context.LastResponseContent);
                Assert.Equal("previous", parent.LastResponseContent);

                var noLogin = new RequestChainContext { Proxy = new ProxyInfo(server.Url, (NetworkCredential)null) };
                // Null credentials stay null when the proxy is copied into the child context.
                Assert.Null(new RequestChain(noLogin).Context.Proxy.ProxyCredentials);
            }
        }
    }
}
