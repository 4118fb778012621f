/*
 * Shape of a row of sj_fybj_yzjl_hyjc_mx; the Table attribute gives that name and the column sjid.
 * It shares the names ckbz, dw, jg, pj, xh and xmmc with LabItemReport, and hyid, jzid and yzid
 * with LabOrderRecord, so values can be matched or copied by name.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yzjl_hyjc_mx
    /// </summary>
    [Table("sj_fybj_yzjl_hyjc_mx", "sjid")]
    public class LabOrderItem
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string bz { get; set; }
        public string ckbz { get; set; }
        public string dw { get; set; }
        public string dwid { get; set; }
        public string hyid { get; set; }
        public string jg { get; set; }
        public string jzid { get; set; }
        /// <summary>
        /// last_modified starts at DefaultValue.DefaultValueForNullDate, not DateTime.MinValue, so
        /// a date that was never set equals that value.
        /// </summary>
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string pj { get; set; }
        /// <summary>
        /// xh starts at DefaultValue.DefaultValueForInt, but zt below has no initializer and starts
        /// at 0.
        /// </summary>
        public int xh { get; set; } = DefaultValue.DefaultValueForInt;
        public string xmmc { get; set; }
        public string ywsx { get; set; }
        public string yzid { get; set; }
        public int zt { get; set; }
    }
}
