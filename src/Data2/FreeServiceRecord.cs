/*
 * Maps sj_fybj_gmsfw keyed on sjid; it has neither last_modified nor zt, which most record classes
 * here carry. It also holds dybid and dyb, as HandoverRecord and ExamSpecialItem do, plus dm and
 * fwdm.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_gmsfw
    /// </summary>
    [Table("sj_fybj_gmsfw", "sjid")]
    public class FreeServiceRecord
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string dybid { get; set; }
        public string fwjgid { get; set; }
        public string fwjgmc { get; set; }
        public string fwr { get; set; }
        public DateTime fwrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// tj is a bool beside tjjgid, tjjgmc, tjr, tjrid and tjrq, which keep their values
        /// whatever tj holds.
        /// </summary>
        public bool tj { get; set; }
        public string tjjgid { get; set; }
        public string tjjgmc { get; set; }
        public string tjr { get; set; }
        public string tjrid { get; set; }
        public DateTime tjrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string daid { get; set; }
        public string dqid { get; set; }
        /// <summary>
        /// nf and fw_cs are ints that start at DefaultValue.DefaultValueForInt.
        /// </summary>
        public int nf { get; set; } = DefaultValue.DefaultValueForInt;
        public string dm { get; set; }
        public string dyb { get; set; }
        public string fwdm { get; set; }
        public string fwrid { get; set; }
        public string fwsd { get; set; }
        public int fw_cs { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
