/*
 * Maps sj_ycf_tejh keyed on tjid, the name each FetalMonitorRecord also carries, and holds ycfid,
 * BodyConditionRecord's key name. The nst flag sits beside several nst_ fields that the class
 * fills independently of it.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_tejh
    /// </summary>
    [Table("sj_ycf_tejh", "tjid")]
    public class FetalMonitorEntity
    {
        public string yhid { get; set; }
        public string tjid { get; set; }
        public bool cst { get; set; }
        public string dataType { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// kssj and jssj are separate DateTimes; nothing here requires jssj to come after kssj.
        /// </summary>
        public DateTime jssj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime kssj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool nst { get; set; }
        /// <summary>
        /// Each nst_ int starts at DefaultValue.DefaultValueForInt, not 0.
        /// </summary>
        public int nst_jxl { get; set; } = DefaultValue.DefaultValueForInt;
        public string nst_lx { get; set; }
        public int nst_pf { get; set; } = DefaultValue.DefaultValueForInt;
        public int nst_td_bpm { get; set; } = DefaultValue.DefaultValueForInt;
        public int nst_td_cs { get; set; } = DefaultValue.DefaultValueForInt;
        public int nst_td_up { get; set; } = DefaultValue.DefaultValueForInt;
        public int nst_zf { get; set; } = DefaultValue.DefaultValueForInt;
        public string ycfid { get; set; }
        public int zt { get; set; }
    }
}
