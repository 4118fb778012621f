/*
 * Plain holder of five strings, key among them. Each is null until set, and no validation happens
 * here.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class dgJson
    {
        public string bg { get; set; }
        public string bzsm { get; set; }
        public string dgmc { get; set; }
        public string dgqk { get; set; }
        public string key { get; set; }
    }
}
