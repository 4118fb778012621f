/*
 * Shape of a row of sj_ycf_ck_xsedj_aspf, listing sjid in its Table attribute; etid is the column
 * name that NewbornRecord lists, zf starts at DefaultValue.DefaultValueForInt and pfsj at
 * DefaultValue.DefaultValueForNullDate.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_xsedj_aspf
    /// </summary>
    [Table("sj_ycf_ck_xsedj_aspf", "sjid")]
    public class NewbornAssessment
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string etid { get; set; }
        public string pfsd { get; set; }
        public DateTime pfsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int zf { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
