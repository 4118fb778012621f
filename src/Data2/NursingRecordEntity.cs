/*
 * Shape of a row of sj_ycf_ck_hljl, listing hlid in its Table attribute. Most fields are text,
 * including the eight-field mrwy_ group; numbers are decimals or ints that start at DefaultValue
 * values, dates start at DefaultValue.DefaultValueForNullDate, and zt is a byte.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hljl
    /// </summary>
    [Table("sj_ycf_ck_hljl", "hlid")]
    public class NursingRecordEntity
    {
        public string yhid { get; set; }
        public string hlid { get; set; }
        public string bch { get; set; }
        public string bfh { get; set; }
        public string bq { get; set; }
        public string bzsm { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string el { get; set; }
        public string el_liang { get; set; }
        public string fz { get; set; }
        public string gg { get; set; }
        /// <summary>
        /// gkkd is a decimal while gg and gs around it are text.
        /// </summary>
        public decimal gkkd { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string grid { get; set; }
        public string gs { get; set; }
        /// <summary>
        /// gscxsj is an int but gsjxsj is text, the same types as the pair of that name in
        /// LaborProgressEntity.
        /// </summary>
        public int gscxsj { get; set; } = DefaultValue.DefaultValueForInt;
        public string gsjxsj { get; set; }
        public string hdqk { get; set; }
        public string hlhs { get; set; }
        public string hlhsid { get; set; }
        public string hlsd { get; set; }
        /// <summary>
        /// hlsj and hlsj_xc both start at DefaultValue.DefaultValueForNullDate and are not linked.
        /// </summary>
        public DateTime hlsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime hlsj_xc { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string hlxg { get; set; }
        public string hlzd { get; set; }
        public string hycx { get; set; }
        public string jsqk { get; set; }
        public string ksid { get; set; }
        public string ksmc { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mrwy_axbr { get; set; }
        public string mrwy_cmrwy { get; set; }
        public string mrwy_myts { get; set; }
        public string mrwy_pfjc { get; set; }
        public string mrwy_przszq { get; set; }
        public string mrwy_wnpnznf { get; set; }
        public string mrwy_znsfzq { get; set; }
        public string mrwy_zsx { get; set; }
        public string pq { get; set; }
        public string qx { get; set; }
        public string rf_rfzt { get; set; }
        public string rf_rz { get; set; }
        public string skqk { get; set; }
        public string smqk { get; set; }
        /// <summary>
        /// spo is a decimal and syds an int, both starting at DefaultValue values.
        /// </summary>
        public decimal spo { get; set; } = DefaultValue.DefaultValueForDecimal;
        public int syds { get; set; } = DefaultValue.DefaultValueForInt;
        public string sz { get; set; }
        public string tm { get; set; }
        public DateTime tm_pmsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int ttpf { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// tz_hx is an int and tz_mb a decimal here, while NewbornNursingRecordEntity holds both as
        /// bytes, so copying into that type needs casts that can lose range.
        /// </summary>
        public int tz_hx { get; set; } = DefaultValue.DefaultValueForInt;
        public decimal tz_mb { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tz_tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal xy1 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal xy2 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ydcx { get; set; }
        public string ys_l { get; set; }
        public string ys_xz { get; set; }
        /// <summary>
        /// yz is text and yz2 an int, with yz_dw as separate text; the class keeps no link between
        /// the three.
        /// </summary>
        public string yz { get; set; }
        public int yz2 { get; set; } = DefaultValue.DefaultValueForInt;
        public string yz_dw { get; set; }
        public string zgss { get; set; }
        /// <summary>
        /// zt is a byte here rather than an int, so it holds only 0 to 255 and starts at 0.
        /// </summary>
        public byte zt { get; set; }
        public string zyh { get; set; }
    }
}
