/*
 * Shape of a row of sj_fybj_kxx; unlike most types here its Table attribute lists two columns,
 * kxxid and dwid. The fields are text apart from fkrq and last_modified, which start at
 * DefaultValue.DefaultValueForNullDate, and zt and zxk, which start at 0 and false.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_kxx
    /// </summary>
    [Table("sj_fybj_kxx", "kxxid", "dwid")]
    public class MaternalBasicInfo
    {
        public string yhid { get; set; }
        /// <summary>
        /// kxxid and kh are column names that MaternityBasicRecord also carries.
        /// </summary>
        public string kxxid { get; set; }
        public string dwid { get; set; }
        public string fkdwid { get; set; }
        public string fkdwmc { get; set; }
        public string fkr { get; set; }
        public DateTime fkrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string grid { get; set; }
        public string kh { get; set; }
        public string klx { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string patientid { get; set; }
        public string rylb { get; set; }
        public int zt { get; set; }
        public bool zxk { get; set; }
    }
}
