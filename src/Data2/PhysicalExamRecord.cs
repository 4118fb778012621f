/*
 * Maps one row of sj_ycf_tgcl keyed by clid. Most tgjc_ columns are decimals initialized from
 * DefaultValue.DefaultValueForDecimal, but tgjc_xl is an int and tgjc_fz, tgjc_fz_sm, tgjc_td and
 * tgjc_tx are strings, so code reading these columns has to handle each type separately.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_tgcl
    /// </summary>
    [Table("sj_ycf_tgcl", "clid")]
    public class PhysicalExamRecord
    {
        public string yhid { get; set; }
        public string clid { get; set; }
        public DateTime clrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string clys { get; set; }
        public string clysid { get; set; }
        public string clyy { get; set; }
        public string clyyid { get; set; }
        public string datatype { get; set; }
        public string ghid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// PrenatalCheckup declares decimal columns with the same names tgjc_bmi, tgjc_fw, tgjc_gg,
        /// tgjc_tzzz, tgjc_xy1 and tgjc_xy2, so those values line up by name and type.
        /// </summary>
        public decimal tgjc_bmi { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_fw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string tgjc_fz { get; set; }
        public string tgjc_fz_sm { get; set; }
        public decimal tgjc_gg { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_mbtz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_sc { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string tgjc_td { get; set; }
        public decimal tgjc_tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string tgjc_tx { get; set; }
        public decimal tgjc_tz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_tzzz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public int tgjc_xl { get; set; } = DefaultValue.DefaultValueForInt;
        public decimal tgjc_xy1 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_xy2 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ycfid { get; set; }
        /// <summary>
        /// zt is a byte here, while every other model in this namespace that has a zt column
        /// declares it as int; it has no initializer and starts at 0.
        /// </summary>
        public byte zt { get; set; }
    }
}
