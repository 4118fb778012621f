/*
 * Shape of a row of sj_fybj_bsjl, listing sjid in its Table attribute; bsdm with bsmc, and dyb
 * with dybid, are text pairs that the class sets independently.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_bsjl
    /// </summary>
    [Table("sj_fybj_bsjl", "sjid")]
    public class MedicalHistoryRecord
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string bsdm { get; set; }
        public string bsmc { get; set; }
        /// <summary>
        /// djsj and last_modified start at DefaultValue.DefaultValueForNullDate, while zt and zy
        /// start at 0 and false.
        /// </summary>
        public DateTime djsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string djys { get; set; }
        public string djyy { get; set; }
        public string dl { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lbmc { get; set; }
        public string sm { get; set; }
        public int zt { get; set; }
        public bool zy { get; set; }
    }
}
