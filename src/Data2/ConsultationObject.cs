/*
 * A plain property bag with no Table attribute; rq has no initializer, so it starts at
 * default(DateTime), which is DateTime.MinValue, rather than at
 * DefaultValue.DefaultValueForNullDate.
 */
using System;

namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class ConsultationObject
    {
        public string dwid { get; set; }
        public string dwmc { get; set; }
        public DateTime rq { get; set; }
        public string ys { get; set; }
        public string ysid { get; set; }
        public string yz { get; set; }
        public string yzdw { get; set; }
    }
}
