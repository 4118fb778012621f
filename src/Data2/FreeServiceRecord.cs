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
        public bool tj { get; set; }
        public string tjjgid { get; set; }
        public string tjjgmc { get; set; }
        public string tjr { get; set; }
        public string tjrid { get; set; }
        public DateTime tjrq { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
