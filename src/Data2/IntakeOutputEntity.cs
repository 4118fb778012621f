/*
 * Maps sj_ycf_ck_hljl_crl keyed on crid, and carries ckid, DeliveryRecord's key name, and hlid, as
 * CatheterEntity does. The cl_ group mixes five decimals with the string cl_qt, and nothing here
 * sums or checks the amounts.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hljl_crl
    /// </summary>
    [Table("sj_ycf_ck_hljl_crl", "crid")]
    public class IntakeOutputEntity
    {
        public string yhid { get; set; }
        public string crid { get; set; }
        public string bzsm { get; set; }
        public string ckid { get; set; }
        /// <summary>
        /// cl_db, cl_ny, cl_wy, cl_yl_y and cl_yl_z start at DefaultValue.DefaultValueForDecimal,
        /// not 0.
        /// </summary>
        public decimal cl_db { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal cl_ny { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string cl_qt { get; set; }
        public decimal cl_wy { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal cl_yl_y { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal cl_yl_z { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string dwid { get; set; }
        public string hlid { get; set; }
        public string jlhs { get; set; }
        public string jlhsid { get; set; }
        public DateTime jlsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// rl_dw and rl_mc are strings stored beside the decimal rl_liang, with no conversion
        /// between them.
        /// </summary>
        public string rl_dw { get; set; }
        public decimal rl_liang { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string rl_mc { get; set; }
        public int zt { get; set; }
    }
}
