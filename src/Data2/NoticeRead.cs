/*
 * Shape of a row of sj_fybj_tzxx_yd, whose Table attribute lists tzid and ryid, with tzid shared
 * with Notice. There are no DefaultValue starting values, so yd_rq and last_modified start at
 * DateTime.MinValue, yd at false and zt at 0.
 */
using System;

namespace Data2
{
    /// <summary>
    /// 通知消息接收人及阅读状态 sj_fybj_tzxx_yd
    /// </summary>
    [Table("sj_fybj_tzxx_yd", "tzid", "ryid")]
    public class NoticeRead
    {
        public string tzid { get; set; }
        public string yhid { get; set; }
        public string ryid { get; set; }
        public string xm { get; set; }
        public bool yd { get; set; }
        public string yd_bz { get; set; }
        public DateTime yd_rq { get; set; }
        public int zt { get; set; }
        public DateTime last_modified { get; set; }
    }
}
