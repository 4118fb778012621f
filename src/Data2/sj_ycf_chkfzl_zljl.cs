/*
 * Its Table attribute lists sjid. jhid and ycfid are strings that also appear on
 * sj_ycf_chkfzl_zljh, but no link is enforced here. last_modified and zlrq start at
 * DefaultValue.DefaultValueForNullDate, zl starts false and zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_chkfzl_zljl
    /// </summary>
    [Table("sj_ycf_chkfzl_zljl", "sjid")]
    public class sj_ycf_chkfzl_zljl
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string brqk { get; set; }
        public string bzsm { get; set; }
        public string dwid { get; set; }
        public string jhid { get; set; }
        public string jlr { get; set; }
        public string jlrid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ycfid { get; set; }
        /// <summary>
        /// zl is a bool and zl_state is a separate string; setting one leaves the other unchanged.
        /// </summary>
        public bool zl { get; set; }
        public string zl_state { get; set; }
        public string zlksid { get; set; }
        public string zlksmc { get; set; }
        public string zllr { get; set; }
        public string zlr { get; set; }
        public string zlrid { get; set; }
        public DateTime zlrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zlxm_id { get; set; }
        public string zlxm_mc { get; set; }
        public int zt { get; set; }
    }
}
