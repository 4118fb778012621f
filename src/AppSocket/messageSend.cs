/*
 * Posts one form to the api/Socket/messageSend path of the SOCKETURL service, carrying yhid from
 * the call, dwid from construction, and the whole array as a single compact JSON string in
 * message.
 */
using System.Collections.Generic;
using System.Configuration;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppSocket
{
    /// <summary>
    /// 向操作员打开的页面推送消息: 以表单提交到设置 SOCKETURL 所指的服务(地址以"/"结尾)
    /// </summary>
    public class messageSend
    {
        private string _dwid;

        /// <summary>
        /// The constructor's yhid is not stored; socketMessageSend takes it again.
        /// </summary>
        public messageSend(string yhid, string dwid) { _dwid = dwid; }

        /// <summary>
        /// jArray: [{czyid, message}], 每项推送给一名操作员
        /// </summary>
        public void socketMessageSend(string yhid, JArray jArray)
        {
            Dictionary<string, string> paras = new Dictionary<string, string>();
            paras.Add("yhid", yhid); paras.Add("dwid", _dwid);
            paras.Add("message", jArray.ToString(Formatting.None));
            HttpHelper.HttpPost(ConfigurationManager.AppSettings["SOCKETURL"] + "api/Socket/messageSend", paras);
        }
    }
}
