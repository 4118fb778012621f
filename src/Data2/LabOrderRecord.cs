/*
 * Shape of a row of sj_fybj_yzjl_hyjc, whose Table attribute lists hyid after the name;
 * LabOrderItem also carries hyid, jzid and yzid, so rows of the two types can be matched on those
 * columns.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_yzjl_hyjc
    /// </summary>
    [Table("sj_fybj_yzjl_hyjc", "hyid")]
    public class LabOrderRecord
    {
        public string yhid { get; set; }
        public string hyid { get; set; }
        public string dwid { get; set; }
        public string hyjg { get; set; }
        public string jglx { get; set; }
        public string jzid { get; set; }
        /// <summary>
        /// last_modified, shsj and zxsj all start at DefaultValue.DefaultValueForNullDate, so a new
        /// record holds that value in each until it is set.
        /// </summary>
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime shsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string shys { get; set; }
        public string shysid { get; set; }
        public string yqmc { get; set; }
        public string yzid { get; set; }
        /// <summary>
        /// zt has no initializer and starts at 0.
        /// </summary>
        public int zt { get; set; }
        public DateTime zxsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zxys { get; set; }
        public string zxysid { get; set; }
    }
}
