/*
 * Its Table attribute lists qfid. cssj and qfrq start at DefaultValue.DefaultValueForNullDate,
 * tsqf starts false and zt starts at 0. tsqf_type is a separate string, so nothing here keeps it
 * consistent with tsqf.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_cszm_qf
    /// </summary>
    [Table("sj_cszm_qf", "qfid")]
    public class sj_cszm_qf
    {
        public string yhid { get; set; }
        public string qfid { get; set; }
        public string zmid { get; set; }
        public string etid { get; set; }
        public string zmlx { get; set; }
        public bool tsqf { get; set; }
        public string tsqf_type { get; set; }
        public string xm { get; set; }
        public string xb { get; set; }
        public DateTime cssj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string dwid { get; set; }
        public string qfr { get; set; }
        public string qfrid { get; set; }
        public DateTime qfrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int zt { get; set; }
    }
}
