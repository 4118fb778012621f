/*
 * Its Table attribute lists sjid. djrq and last_modified start at
 * DefaultValue.DefaultValueForNullDate, zt at 0 and the strings at null. last_modified is an
 * ordinary auto-property, so nothing here updates it when other fields change.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_tsqkdj
    /// </summary>
    [Table("sj_fybj_tsqkdj", "sjid")]
    public class sj_fybj_tsqkdj
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string bz { get; set; }
        public string daid { get; set; }
        public string djjgid { get; set; }
        public string djjgmc { get; set; }
        public string djr { get; set; }
        public string djrid { get; set; }
        public DateTime djrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string dyb { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string qkjj { get; set; }
        public string qksm { get; set; }
        public int zt { get; set; }
    }
}
