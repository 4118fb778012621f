/*
 * Row model for sj_fybj_yytz keyed by yyid, where the five bools gb, gq, send, xxtx and yd start
 * false; yyrq and last_modified start at DefaultValueForNullDate, yyrq_jgts at DefaultValueForInt,
 * yyrq_xqi at DefaultValueForByte, and zt at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yytz
    /// </summary>
    [Table("sj_fybj_yytz", "yyid")]
    public class AppointmentNotice
    {
        public string yhid { get; set; }
        public string yyid { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public bool gb { get; set; }
        public bool gq { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool send { get; set; }
        public string wxts { get; set; }
        public bool xxtx { get; set; }
        public bool yd { get; set; }
        public string yyfl { get; set; }
        public string yylr { get; set; }
        public DateTime yyrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int yyrq_jgts { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// yyrq_sd, yyrq_sd_unit, yyrq_sd_value and yyrq_sj are independent strings; nothing in
        /// this class derives one from another or from yyrq.
        /// </summary>
        public string yyrq_sd { get; set; }
        public string yyrq_sd_unit { get; set; }
        public string yyrq_sd_value { get; set; }
        public string yyrq_sj { get; set; }
        public byte yyrq_xqi { get; set; } = DefaultValue.DefaultValueForByte;
        public int zt { get; set; }
    }
}
