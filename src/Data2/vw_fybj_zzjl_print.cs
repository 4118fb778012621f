/*
 * Extends ReferralRecord with eight person fields under the Table attribute vw_fybj_zzjl_print
 * with sjid. csrq, the only date, starts at DefaultValue.DefaultValueForNullDate.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// vw_fybj_zzjl_print: 入院单及病人信息
    /// </summary>
    [Table("vw_fybj_zzjl_print", "sjid")]
    public class vw_fybj_zzjl_print : ReferralRecord
    {
        public string xm { get; set; }
        public string xb { get; set; }
        public DateTime csrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sfz_hm { get; set; }
        public string hkdz_dqfhmc { get; set; }
        public string hkdz_mx { get; set; }
        public string jtzz_dqfhmc { get; set; }
        public string jtzz_mx { get; set; }
    }
}
