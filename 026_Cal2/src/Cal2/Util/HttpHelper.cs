using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Cal2.Util
{
    /// <summary>
    /// Plain HTTP calls (GET, and POST of a JSON body) that return the response text.
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// GETs <paramref name="url"/>.
        /// </summary>
        /// <param name="url">The address.</param>
        /// <param name="headers">Request headers, or null.</param>
        /// <param name="timeout">Timeout in milliseconds.</param>
        /// <returns>The response text.</returns>
        public static string HttpGet(string url, Dictionary<string, string> headers = null, int timeout = 100000)
        {
            HttpWebRequest request = CreateRequest(url, "GET", headers, timeout);
            return ReadResponse(request, Encoding.UTF8);
        }

        /// <summary>
        /// POSTs the JSON text <paramref name="body"/> to <paramref name="url"/>.
        /// </summary>
        /// <param name="url">The address.</param>
        /// <param name="body">The JSON body.</param>
        /// <param name="headers">Request headers, or null.</param>
        /// <param name="timeout">Timeout in milliseconds.</param>
        /// <param name="encoding">Encoding of the body and of the response.</param>
        /// <returns>The response text.</returns>
        public static string HttpPost(string url, string body, Dictionary<string, string> headers = null, int timeout = 100000, string encoding = "utf-8")
        {
            Encoding textEncoding = Encoding.GetEncoding(encoding);
            HttpWebRequest request = CreateRequest(url, "POST", headers, timeout);
            request.ContentType = "application/json; charset=" + encoding;
            byte[] data = textEncoding.GetBytes(body ?? string.Empty);
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            return ReadResponse(request, textEncoding);
        }

        private static HttpWebRequest CreateRequest(string url, string method, Dictionary<string, string> headers, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = timeout;
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.Headers[header.Key] = header.Value;
                }
            }
            return request;
        }

        private static string ReadResponse(HttpWebRequest request, Encoding encoding)
        {
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
