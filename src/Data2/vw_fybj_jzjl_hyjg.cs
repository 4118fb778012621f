/*
 * Holds one row of vw_fybj_jzjl_hyjg, with sjid named in its Table attribute. Unlike the sj_
 * tables here, it has no last_modified or zt.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// vw_fybj_jzjl_hyjg
    /// </summary>
    [Table("vw_fybj_jzjl_hyjg", "sjid")]
    public class vw_fybj_jzjl_hyjg
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string ckbz { get; set; }
        public string dw { get; set; }
        public string dwid { get; set; }
        public string hyid { get; set; }
        public string jg { get; set; }
        public string jzid { get; set; }
        public string pj { get; set; }
        /// <summary>
        /// xh is the only integer and starts at DefaultValue.DefaultValueForInt; jg is a string, so
        /// any numeric use needs parsing.
        /// </summary>
        public int xh { get; set; } = DefaultValue.DefaultValueForInt;
        public string xmmc { get; set; }
        public string ywsx { get; set; }
        public string yzid { get; set; }
    }
}
