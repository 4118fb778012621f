/*
 * Maps sj_fybj_jbsj keyed on sjid; icd10_bm and icd10_mc are two plain strings, and nothing here
 * checks them against IcdCode's dm and mc.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_jbsj
    /// </summary>
    [Table("sj_fybj_jbsj", "sjid")]
    public class DiagnosisRecord
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string dl { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        public string icd10_bm { get; set; }
        public string icd10_mc { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lbmc { get; set; }
        public int zt { get; set; }
    }
}
