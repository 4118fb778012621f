/*
 * Maps one row of sj_ycf_chfs_cffs keyed by fsid. Its columns mix strings, bools, bytes, ints, a
 * decimal and dates; the byte, int, decimal and date columns take DefaultValue initializers, while
 * the bools start false and zt starts at 0. Some names match columns in other models but not their
 * types, so values cannot move between them by name alone.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_chfs_cffs
    /// </summary>
    [Table("sj_ycf_chfs_cffs", "fsid")]
    public class PrenatalPrescriptionMode
    {
        public string yhid { get; set; }
        public string fsid { get; set; }
        public string bqzd { get; set; }
        public string bzsm { get; set; }
        public bool ch42 { get; set; }
        public string ckid { get; set; }
        public bool cksf { get; set; }
        public string db { get; set; }
        public string dwid { get; set; }
        public string el { get; set; }
        public string el_liang { get; set; }
        public string el_s { get; set; }
        public string el_x { get; set; }
        public string el_ycqk { get; set; }
        public string fbsk { get; set; }
        public string fsys { get; set; }
        public string fsysid { get; set; }
        public string fsyy { get; set; }
        public string fsyyid { get; set; }
        /// <summary>
        /// gg and mb are bytes here, whereas XsepgModel declares mb as a decimal.
        /// </summary>
        public byte gg { get; set; } = DefaultValue.DefaultValueForByte;
        public string gjsk { get; set; }
        public string grid { get; set; }
        public string hysk { get; set; }
        public string jkqk { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public byte mb { get; set; } = DefaultValue.DefaultValueForByte;
        public string rf { get; set; }
        public string rf_ycqk { get; set; }
        public string rfhz { get; set; }
        public string rt { get; set; }
        public string rz { get; set; }
        public string sffs { get; set; }
        public DateTime sfrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sfsd { get; set; }
        public string skbzsm { get; set; }
        public decimal tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string xb { get; set; }
        public string xlqk { get; set; }
        /// <summary>
        /// xy1 and xy2 are ints, unlike the decimal tgjc_xy1 and tgjc_xy2 in PrenatalCheckup and
        /// PhysicalExamRecord.
        /// </summary>
        public int xy1 { get; set; } = DefaultValue.DefaultValueForInt;
        public int xy2 { get; set; } = DefaultValue.DefaultValueForInt;
        public string ycfid { get; set; }
        public string yszd { get; set; }
        public DateTime yyrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// yyrq_xqi is a string without an initializer, so it starts as null, while PrenatalCheckup
        /// and PrenatalMeasurement declare a byte column of this name.
        /// </summary>
        public string yyrq_xqi { get; set; }
        public string zgfj { get; set; }
        public string zgfj_ycqk { get; set; }
        public int zt { get; set; }
        /// <summary>
        /// zz is a bool that starts false; the zz_ columns after it are all strings.
        /// </summary>
        public bool zz { get; set; }
        public string zz_jgid { get; set; }
        public string zz_jgmc { get; set; }
        public string zz_ksid { get; set; }
        public string zz_ksmc { get; set; }
        public string zz_yy { get; set; }
    }
}
