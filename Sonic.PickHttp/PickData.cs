/*
 * Fetches web pages over HTTP with HttpWebRequest and returns each response body as a string. An
 * instance keeps a user agent and an optional cookie container, and both the POST and GET paths
 * copy them into every request they build. When a container is assigned, cookies set by one
 * response are sent on later calls. POST and GET each have one full method that does the work,
 * plus shorter overloads that fill in missing arguments and call down to it. Any exception is
 * caught and its message is returned in place of the body, so callers get text either way.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace Sonic.PickHttp
{
    /// <summary>
    /// PickHttp爬取网页类 适用于简单的网页爬取
    /// </summary>
    public class PickData
    {
        /// <summary>
        /// 当前使用Agent
        /// </summary>
        private string AgentString;

        /// <summary>
        /// 获取或设置用于请求的 Agent。
        /// </summary>
        public string UserAgent
        {
            get { return AgentString; }
            set { AgentString = value; }
        }

        /// <summary>
        /// System.Net.CookieContainer 设置用于存储 cookie 的请求。
        /// </summary>
        private CookieContainer CookieValue;

        /// <summary>
        /// 获取或设置与此请求关联的 System.Net.CookieContainer。
        /// </summary>
        public CookieContainer CookieContainer
        {
            // The same container object is handed to each request, so it gathers cookies across
            // calls. The constructor leaves it null, and requests then neither send nor keep
            // cookies.
            get { return CookieValue; }
            set { CookieValue = value; }
        }

        /// <summary>
        /// 超时时间
        /// </summary>
        private int TimeOutValue;

        /// <summary>
        /// 获取或设置挂起的超时间隔
        /// </summary>
        public int TimeOut
        {
            get { return TimeOutValue; }
            set { TimeOutValue = value; }
        }

        /// <summary>
        /// 存储长连接
        /// </summary>
        private bool KeepAliveValue;

        /// <summary>
        /// 获取或设置一个值，该值指示是否与 Internet 资源建立持久性连接
        /// </summary>
        public bool KeepAlive
        {
            get { return KeepAliveValue; }
            set { KeepAliveValue = value; }
        }

        /// <summary>
        /// 加载Http对象 初始化缺省值
        /// </summary>
        public PickData()
        {
            UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C; .NET4.0E)";
            TimeOut = 999;
            KeepAlive = true;
        }

        /// <summary>
        /// 指定url，编码，头部，接受数据，POST数据，获取HTTP数据
        /// </summary>
        /// <returns></returns>
        public string PickPostHttpData(string url, Encoding Code, WebHeaderCollection Headers, string Accept, string PostData)
        {
            try
            {
                // The body is converted to bytes with ASCII, so it should already be URL-encoded
                // text. ContentLength below is this byte count. A null PostData throws here, and
                // the caller gets back the exception message.
                byte[] postData = Encoding.ASCII.GetBytes(PostData);
                HttpWebRequest httpwr = (HttpWebRequest)WebRequest.Create(new Uri(url));
                // Setting Headers replaces the whole header collection, so it is assigned before
                // Method, ContentType, UserAgent and Accept. Assigning it after them would drop
                // those values.
                if (Headers != null)
                {
                    httpwr.Headers = Headers;
                }
                httpwr.Method = "POST";
                httpwr.KeepAlive = false;
                httpwr.ContentType = "application/x-www-form-urlencoded";
                // ContentLength has to be set before GetRequestStream opens the stream for
                // writing.
                httpwr.ContentLength = postData.Length;
                httpwr.UserAgent = UserAgent;
                httpwr.Accept = Accept;
                httpwr.CookieContainer = CookieContainer;
                // The using block closes the request stream before GetResponse, which finishes
                // sending the request and waits for the reply.
                using (Stream requestStream = httpwr.GetRequestStream())
                {
                    requestStream.Write(postData, 0, postData.Length);
                }
                string content = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)httpwr.GetResponse())
                {
                    // A null Code makes the StreamReader constructor throw, which is caught below.
                    // The GET path falls back to the default encoding instead.
                    StreamReader streamReader = new StreamReader(response.GetResponseStream(), Code);//解决中文乱码
                    content = streamReader.ReadToEnd();
                    streamReader.Close();
                }
                // An empty body, such as a zero-length reply, becomes the literal "Error", so this
                // path never returns an empty string.
                if (string.IsNullOrEmpty(content))
                {
                    content = "Error";
                }
                return content;
            }
            catch (Exception ex)
            {
                // Invalid URLs, network failures and HTTP error statuses all end here, and the
                // message text is returned as though it were page content.
                return ex.Message;
            }
        }

        /// <summary>
        /// 指定url，编码，头部，POST数据，获取HTTP数据
        /// </summary>
        /// <returns></returns>
        public string PickPostHttpData(string url, Encoding Code, WebHeaderCollection Headers, string PostData)
        {
            // Each shorter overload fills one missing argument and calls the next longer one. A
            // missing Accept becomes an empty string, missing headers become null, a missing body
            // becomes an empty string and a missing encoding becomes the platform default.
            return PickPostHttpData(url, Code, Headers, "", PostData);
        }

        /// <summary>
        /// 指定url，编码，POST数据，获取HTTP数据
        /// </summary>
        /// <returns></returns>
        public string PickPostHttpData(string url, Encoding Code, string PostData)
        {
            return PickPostHttpData(url, Code, null, PostData);
        }

        /// <summary>
        /// 指定url，编码，获取HTTP数据
        /// </summary>
        /// <returns></returns>
        public string PickPostHttpData(string url, Encoding Code)
        {
            return PickPostHttpData(url, Code, "");
        }

        /// <summary>
        /// 指定url，默认编码，获取HTTP数据
        /// </summary>
        /// <returns></returns>
        public string PickPostHttpData(string url)
        {
            return PickPostHttpData(url, System.Text.Encoding.Default);
        }

        /// <summary>
        /// 获取Http数据，指定url，编码，头部，接受数据，POST数据
        /// </summary>
        public string PickGetHttpData(string url, Encoding Code, WebHeaderCollection Headers, string Accept, string PostData)
        {
            try
            {
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(new Uri(url));
                if (Headers != null)
                {
                    myReq.Headers = Headers;
                }
                myReq.Accept = Accept;
                myReq.UserAgent = UserAgent;
                myReq.CookieContainer = CookieContainer;
                myReq.Method = "GET";
                // Redirects are not followed, so a 3xx reply's own body is returned. Any cookies
                // that reply sets still land in the container.
                myReq.AllowAutoRedirect = false;
                string content = "";
                using (HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse())
                {
                    // A null Code falls back to the platform default encoding here rather than
                    // throwing.
                    StreamReader SReader = new StreamReader(HttpWResp.GetResponseStream(), Code ?? System.Text.Encoding.Default);
                    content = SReader.ReadToEnd();
                    SReader.Close();
                }
                // Unlike the POST path, an empty body comes back as an empty string.
                return content;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 获取Http数据，指定url，编码，头部，POST数据
        /// </summary>
        public string PickGetHttpData(string url, Encoding Code, WebHeaderCollection Headers, string PostData)
        {
            return PickGetHttpData(url, Code, Headers, "", PostData);
        }

        /// <summary>
        /// 获取Http数据，指定url，编码，POST数据
        /// </summary>
        public string PickGetHttpData(string url, Encoding Code, string PostData)
        {
            return PickGetHttpData(url, Code, null, PostData);
        }

        /// <summary>
        /// 获取Http数据，指定url， POST数据
        /// </summary>
        public string PickGetHttpData(string url, string PostData)
        {
            // Passes the default encoding and null headers straight to the four-argument overload,
            // skipping the three-argument one.
            return PickGetHttpData(url, System.Text.Encoding.Default, null, PostData);
        }

        /// <summary>
        /// 获取Http数据，指定url
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public string PickGetHttpData(string url)
        {
            return PickGetHttpData(url, System.Text.Encoding.Default, "");
        }
    }
}
