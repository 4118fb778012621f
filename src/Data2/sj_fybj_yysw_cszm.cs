/*
 * Small record whose Table attribute lists swid. Besides yhid it holds swid and dwid, a
 * last_modified date starting at DefaultValue.DefaultValueForNullDate, and zt starting at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yysw_cszm
    /// </summary>
    [Table("sj_fybj_yysw_cszm", "swid")]
    public class sj_fybj_yysw_cszm
    {
        public string yhid { get; set; }
        public string swid { get; set; }
        public string dwid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int zt { get; set; }
    }
}
