/*
 * Maps sj_fybj_jzjl_wybg keyed on sjid, and carries daid, grid and jzid, names that other record
 * classes here also hold.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_jzjl_wybg
    /// </summary>
    [Table("sj_fybj_jzjl_wybg", "sjid")]
    public class ExternalReport
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string bgjg { get; set; }
        public string bglx { get; set; }
        public string bgmc { get; set; }
        /// <summary>
        /// bgurl is an unchecked string; the class neither validates nor fetches it.
        /// </summary>
        public string bgurl { get; set; }
        public string bzsm { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        public string jzid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// scrq starts at DefaultValue.DefaultValueForNullDate, like last_modified, while
        /// scys/scysid and scyy/scyyid are independent strings.
        /// </summary>
        public DateTime scrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string scys { get; set; }
        public string scysid { get; set; }
        public string scyy { get; set; }
        public string scyyid { get; set; }
        public int zt { get; set; }
    }
}
