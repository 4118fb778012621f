/*
 * Maps one row of sj_ycf_sfb keyed by sjid, a key name that PrenatalCheckup, ReferralRecord and
 * ReferralRecord2 also use for their own tables.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_sfb
    /// </summary>
    [Table("sj_ycf_sfb", "sjid")]
    public class PrenatalVisitRecord
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string bzsm { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sffs { get; set; }
        public DateTime sfrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sfsm { get; set; }
        public string sfys { get; set; }
        public string sfysid { get; set; }
        public string sfyy { get; set; }
        public string sfyyid { get; set; }
        public string ycfid { get; set; }
        public string yz { get; set; }
        /// <summary>
        /// yz2 is an int here but a byte in PrenatalCheckup, so a value moved there only fits if it
        /// lies between 0 and 255.
        /// </summary>
        public int yz2 { get; set; } = DefaultValue.DefaultValueForInt;
        public int zt { get; set; }
    }
}
