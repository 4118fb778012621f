/*
 * Thin static wrappers over Newtonsoft.Json's JsonConvert with its default settings: an object to
 * JSON text, and JSON text back to a T or to a List<T>.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JGeneral
{
    /// <summary>
    /// JSON序列化
    /// </summary>
    public static class JsonHelper
    {
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T DeserializeJsonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static List<T> DeserializeJsonToList<T>(string json)
        {
            return JsonConvert.DeserializeObject<List<T>>(json);
        }
    }
}
