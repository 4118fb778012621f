/*
 * Maps one row of sj_ycf_gwycf_gwys keyed by gwycfysid, which, unlike the key in most models here,
 * is declared among the other columns instead of straight after yhid. The bools qzyx and zg start
 * false, fxyz2 takes DefaultValueForInt, and pf is a decimal.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_gwycf_gwys
    /// </summary>
    [Table("sj_ycf_gwycf_gwys", "gwycfysid")]
    public class RiskFactor
    {
        public string yhid { get; set; }
        public string dwid { get; set; }
        public DateTime fxrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string fxsj { get; set; }
        public string fxyz { get; set; }
        public int fxyz2 { get; set; } = DefaultValue.DefaultValueForInt;
        public string fxyzdw { get; set; }
        public string gwlb { get; set; }
        public string gwycfid { get; set; }
        /// <summary>
        /// gwycfysid is the key named in the Table attribute; gwycfid just above it is an ordinary
        /// column shared with ReferralRecord2.
        /// </summary>
        public string gwycfysid { get; set; }
        public string gwys { get; set; }
        public string gwzg { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public decimal pf { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string qzys_qzjg { get; set; }
        public string qzys_qzys { get; set; }
        public string qzys_qzyy { get; set; }
        public bool qzyx { get; set; }
        public DateTime qzyx_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ysdm { get; set; }
        public string ysid { get; set; }
        public string zdys { get; set; }
        public string zdysid { get; set; }
        public string zdyyid { get; set; }
        public string zdyymc { get; set; }
        /// <summary>
        /// zg starts false; zgsj and zg_sd are not tied to it by anything in the class.
        /// </summary>
        public bool zg { get; set; }
        public string zg_sd { get; set; }
        public DateTime zgsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zgsm { get; set; }
        public int zt { get; set; }
    }
}
