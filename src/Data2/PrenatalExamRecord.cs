/*
 * Maps one row of sj_ycf_chkfzl keyed by ycfid, which the other models that carry it treat as an
 * ordinary column. The kfzl and kfzl_js bools start false, kfzl_jssj, kfzl_kssj, zdrq and
 * last_modified start from DefaultValue.DefaultValueForNullDate, and the rest are strings apart
 * from zt.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_chkfzl
    /// </summary>
    [Table("sj_ycf_chkfzl", "ycfid")]
    public class PrenatalExamRecord
    {
        public string yhid { get; set; }
        public string ycfid { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// kfzl and kfzl_js have no initializer and default to false.
        /// </summary>
        public bool kfzl { get; set; }
        public string kfzl_bzsm { get; set; }
        public bool kfzl_js { get; set; }
        public string kfzl_jslx { get; set; }
        public string kfzl_jsr { get; set; }
        public string kfzl_jsrid { get; set; }
        public DateTime kfzl_jssj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime kfzl_kssj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string kfzl_state { get; set; }
        public string kfzl_zd_dyb { get; set; }
        public string kfzl_zd_dybid { get; set; }
        public string kfzl_zddwid { get; set; }
        public string kfzl_zddwmc { get; set; }
        public string kfzl_zdys { get; set; }
        public string kfzl_zdysid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime zdrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int zt { get; set; }
    }
}
