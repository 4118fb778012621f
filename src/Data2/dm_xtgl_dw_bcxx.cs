/*
 * Its Table attribute lists sjid rather than bcid. rz_rq is initialised from
 * DefaultValue.DefaultValueForNullDate, so compare with that constant to detect an unset date.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// dm_xtgl_dw_bcxx
    /// </summary>
    [Table("dm_xtgl_dw_bcxx", "sjid")]
    public class dm_xtgl_dw_bcxx
    {
        public string yhid { get; set; }
        public string bcid { get; set; }
        public string bch { get; set; }
        public string bczt { get; set; }
        public string bfh { get; set; }
        public DateTime rz_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string rz_sm { get; set; }
        public string sjid { get; set; }
    }
}
