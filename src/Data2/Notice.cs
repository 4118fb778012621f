/*
 * Shape of a row of sj_fybj_tzxx, listing tzid in its Table attribute, a column name NoticeRead
 * shares. Unlike most types here it sets no DefaultValue starting values, so fsrq and
 * last_modified start at DateTime.MinValue and zt at 0.
 */
using System;

namespace Data2
{
    /// <summary>
    /// 通知消息 sj_fybj_tzxx
    /// </summary>
    [Table("sj_fybj_tzxx", "tzid")]
    public class Notice
    {
        public string tzid { get; set; }
        public string yhid { get; set; }
        public string dwid { get; set; }
        /// <summary>tips 通知, msg 消息</summary>
        public string xxlx { get; set; }
        /// <summary>
        /// dyb and dybid are text the class sets independently.
        /// </summary>
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string bt { get; set; }
        public string nr { get; set; }
        public string fsrid { get; set; }
        public string fsr { get; set; }
        public DateTime fsrq { get; set; }
        public int zt { get; set; }
        public DateTime last_modified { get; set; }
    }
}
