/*
 * Carries one JSON data item in which every member except wxts is a string; none has an
 * initializer, so absent values stay null.
 */
using System.Collections.Generic;

namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class sqdJson
    {
        public string bbfl { get; set; }
        public string cbzd { get; set; }
        public string ch { get; set; }
        public string jcbw { get; set; }
        public string jzksmc { get; set; }
        public string jzrq { get; set; }
        public string jzys { get; set; }
        public string jzyy { get; set; }
        public string kh { get; set; }
        public string nl { get; set; }
        public string sqxm { get; set; }
        public string title { get; set; }
        public string type { get; set; }
        /// <summary>
        /// wxts is a List&lt;string&gt; with no initializer, so it is null until assigned; check
        /// for null before iterating it.
        /// </summary>
        public List<string> wxts { get; set; }
        public string xb { get; set; }
        public string xm { get; set; }
        public string yqmc { get; set; }
        public string zssm { get; set; }
        public string zyh { get; set; }
        public string zztz { get; set; }
    }
}
