/*
 * Posts form fields to another system's HTTP endpoint and returns the reply text.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace JGeneral
{
    /// <summary>
    /// 调用其他系统的HTTP接口
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// 以表单提交postData, 返回应答文本(值以 Uri.EscapeDataString 编码: 不用 System.Web, 在非网站的程序域中它会换掉该域的配置)
        /// </summary>
        public static string HttpPost(string url, Dictionary<string, string> postData)
        {
            StringBuilder body = new StringBuilder();
            foreach (var item in postData)
            {
                // Example: {a:"x y", b:null} gives "a=x%20y&b=".
                body.Append(body.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(item.Key)).Append("=").Append(Uri.EscapeDataString(item.Value ?? ""));
            }
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // UploadString posts by default, and the UTF-8 setting applies to both the request
                // body and decoding the reply.
                return client.UploadString(url, body.ToString());
            }
        }
    }
}
