/*
 * Its Table attribute lists jhid, and ycfid and dwid are plain strings. Besides jhrq, zlcs and the
 * kfys and zlks pairs, a zlwc_ group holds its own texts and dates. The four dates start at
 * DefaultValue.DefaultValueForNullDate, zlcs at DefaultValue.DefaultValueForInt, zlwc at false and
 * zt at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_chkfzl_zljh
    /// </summary>
    [Table("sj_ycf_chkfzl_zljh", "jhid")]
    public class sj_ycf_chkfzl_zljh
    {
        public string yhid { get; set; }
        public string jhid { get; set; }
        public string dwid { get; set; }
        public DateTime jhrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string kfys { get; set; }
        public string kfysid { get; set; }
        public string kfzllb { get; set; }
        public string kfzlxm { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string title { get; set; }
        public string ycfid { get; set; }
        public int zlcs { get; set; } = DefaultValue.DefaultValueForInt;
        public string zlksid { get; set; }
        public string zlksmc { get; set; }
        /// <summary>
        /// zlwc is a bool while zlwc_state is a separate string, and the zlwc_ dates and texts are
        /// independent properties. Nothing here keeps them consistent when zlwc changes.
        /// </summary>
        public bool zlwc { get; set; }
        public string zlwc_kfpd { get; set; }
        public DateTime zlwc_kfpdsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zlwc_kfpdys { get; set; }
        public string zlwc_kfpdysid { get; set; }
        public string zlwc_lczd { get; set; }
        public DateTime zlwc_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zlwc_sm { get; set; }
        public string zlwc_state { get; set; }
        public int zt { get; set; }
    }
}
