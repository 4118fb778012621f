/*
 * Maps sj_ycf_ck_hlpg_chpg keyed on pgid, and carries ckid, DeliveryRecord's key name, and grid,
 * as other records do.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hlpg_chpg
    /// </summary>
    [Table("sj_ycf_ck_hlpg_chpg", "pgid")]
    public class InspectionAssessmentModel
    {
        public string yhid { get; set; }
        public string pgid { get; set; }
        public string bzsm { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string el { get; set; }
        /// <summary>
        /// el_liang is a string while pn_liang is a decimal, so el_liang starts as null and only
        /// pn_liang takes a numeric default.
        /// </summary>
        public string el_liang { get; set; }
        public string fz { get; set; }
        /// <summary>
        /// gg is an int and ydcx a decimal; they start at DefaultValue.DefaultValueForInt and
        /// DefaultValueForDecimal.
        /// </summary>
        public int gg { get; set; } = DefaultValue.DefaultValueForInt;
        public string grid { get; set; }
        public string hdqk { get; set; }
        public string jsqk { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string pn { get; set; }
        public decimal pn_liang { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string pq { get; set; }
        public string rf_rfzt { get; set; }
        public string rf_rz { get; set; }
        public string skqk { get; set; }
        public decimal ydcx { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string zgss { get; set; }
        public int zt { get; set; }
    }
}
