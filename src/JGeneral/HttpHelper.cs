using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Web;

namespace JGeneral
{
    /// <summary>
    /// 调用其他系统的HTTP接口
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// 以表单提交postData, 返回应答文本
        /// </summary>
        public static string HttpPost(string url, Dictionary<string, string> postData)
        {
            StringBuilder body = new StringBuilder();
            foreach (var item in postData)
            {
                body.Append(body.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(item.Key)).Append("=").Append(HttpUtility.UrlEncode(item.Value));
            }
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return client.UploadString(url, body.ToString());
            }
        }
    }
}
