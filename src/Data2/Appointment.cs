/*
 * Row model for sj_fybj_ksyyjz keyed by yyid, the same key name AppointmentNotice uses for a
 * different table, with dates at DefaultValueForNullDate, nl at DefaultValueForByte, the bools qd
 * and qx false, and zt at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_ksyyjz
    /// </summary>
    [Table("sj_fybj_ksyyjz", "yyid")]
    public class Appointment
    {
        public string yhid { get; set; }
        public string yyid { get; set; }
        public string dwid { get; set; }
        public string ksid { get; set; }
        public string ksmc { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lxdh { get; set; }
        /// <summary>
        /// nl is a byte, so it holds 0 to 255, whereas BasicConditionRecord.ar_nl is an int.
        /// </summary>
        public byte nl { get; set; } = DefaultValue.DefaultValueForByte;
        public string personid { get; set; }
        public bool qd { get; set; }
        public bool qx { get; set; }
        public string qx_sm { get; set; }
        public DateTime qxsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string xb { get; set; }
        public string xm { get; set; }
        public DateTime yyrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string yyrq_xq { get; set; }
        public string yysd { get; set; }
        public string yyxm { get; set; }
        public int zt { get; set; }
        public string xmid { get; set; }
    }
}
