/*
 * Maps sj_fybj_yzjl_yxjc_yx keyed on sjid, with yxid, yzid and jzid matching ExamResultRecord's
 * properties, so many files can share one yxid; img is a string here.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yzjl_yxjc_yx
    /// </summary>
    [Table("sj_fybj_yzjl_yxjc_yx", "sjid")]
    public class ImagingFile
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string img { get; set; }
        public string jzid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string yxid { get; set; }
        public string yxlx { get; set; }
        public string yzid { get; set; }
        public int zt { get; set; }
    }
}
