/*
 * Its Table attribute lists sjid, and cfid is a separate plain string. sl is the only numeric
 * field, a decimal starting at DefaultValue.DefaultValueForDecimal, and the class has no zt or
 * last_modified.
 */
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yzjl_cfd_mx
    /// </summary>
    [Table("sj_fybj_yzjl_cfd_mx", "sjid")]
    public class sj_fybj_yzjl_cfd_mx
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string cfid { get; set; }
        public string dw { get; set; }
        public string gg { get; set; }
        public decimal sl { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string yfyl { get; set; }
        public string yplx { get; set; }
        public string ypmc { get; set; }
    }
}
