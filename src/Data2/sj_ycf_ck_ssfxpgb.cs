/*
 * Holds one row of table sj_ycf_ck_ssfxpgb, with pgid named in its Table attribute. Besides
 * strings and dates, it has byte columns that start at DefaultValue.DefaultValueForByte, while
 * jzss starts false and zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_ssfxpgb
    /// </summary>
    [Table("sj_ycf_ck_ssfxpgb", "pgid")]
    public class sj_ycf_ck_ssfxpgb
    {
        public string yhid { get; set; }
        public string pgid { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public bool jzss { get; set; }
        public string jzys { get; set; }
        public string jzysid { get; set; }
        public DateTime jzysqmrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mzfj { get; set; }
        /// <summary>
        /// mzpf and the other byte properties can only hold 0 to 255; a wider integer needs an
        /// explicit cast, which wraps when unchecked and throws when checked.
        /// </summary>
        public byte mzpf { get; set; } = DefaultValue.DefaultValueForByte;
        public string mzys { get; set; }
        public string mzysid { get; set; }
        public DateTime mzysqmrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string qkyhqk { get; set; }
        public string qkyhqk_qt { get; set; }
        public byte shnnisfj { get; set; } = DefaultValue.DefaultValueForByte;
        public byte sqnnisfj { get; set; } = DefaultValue.DefaultValueForByte;
        public string sslb { get; set; }
        public string ssmc { get; set; }
        public string ssqkqjcd { get; set; }
        /// <summary>
        /// ssqkqjcd, sssjsj and ssyjcxsj are each followed by a byte with the same name plus pf,
        /// and nothing here derives one from the other.
        /// </summary>
        public byte ssqkqjcdpf { get; set; } = DefaultValue.DefaultValueForByte;
        public string sssjsj { get; set; }
        public byte sssjsjpf { get; set; } = DefaultValue.DefaultValueForByte;
        public string ssyjcxsj { get; set; }
        public byte ssyjcxsjpf { get; set; } = DefaultValue.DefaultValueForByte;
        public string ssys { get; set; }
        public string ssysid { get; set; }
        public DateTime ssysqmrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string xhhs { get; set; }
        public string xhhsid { get; set; }
        public DateTime xhhsqmrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int zt { get; set; }
    }
}
