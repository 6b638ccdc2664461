/*
 * Gives tests a real HTTP endpoint. The constructor picks a free loopback port and starts an
 * HttpListener on it, served from a background thread. That thread copies each request into
 * Requests before handing it to the handler. Dispose closes the listener, which makes the waiting
 * GetContext throw and ends the thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Helpers;

namespace Tests
{
    /// <summary>
    /// A web server on 127.0.0.1 for one test: it records each request and answers it through the
    /// handler, one request at a time.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        public class Received
        {
            /// <summary>
            /// Plain copies of the request data, so tests can read them after the response has been
            /// closed.
            /// </summary>
            public string Method, Path, Body;
            public NameValueCollection Headers;
        }

        private readonly HttpListener _listener = new HttpListener();
        public string Url { get; private set; }
        public List<Received> Requests { get; private set; }

        // Mono's System.Web swaps the configuration system on its first use, and the app settings
        // read empty after that, so LogHelper reads DefaultLoggerName before any request is made.
        static LocalServer()
        {
            RuntimeHelpers.RunClassConstructor(typeof(LogHelper).TypeHandle);
        }

        public LocalServer(Action<HttpListenerRequest, HttpListenerResponse> handle)
        {
            Requests = new List<Received>();
            Url = "http://127.0.0.1:" + FreePort() + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    // GetContext throws once the listener is closed, and that is how the loop
                    // ends.
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    var request = context.Request;
                    // The request is recorded before the handler runs, so it is listed even when
                    // the handler throws.
                    lock (Requests)
                        Requests.Add(new Received
                        {
                            Method = request.HttpMethod,
                            Path = request.RawUrl,
                            Headers = new NameValueCollection(request.Headers),
                            Body = new StreamReader(request.InputStream).ReadToEnd()
                        });
                    // Closing the response in finally sends it even when the handler throws, so
                    // the client does not wait for an answer that never comes.
                    try { handle(request, context.Response); }
                    finally { context.Response.Close(); }
                }
            }) { IsBackground = true }.Start();
        }

        public static int FreePort()
        {
            // Port 0 asks the system for any free port; the probe is stopped at once so the
            // listener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static void Write(HttpListenerResponse response, string text, Encoding encoding)
        {
            var bytes = encoding.GetBytes(text);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
