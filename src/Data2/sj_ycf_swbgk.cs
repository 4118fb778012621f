/*
 * Holds one row of table sj_ycf_swbgk, with ycfid named in its Table attribute. It mixes strings,
 * three bools (jd, sw_fm, sw_fm_xfjs) and four dates that start at
 * DefaultValue.DefaultValueForNullDate.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_swbgk
    /// </summary>
    [Table("sj_ycf_swbgk", "ycfid")]
    public class sj_ycf_swbgk
    {
        public string yhid { get; set; }
        public string ycfid { get; set; }
        public string bh { get; set; }
        public string dwid { get; set; }
        public bool jd { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sw_djdqfhmc { get; set; }
        public string sw_djdqid { get; set; }
        public DateTime sw_djrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sw_djys { get; set; }
        public string sw_djysid { get; set; }
        public string sw_djyy { get; set; }
        public string sw_dyyyid { get; set; }
        public bool sw_fm { get; set; }
        public string sw_fm_jsy { get; set; }
        public bool sw_fm_xfjs { get; set; }
        public string sw_fmdd { get; set; }
        public string sw_fmfs { get; set; }
        public DateTime sw_fmsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// sw_jbzd_a to sw_jbzd_d are four separate strings in a fixed a, b, c, d order rather than
        /// a collection, so a fifth value would need its own property.
        /// </summary>
        public string sw_jbzd_a { get; set; }
        public string sw_jbzd_b { get; set; }
        public string sw_jbzd_c { get; set; }
        public string sw_jbzd_d { get; set; }
        public DateTime sw_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sw_swdd { get; set; }
        public string sw_swzdyj { get; set; }
        /// <summary>
        /// sw_syfl_dm and sw_syfl_mc are stored independently, and nothing keeps the two
        /// consistent.
        /// </summary>
        public string sw_syfl_dm { get; set; }
        public string sw_syfl_mc { get; set; }
        public int zt { get; set; }
    }
}
