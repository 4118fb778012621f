/*
 * Its Table attribute lists djid. lasc_rq starts at DefaultValue.DefaultValueForNullDate, and
 * there is no zt or last_modified field. scbh and grid are plain strings.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_lasc_scdj
    /// </summary>
    [Table("sj_lasc_scdj", "djid")]
    public class sj_lasc_scdj
    {
        public string yhid { get; set; }
        public string djid { get; set; }
        public string grid { get; set; }
        public DateTime lasc_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lasc_scdwid { get; set; }
        public string lasc_sm { get; set; }
        public string scbh { get; set; }
    }
}
