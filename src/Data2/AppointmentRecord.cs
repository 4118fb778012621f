/*
 * Row model for sj_fybj_yysw_wcbj keyed by swid, with dates at DefaultValueForNullDate, the eight
 * byte columns (the seven ycs_ ones and yjs_cc) at DefaultValueForByte, the bools qr and qrjd
 * false, strings null, and zt at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yysw_wcbj
    /// </summary>
    [Table("sj_fybj_yysw_wcbj", "swid")]
    public class AppointmentRecord
    {
        public string yhid { get; set; }
        public string swid { get; set; }
        /// <summary>
        /// ar_hkdz_, hkdz_ and jtzz_ each carry an arrdqid, dqfhmc and dqid trio whose suffixes are
        /// AdminRegion's column names.
        /// </summary>
        public string ar_hkdz_arrdqid { get; set; }
        public string ar_hkdz_dqfhmc { get; set; }
        public string ar_hkdz_dqid { get; set; }
        public string ar_sfzh { get; set; }
        public string bz { get; set; }
        public DateTime csrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string dwid { get; set; }
        public string hkdz_arrdqid { get; set; }
        public string hkdz_dqfhmc { get; set; }
        public string hkdz_dqid { get; set; }
        public string jtzz_arrdqid { get; set; }
        public string jtzz_dqfhmc { get; set; }
        public string jtzz_dqid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lxr_xm { get; set; }
        public DateTime mcyj { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// qr stands beside seven qr_ columns: dyb with dybid, ys with ysid, rq as a date, and the
        /// strings sm and status.
        /// </summary>
        public bool qr { get; set; }
        public string qr_dyb { get; set; }
        public string qr_dybid { get; set; }
        public DateTime qr_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string qr_sm { get; set; }
        public string qr_status { get; set; }
        public string qr_ys { get; set; }
        public string qr_ysid { get; set; }
        public bool qrjd { get; set; }
        /// <summary>
        /// Each ycs_ byte holds 0 to 255.
        /// </summary>
        public byte ycs_pgc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_rglc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_ydzc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_ywlc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_zc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_zqyc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_zrlc { get; set; } = DefaultValue.DefaultValueForByte;
        /// <summary>
        /// yjs_cc is the only byte among the seven yjs_ columns; the other six are strings.
        /// </summary>
        public byte yjs_cc { get; set; } = DefaultValue.DefaultValueForByte;
        public string yjs_jq { get; set; }
        public string yjs_l { get; set; }
        public string yjs_s { get; set; }
        public string yjs_tj { get; set; }
        public string yjs_xk { get; set; }
        public string yjs_zq { get; set; }
        public int zt { get; set; }
        public string jdyyid { get; set; }
    }
}
