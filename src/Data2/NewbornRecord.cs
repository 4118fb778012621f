/*
 * Shape of a row of sj_ycf_ck_xsedj, listing etid in its Table attribute; ckid is a column name
 * that LaborProgressEntity, NursingPlan and the nursing record types also carry.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_xsedj
    /// </summary>
    [Table("sj_ycf_ck_xsedj", "etid")]
    public class NewbornRecord
    {
        public string yhid { get; set; }
        public string etid { get; set; }
        public string ckid { get; set; }
        /// <summary>
        /// aspf_1, aspf_5 and aspf_10 are text, while aspf_zf is an int that starts at
        /// DefaultValue.DefaultValueForInt; nothing here derives aspf_zf from the other three, so
        /// it is set on its own.
        /// </summary>
        public string aspf_1 { get; set; }
        public string aspf_10 { get; set; }
        public string aspf_5 { get; set; }
        public int aspf_zf { get; set; } = DefaultValue.DefaultValueForInt;
        public string csjj { get; set; }
        public bool csqx { get; set; }
        /// <summary>
        /// cssj and last_modified start at DefaultValue.DefaultValueForNullDate.
        /// </summary>
        public DateTime cssj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string csyz { get; set; }
        public string cszm_bh { get; set; }
        public string kjm { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string qxys { get; set; }
        public string sc { get; set; }
        public string tc { get; set; }
        /// <summary>
        /// tw is a string here while tz is a decimal; LaborProgressEntity holds its tw as a
        /// decimal, so the two tw values are not directly assignable.
        /// </summary>
        public string tw { get; set; }
        public decimal tz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string xb { get; set; }
        public string xm { get; set; }
        /// <summary>
        /// csqx, xsesw and xsezx have no initializer and start at false.
        /// </summary>
        public bool xsesw { get; set; }
        public bool xsezx { get; set; }
        public string ygmyqdb { get; set; }
        public int zt { get; set; }
        public string zz { get; set; }
    }
}
