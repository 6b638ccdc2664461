/*
 * Checks through xUnit how the request managers build HTTP requests and read the replies. A local
 * server records what the HTML requester sends (method, query, form body, headers and cookies) and
 * answers with windows-1251 text and a cookie. The image requester fetches a generated PNG and
 * saves it again. A raw TCP listener plays a proxy that demands Basic credentials before it
 * replies, and each test disposes of or stops its own server.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Common.Constants;
using HttpRequester;
using HttpRequester.RequestMakers.Base;
using Xunit;

namespace Tests
{
    public class RequestManagerTests
    {
        /// <summary>
        /// The server encodes its reply in this code page, so the test shows the requester turns
        /// those bytes back into the same text.
        /// </summary>
        private static readonly Encoding Cyrillic = Encoding.GetEncoding("windows-1251");

        [Fact]
        public void PageRequestSendsFieldsHeadersAndCookiesAndDecodesTheReply()
        {
            using (var server = new LocalServer((request, response) =>
            {
                response.Headers.Add("Set-Cookie", "sid=42; Path=/");
                LocalServer.Write(response, "Привет", Cyrillic);
            }))
            {
                // The URL already carries a query, so the expected path shows that AddGet fields
                // are appended after it with an ampersand.
                var requester = new RequestManagerPlaneHtml { Url = server.Url + "page?x=1", Method = HttpMethod.POST };
                requester.AddGet("q", "a b");
                // The expected body encodes each value as UTF-8 with lowercase percent escapes,
                // keeps the fields in the order they were added and joins them with ampersands.
                requester.AddPost("name", "Иван");
                requester.AddPost("n", "1");
                // A header given as one string is split at its first colon only, so the value
                // "1:2" keeps its own colon.
                requester.AddCustomHeader("X-One: 1:2");
                requester.AddCustomHeader("X-Two", "2");
                requester.AddWellknownHeaders(HttpRequestHeader.UserAgent, "Agent/1");
                requester.AddWellknownHeaders(HttpRequestHeader.Accept, "text/html");
                requester.AddWellknownHeaders(HttpRequestHeader.AcceptLanguage, "ru");
                requester.AddWellknownHeaders(HttpRequestHeader.AcceptCharset, "windows-1251");
                requester.AddWellknownHeaders(HttpRequestHeader.Connection, "keep-alive");
                // Cookies from AddCookie and from LoadInputCookies end up in one Cookie header;
                // Contains is used because their order is not checked.
                requester.AddCookie(new Cookie("in", "1", "/", "127.0.0.1"));
                requester.LoadInputCookies(new[] { new Cookie("lang", "ru", "/", "127.0.0.1") }.ToList());
                requester.DoRequest();

                var sent = server.Requests.Single();
                Assert.Equal("POST", sent.Method);
                Assert.Equal("/page?x=1&q=a+b", sent.Path);
                Assert.Equal("name=%d0%98%d0%b2%d0%b0%d0%bd&n=1", sent.Body);
                Assert.Equal("application/x-www-form-urlencoded", sent.Headers["Content-Type"]);
                Assert.Equal("1:2", sent.Headers["X-One"]);
                Assert.Equal("2", sent.Headers["X-Two"]);
                Assert.Equal("Agent/1", sent.Headers["User-Agent"]);
                Assert.Equal("text/html", sent.Headers["Accept"]);
                Assert.Equal("ru", sent.Headers["Accept-Language"]);
                Assert.Equal("windows-1251", sent.Headers["Accept-Charset"]);
                Assert.Contains("in=1", sent.Headers["Cookie"]);
                Assert.Contains("lang=ru", sent.Headers["Cookie"]);

                Assert.Equal("Привет", requester.PageContent);
                // The Set-Cookie header from the reply is expected among the output cookies with
                // its value.
                Assert.Equal("42", requester.OutputCookies.Single(c => c.Name == "sid").Value);

                var file = Path.GetTempFileName();
                requester.SaveResponseContent(file);
                // The saved text is expected to end with a newline.
                Assert.Equal("Привет" + Environment.NewLine, File.ReadAllText(file));
                File.Delete(file);

                // No Method is set here, and the assertions expect GET with only the AddGet fields
                // in the query.
                var get = new RequestManagerPlaneHtml { Url = server.Url + "list" };
                get.AddGet("p", "2");
                get.DoRequest();
                Assert.Equal("GET", server.Requests.Last().Method);
                Assert.Equal("/list?p=2", server.Requests.Last().Path);
            }
        }

        [Fact]
        public void AnUnsupportedWellknownHeaderThrows()
        {
            var requester = new RequestManagerPlaneHtml { Url = "http://127.0.0.1:1/" };
            requester.AddWellknownHeaders(HttpRequestHeader.Referer, "x");
            // Assert.Throws needs the exact type Exception, so the header check must throw from
            // DoRequest before any network error could come up; adding the header alone does not
            // throw.
            Assert.Equal("Unsupported header type: Referer", Assert.Throws<Exception>(() => requester.DoRequest()).Message);
        }

        [Fact]
        public void ImageRequestDecodesAndSavesThePicture()
        {
            byte[] png;
            // A 3 by 2 bitmap with one red pixel at (1,1) gives a small PNG whose pixel can be
            // checked after the round trip.
            using (var bitmap = new Bitmap(3, 2))
            using (var stream = new MemoryStream())
            {
                bitmap.SetPixel(1, 1, Color.Red);
                bitmap.Save(stream, ImageFormat.Png);
                png = stream.ToArray();
            }
            using (var server = new LocalServer((request, response) =>
            {
                response.ContentType = "image/png";
                response.OutputStream.Write(png, 0, png.Length);
            }))
            {
                var requester = new RequestManagerImage { Url = server.Url + "pic.png" };
                requester.DoRequest();
                Assert.Equal(new Size(3, 2), requester.Image.Size);

                var file = Path.GetTempFileName();
                requester.SaveResponseContent(file);
                using (var saved = new Bitmap(file))
                    Assert.Equal(Color.Red.ToArgb(), saved.GetPixel(1, 1).ToArgb());
                File.Delete(file);
            }
        }

        [Fact]
        public void RequestGoesThroughTheProxyWithItsCredentials()
        {
            // Port 0 lets the system choose a free port, which is then read back from
            // LocalEndpoint.
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            var proxyUrl = "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port + "/";
            // Basic credentials are the Base64 of "user:pass" after the scheme name.
            var expected = "Proxy-Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:pass"));
            // Asks for credentials first, then answers with the request line that it was sent.
            Task.Run(() =>
            {
                // Up to three connections are accepted. A request without the expected header gets
                // a 407 challenge, so the requester has to retry with credentials.
                for (var attempt = 0; attempt < 3; attempt++)
                    using (var client = proxy.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        var head = new StringBuilder();
                        while (!head.ToString().EndsWith("\r\n\r\n")) head.Append((char)stream.ReadByte());
                        var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);
                        var authorized = lines.Contains(expected);
                        // Through a proxy the request line holds the absolute URL, so echoing it
                        // shows the request was sent through the proxy.
                        var body = authorized ? "via proxy: " + lines[0] : "";
                        var reply = Encoding.ASCII.GetBytes((authorized ? "HTTP/1.1 200 OK\r\n" :
                            "HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"p\"\r\n") +
                            "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                        stream.Write(reply, 0, reply.Length);
                        if (authorized) return;
                    }
            });
            try
            {
                var requester = new RequestManagerPlaneHtml { Url = "http://site.test/page", Proxy = new ProxyInfo(proxyUrl, "user", "pass") };
                requester.DoRequest();
                Assert.Equal("via proxy: GET http://site.test/page HTTP/1.1", requester.PageContent);
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                proxy.Stop();
            }
        }
    }
}
