/*
 * Maps one row of sj_ycf_cqjc keyed by sjid. Its columns mix strings, bools, bytes, decimals and
 * dates; the byte, decimal and date columns are initialized from the DefaultValue constants, while
 * the bools free and sz start false and zt starts at 0. A block of zjzz_ strings sits beside a set
 * of tgjc_ decimals.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_cqjc
    /// </summary>
    [Table("sj_ycf_cqjc", "sjid")]
    public class PrenatalCheckup
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string bjzd { get; set; }
        public string ckjc_ydcx { get; set; }
        public string ckjc_ydyy { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// free and sz have no initializer, so an instance that never sets them reports false.
        /// </summary>
        public bool free { get; set; }
        public string ghid { get; set; }
        public byte jccs { get; set; } = DefaultValue.DefaultValueForByte;
        public DateTime jcrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mzh { get; set; }
        public string patientid { get; set; }
        public bool sz { get; set; }
        /// <summary>
        /// These tgjc_ decimals share names and types with PhysicalExamRecord; tgjc_clid among them
        /// is a string, not a decimal.
        /// </summary>
        public decimal tgjc_bmi { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string tgjc_clid { get; set; }
        public decimal tgjc_fw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_gg { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_tzzz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_xy1 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_xy2 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ycfid { get; set; }
        public string yszd { get; set; }
        public DateTime yyrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string yyrq_sjd { get; set; }
        /// <summary>
        /// yyrq_xqi is a byte here and in PrenatalMeasurement but a string in
        /// PrenatalPrescriptionMode, so the same column name cannot be copied across all three
        /// without conversion.
        /// </summary>
        public byte yyrq_xqi { get; set; } = DefaultValue.DefaultValueForByte;
        public string yz { get; set; }
        public byte yz2 { get; set; } = DefaultValue.DefaultValueForByte;
        public string zdksid { get; set; }
        public string zdksmc { get; set; }
        public DateTime zdrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zdys { get; set; }
        public string zdysid { get; set; }
        public string zdyy { get; set; }
        public string zdyyid { get; set; }
        public string zjzz_ex { get; set; }
        public string zjzz_fr { get; set; }
        public string zjzz_ft { get; set; }
        public string zjzz_hxkn { get; set; }
        public string zjzz_ot { get; set; }
        public string zjzz_pfsy { get; set; }
        public string zjzz_td { get; set; }
        public string zjzz_ty { get; set; }
        public string zjzz_xj { get; set; }
        public string zjzz_yh { get; set; }
        public string zs { get; set; }
        public int zt { get; set; }
    }
}
