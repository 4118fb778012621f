/*
 * Shape of a row of sj_fybj_yzjl, listing sjid in its Table attribute. Every property of OrderView
 * has a property here with the same name and type, so a view row can be filled from a record by
 * name.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yzjl
    /// </summary>
    [Table("sj_fybj_yzjl", "sjid")]
    public class OrderRecord
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// dy, free and yz_zxqr are bools that start at false.
        /// </summary>
        public bool dy { get; set; }
        /// <summary>
        /// fhr, hdr, lrr and yz_zxqrr each sit beside an id field and are set independently of it.
        /// </summary>
        public string fhr { get; set; }
        public string fhrid { get; set; }
        public bool free { get; set; }
        public string hdr { get; set; }
        public string hdrid { get; set; }
        public string jzid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lrr { get; set; }
        public string lrrid { get; set; }
        /// <summary>
        /// lrsj, yz_hdsj, yz_zxqrsj, yz_zxsj and last_modified start at
        /// DefaultValue.DefaultValueForNullDate, and none is ordered against another here.
        /// </summary>
        public DateTime lrsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string process { get; set; }
        public int sl { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// sl and xh start at DefaultValue.DefaultValueForInt, while zt has no initializer and
        /// starts at 0.
        /// </summary>
        public int xh { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime yz_hdsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool yz_zxqr { get; set; }
        public string yz_zxqrr { get; set; }
        public string yz_zxqrrid { get; set; }
        public DateTime yz_zxqrsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime yz_zxsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string yzdh { get; set; }
        public string yzfl { get; set; }
        public string yzid { get; set; }
        public string yzmc { get; set; }
        public int zt { get; set; }
    }
}
