/*
 * Maps sj_fybj_yzjl_yxjc keyed on yxid, a name that ImagingFile also carries along with the same
 * yzid and jzid properties. Here img is a bool, whereas ImagingFile.img is a string.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yzjl_yxjc
    /// </summary>
    [Table("sj_fybj_yzjl_yxjc", "yxid")]
    public class ExamResultRecord
    {
        public string yhid { get; set; }
        public string yxid { get; set; }
        public string dwid { get; set; }
        public bool img { get; set; }
        public string jglx { get; set; }
        public string jzid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime shsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string shys { get; set; }
        public string shysid { get; set; }
        /// <summary>
        /// xh starts at DefaultValue.DefaultValueForInt; shsj and zxsj, like last_modified, start
        /// at DefaultValue.DefaultValueForNullDate.
        /// </summary>
        public int xh { get; set; } = DefaultValue.DefaultValueForInt;
        public string yxjg { get; set; }
        public string yxjl { get; set; }
        public string yxlr { get; set; }
        public string yzid { get; set; }
        public int zt { get; set; }
        public DateTime zxsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zxys { get; set; }
        public string zxysid { get; set; }
    }
}
