// The plug-in's HTTP transport to the maker's web API (HttpSendWebMan): it posts the data, with the headers
// collected, to the URL and hands back the reply's body. The maker's server is not part of this repository;
// when it can't be reached the reply is empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace CADDraw
{
    public class HttpHelper
    {
        private readonly string url;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public HttpHelper(string url)
        {
            this.url = url;
        }

        public void AddHeaders(string name, string value)
        {
            if (!string.IsNullOrEmpty(name)) headers[name] = value ?? "";
        }

        public string GetResult(string data)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.Timeout = 10000;
                request.ContentType = "application/json";
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = header.Value;
                    else request.Headers[header.Key] = header.Value;
                }
                byte[] body = Encoding.UTF8.GetBytes(data ?? "");
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }

    // The web API's addresses that MuBan.EJMBBBXX posts the licence check to: the API's base address and
    // the handle of the check.
    public static class NetWorkWebApi
    {
        public const string NameAddrHead = "";
        public const string CheckBban = "CheckBban";
    }
}
