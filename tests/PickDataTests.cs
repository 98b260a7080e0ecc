/*
 * Runs PickData against a local HttpListener on a loopback port, so GET, POST, headers, cookies
 * and failures are checked without outside network access. Serve starts a background loop that
 * answers every request with the handler's string. Each handler stores the request headers in a
 * captured variable, which the test inspects after the call returns. Disposing the listener ends
 * the loop. The final test shows that failures come back as text instead of exceptions.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Sonic.PickHttp;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// PickData 的抓取测试，页面由本机 127.0.0.1 上的 HttpListener 提供
    /// </summary>
    public class PickDataTests
    {
        /// <summary>
        /// 取一个当前空闲的本机端口
        /// </summary>
        private static int FreePort()
        {
            // Port 0 lets the system pick an unused port. Stopping the listener at once frees that
            // port for HttpListener to bind.
            TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }

        /// <summary>
        /// 启动本机服务，每个请求由 handler 应答，返回值作为UTF-8正文
        /// </summary>
        private static HttpListener Serve(Func<HttpListenerContext, string> handler, out string url)
        {
            url = "http://127.0.0.1:" + FreePort() + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // GetContext blocks until a request arrives. Once the listener is disposed it throws,
            // the catch swallows the exception, and IsListening turns false, which ends the loop.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes(handler(ctx));
                        // Setting the length lets the client know where the body ends without
                        // chunked encoding.
                        ctx.Response.ContentLength64 = body.Length;
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            });
            return listener;
        }

        private static WebHeaderCollection TokenHeader()
        {
            WebHeaderCollection headers = new WebHeaderCollection();
            headers.Add("X-Token", "abc");
            return headers;
        }

        [Fact]
        public void GetDecodesBodyAndSendsAgentHeadersAndCookies()
        {
            NameValueCollection seen = null;
            string url;
            using (HttpListener listener = Serve(ctx =>
            {
                seen = ctx.Request.Headers;
                ctx.Response.Headers.Add("Set-Cookie", "sid=42; Path=/");
                return "你好，世界";
            }, out url))
            {
                PickData pick = new PickData();
                pick.UserAgent = "SonicTest/1.0";
                // With a container set, the first response's Set-Cookie is kept. The first request
                // therefore carries no Cookie header, and the second one sends sid=42.
                pick.CookieContainer = new CookieContainer();

                // This overload also sends the extra headers and uses the fourth argument as the
                // Accept value.
                Assert.Equal("你好，世界", pick.PickGetHttpData(url, Encoding.UTF8, TokenHeader(), "text/html", ""));
                Assert.Equal("SonicTest/1.0", seen["User-Agent"]);
                Assert.Equal("abc", seen["X-Token"]);
                Assert.Equal("text/html", seen["Accept"]);
                Assert.Null(seen["Cookie"]);

                pick.PickGetHttpData(url, Encoding.UTF8, "");
                Assert.Equal("sid=42", seen["Cookie"]);
            }
        }

        [Fact]
        public void PostSendsFormDataWithHeaders()
        {
            NameValueCollection seen = null;
            string url;
            using (HttpListener listener = Serve(ctx =>
            {
                seen = ctx.Request.Headers;
                return "got " + new StreamReader(ctx.Request.InputStream).ReadToEnd();
            }, out url))
            {
                PickData pick = new PickData();

                // The handler echoes the request body, so this result proves the form data arrived
                // unchanged.
                Assert.Equal("got a=1&b=2", pick.PickPostHttpData(url, Encoding.UTF8, TokenHeader(), "text/plain", "a=1&b=2"));
                // The form content type is sent even though the call never passed one.
                Assert.Equal("application/x-www-form-urlencoded", seen["Content-Type"]);
                // The default UserAgent is still sent when none is set.
                Assert.Equal(pick.UserAgent, seen["User-Agent"]);
                Assert.Equal("abc", seen["X-Token"]);
                Assert.Equal("text/plain", seen["Accept"]);
            }
        }

        [Fact]
        public void ErrorsComeBackAsText()
        {
            string url;
            using (HttpListener listener = Serve(ctx => "", out url))
            {
                // An empty response body comes back as the string "Error".
                Assert.Equal("Error", new PickData().PickPostHttpData(url, Encoding.UTF8, "a=1"));
            }

            // Nothing listens on the freed port, so the connection fails. Both methods still
            // return non-empty text instead of throwing.
            string closed = "http://127.0.0.1:" + FreePort() + "/";
            Assert.False(string.IsNullOrEmpty(new PickData().PickGetHttpData(closed, Encoding.UTF8, "")));
            Assert.False(string.IsNullOrEmpty(new PickData().PickPostHttpData(closed, Encoding.UTF8, "a=1")));
        }
    }
}
