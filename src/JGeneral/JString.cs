using Newtonsoft.Json;

namespace JGeneral
{
    /// <summary>
    /// 字符串与返回值处理
    /// </summary>
    public static class JString
    {
        /// <summary>
        /// 接口返回值 {"code":…,"msg":…,"名称":数据}, 数据为空时返回空串
        /// </summary>
        public static string CallBackCode(string code, string msg, string name, string json)
        {
            return "{\"code\":" + JsonConvert.ToString(code) + ",\"msg\":" + JsonConvert.ToString(msg ?? string.Empty)
                + "," + JsonConvert.ToString(name) + ":" + (string.IsNullOrEmpty(json) ? "\"\"" : json) + "}";
        }

        /// <summary>
        /// 去掉消息中的引号和换行
        /// </summary>
        public static string ReplaceAll(string value)
        {
            return value.Replace("\r", "").Replace("\n", " ").Replace("\"", "").Replace("'", "");
        }
    }
}
