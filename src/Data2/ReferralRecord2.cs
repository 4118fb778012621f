/*
 * Maps one row of sj_ycf_gwycf_gwzz keyed by sjid; it shares the gwycfid and gwys columns with
 * RiskFactor, whose table name has the same sj_ycf_gwycf_ prefix. Columns come in zc, zr, jz and
 * zz groups; the four bools jz, kszz, zz and zzsuc start false, and the six dates take
 * DefaultValue.DefaultValueForNullDate.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_gwycf_gwzz
    /// </summary>
    [Table("sj_ycf_gwycf_gwzz", "sjid")]
    public class ReferralRecord2
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string dwid { get; set; }
        public string gwycfid { get; set; }
        public string gwys { get; set; }
        public bool jz { get; set; }
        public string jz_cl { get; set; }
        public string jz_zd { get; set; }
        /// <summary>
        /// jzrq and jztbrq, like zcrq and zctbrq, are separate date columns that each start from
        /// the DefaultValue date.
        /// </summary>
        public DateTime jzrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime jztbrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string jzys { get; set; }
        public string jzys_lxdh { get; set; }
        public string jzysid { get; set; }
        public bool kszz { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ycfid { get; set; }
        public string zcdwid { get; set; }
        public string zcdwmc { get; set; }
        public string zcksid { get; set; }
        public string zcksmc { get; set; }
        public DateTime zcrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime zctbrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zcys { get; set; }
        public string zcys_lxdh { get; set; }
        public string zcysid { get; set; }
        public string zrdwid { get; set; }
        public string zrdwmc { get; set; }
        public string zrksid { get; set; }
        public string zrksmc { get; set; }
        public int zt { get; set; }
        public bool zz { get; set; }
        public DateTime zzsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zzsm { get; set; }
        /// <summary>
        /// zzsuc is a separate bool from zz; nothing in the class derives one from the other.
        /// </summary>
        public bool zzsuc { get; set; }
        public string zzys { get; set; }
        public string zzysid { get; set; }
        public string zzyy { get; set; }
    }
}
