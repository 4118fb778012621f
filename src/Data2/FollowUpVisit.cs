using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_gwycf_sfb
    /// </summary>
    [Table("sj_ycf_gwycf_sfb", "sjid")]
    public class FollowUpVisit
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string gwycfid { get; set; }
        public string sffs { get; set; }
        public DateTime sfrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sfsm { get; set; }
        public string sfyy { get; set; }
        public string sfyyid { get; set; }
        public string yz { get; set; }
    }
}
