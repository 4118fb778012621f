/*
 * Its Table attribute lists ffid. kcid, wzmc and ph repeat property names found on sj_wz_kcb, but
 * nothing here links the two classes, so copying the values across is the caller's job. ffsl is an
 * int starting at DefaultValue.DefaultValueForInt. ffrq and last_modified start at
 * DefaultValue.DefaultValueForNullDate, and zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_wz_ff
    /// </summary>
    [Table("sj_wz_ff", "ffid")]
    public class sj_wz_ff
    {
        public string yhid { get; set; }
        public string ffid { get; set; }
        public string mkid { get; set; }
        public string kcid { get; set; }
        public string wzmc { get; set; }
        public string ph { get; set; }
        public int ffsl { get; set; } = DefaultValue.DefaultValueForInt;
        public string ffsm { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string grid { get; set; }
        public string xm { get; set; }
        public string xb { get; set; }
        public string lxdh { get; set; }
        public string ffdwid { get; set; }
        public string ffr { get; set; }
        public string ffrid { get; set; }
        public DateTime ffrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int zt { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
