/*
 * Its Table attribute lists sjid. yyid and yzid are plain strings with no link enforced here,
 * last_modified starts at DefaultValue.DefaultValueForNullDate, and zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yytz_yyqd
    /// </summary>
    [Table("sj_fybj_yytz_yyqd", "sjid")]
    public class sj_fybj_yytz_yyqd
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string bzsm { get; set; }
        public string dwid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string yyid { get; set; }
        public string yzid { get; set; }
        public int zt { get; set; }
    }
}
