/*
 * Its Table attribute lists sjid, and ckid is a plain string. It holds bbtj_qptw and xztj_ groups
 * of bools, each group with a _qt string. jc, sb and sh groups carry their own strings and a
 * DateTime each (jc_sj, sbsj and shsj), and those dates and last_modified start at
 * DefaultValue.DefaultValueForNullDate.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hlpg_nmyc
    /// </summary>
    [Table("sj_ycf_ck_hlpg_nmyc", "sjid")]
    public class sj_ycf_ck_hlpg_nmyc
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        /// <summary>
        /// bbtj_qptw is a bool separate from its eight bool sub-flags and the bbtj_qptw_qt string.
        /// Nothing here derives it from them or clears them when it is false.
        /// </summary>
        public bool bbtj_qptw { get; set; }
        public bool bbtj_qptw_ggnsj { get; set; }
        public bool bbtj_qptw_gpgz { get; set; }
        public bool bbtj_qptw_gwjt { get; set; }
        public bool bbtj_qptw_hm { get; set; }
        public bool bbtj_qptw_hxsj { get; set; }
        public bool bbtj_qptw_pt { get; set; }
        public string bbtj_qptw_qt { get; set; }
        public bool bbtj_qptw_tzbw { get; set; }
        public bool bbtj_qptw_xlsj { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public bool jc { get; set; }
        public string jc_qk { get; set; }
        public string jc_ry { get; set; }
        public string jc_ryid { get; set; }
        public DateTime jc_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string jc_yy { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sbr { get; set; }
        public string sbrid { get; set; }
        public DateTime sbsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool sh { get; set; }
        public string sh_yj { get; set; }
        public string shr { get; set; }
        public string shrid { get; set; }
        public DateTime shsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool xztj_ddb { get; set; }
        public bool xztj_dxbsj { get; set; }
        public bool xztj_gl { get; set; }
        public string xztj_qt { get; set; }
        public bool xztj_sz { get; set; }
        public bool xztj_xs { get; set; }
        /// <summary>
        /// zt is a byte here, while every other zt in these classes is an int. Values above 255
        /// cannot be stored, and assignments from an int need a cast.
        /// </summary>
        public byte zt { get; set; }
    }
}
