/*
 * Its Table attribute lists ddid. The fields fall into dd_, fk and js_ groups plus dyb, dybid and
 * ywlx. The three dates start at DefaultValue.DefaultValueForNullDate, fk and fk_qr start false,
 * and zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_ddjl
    /// </summary>
    [Table("sj_fybj_ddjl", "ddid")]
    public class sj_fybj_ddjl
    {
        public string yhid { get; set; }
        public string ddid { get; set; }
        public string dd_dwid { get; set; }
        public string dd_dwmc { get; set; }
        public string dd_fs { get; set; }
        public DateTime dd_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string dd_ryid { get; set; }
        public string dd_sm { get; set; }
        public string dd_title { get; set; }
        public string dd_xm { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        /// <summary>
        /// fk and fk_qr are independent bools. Nothing in this class stops fk_qr being true while
        /// fk is false, and nothing sets fk_rq when either flag changes.
        /// </summary>
        public bool fk { get; set; }
        public bool fk_qr { get; set; }
        public DateTime fk_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string fk_sm { get; set; }
        public string js_dwid { get; set; }
        public string js_dwmc { get; set; }
        public string js_ryid { get; set; }
        public string js_xm { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ywlx { get; set; }
        public int zt { get; set; }
    }
}
