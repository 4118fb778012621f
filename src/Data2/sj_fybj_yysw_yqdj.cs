/*
 * Its Table attribute lists swid, the same name that sj_fybj_yysw_cszm lists. Three prefixed
 * groups, ar_hkdz_, hkdz_ and jtzz_, each hold arrdqid, dqfhmc and dqid strings. Nothing ties the
 * three values of a group together, so keeping them consistent is left to the code that sets them.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yysw_yqdj
    /// </summary>
    [Table("sj_fybj_yysw_yqdj", "swid")]
    public class sj_fybj_yysw_yqdj
    {
        public string yhid { get; set; }
        public string swid { get; set; }
        public string ar_hkdz_arrdqid { get; set; }
        public string ar_hkdz_dqfhmc { get; set; }
        public string ar_hkdz_dqid { get; set; }
        public string dwid { get; set; }
        public string hkdz_arrdqid { get; set; }
        public string hkdz_dqfhmc { get; set; }
        public string hkdz_dqid { get; set; }
        public string jtzz_arrdqid { get; set; }
        public string jtzz_dqfhmc { get; set; }
        public string jtzz_dqid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int zt { get; set; }
    }
}
