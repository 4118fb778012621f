/*
 * Maps sj_ycf_gwycf_sfb keyed on sjid, with gwycfid matching the key name of HighRiskMaternity, so
 * many rows of this class can carry the same gwycfid.
 */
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
        public string dwid { get; set; }
        public string gwycfid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sffs { get; set; }
        /// <summary>
        /// sfrq and yyrq are two independent dates, and each starts at
        /// DefaultValue.DefaultValueForNullDate.
        /// </summary>
        public DateTime sfrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sfsm { get; set; }
        public string sfyy { get; set; }
        public string sfyyid { get; set; }
        public string sfys { get; set; }
        public string sfysid { get; set; }
        public DateTime yyrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string yz { get; set; }
        public string zs { get; set; }
        public int zt { get; set; }
    }
}
