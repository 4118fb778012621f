/*
 * Maps one row of sj_ycf_ck_hlpg_xsepg and is the only model here whose Table attribute lists two
 * keys, pgid and etid, so a row is identified by both together after yhid. The decimals hx,
 * kn_liang, mb and tw and the dates kn_sj and last_modified take DefaultValue initializers; the
 * rest are strings apart from zt.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hlpg_xsepg
    /// </summary>
    [Table("sj_ycf_ck_hlpg_xsepg", "pgid", "etid")]
    public class XsepgModel
    {
        public string yhid { get; set; }
        public string pgid { get; set; }
        /// <summary>
        /// etid is the second key; the order pgid then etid follows the attribute's argument order.
        /// </summary>
        public string etid { get; set; }
        public string bzsm { get; set; }
        public string dwid { get; set; }
        public string ekc { get; set; }
        public string fy { get; set; }
        public string fz { get; set; }
        public decimal hx { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string hx_qk { get; set; }
        public string jzl { get; set; }
        public string kn { get; set; }
        public decimal kn_liang { get; set; } = DefaultValue.DefaultValueForDecimal;
        public DateTime kn_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ks { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// mb is a decimal here but a byte in PrenatalPrescriptionMode.
        /// </summary>
        public decimal mb { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ot { get; set; }
        public string pf { get; set; }
        public string qdjz { get; set; }
        public string qdtl { get; set; }
        public string sz { get; set; }
        public string sz_bw { get; set; }
        public string th { get; set; }
        public decimal tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string wyfs { get; set; }
        public string xsefs { get; set; }
        public string yz { get; set; }
        public string yz_bw { get; set; }
        public int zt { get; set; }
    }
}
