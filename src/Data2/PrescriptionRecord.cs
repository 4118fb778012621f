/*
 * Maps one row of sj_fybj_yzjl_cfd keyed by cfid; its jzid column carries the name VisitRecord
 * uses as its key, and cfrq starts at DefaultValue.DefaultValueForNullDate.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yzjl_cfd
    /// </summary>
    [Table("sj_fybj_yzjl_cfd", "cfid")]
    public class PrescriptionRecord
    {
        public string yhid { get; set; }
        public string cfid { get; set; }
        public string cfdh { get; set; }
        public DateTime cfrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string cflx { get; set; }
        public string cfys { get; set; }
        public string jzid { get; set; }
        public string zd { get; set; }
        public int zt { get; set; }
    }
}
