/*
 * Shape of a row of vw_fybj_yzjl, listing sjid in its Table attribute. Each property matches a
 * same-named, same-typed property on OrderRecord, which also holds fields this type leaves out,
 * such as dy, fhr, last_modified and zt. lrsj and yz_zxsj start at
 * DefaultValue.DefaultValueForNullDate, sl and xh at DefaultValue.DefaultValueForInt.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// vw_fybj_yzjl
    /// </summary>
    [Table("vw_fybj_yzjl", "sjid")]
    public class OrderView
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string dwid { get; set; }
        public bool free { get; set; }
        public string jzid { get; set; }
        public string lrr { get; set; }
        public DateTime lrsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string process { get; set; }
        public int sl { get; set; } = DefaultValue.DefaultValueForInt;
        public int xh { get; set; } = DefaultValue.DefaultValueForInt;
        public bool yz_zxqr { get; set; }
        public DateTime yz_zxsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string yzdh { get; set; }
        public string yzfl { get; set; }
        public string yzid { get; set; }
        public string yzmc { get; set; }
    }
}
