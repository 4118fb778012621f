/*
 * Its Table attribute lists kcid. kcsl is an int starting at DefaultValue.DefaultValueForInt, and
 * its setter accepts any int, negatives included. yxq and last_modified start at
 * DefaultValue.DefaultValueForNullDate. There is no zt field; kczt is a string.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_wz_kcb
    /// </summary>
    [Table("sj_wz_kcb", "kcid")]
    public class sj_wz_kcb
    {
        public string yhid { get; set; }
        public string kcid { get; set; }
        public string mkid { get; set; }
        public string wzmc { get; set; }
        public string ph { get; set; }
        public string kcdwid { get; set; }
        public string kczt { get; set; }
        public int kcsl { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime yxq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
