/*
 * Shape of a row of sj_ycf_ck_hljh, listing jhid in its Table attribute. The _pgdj fields (bi_,
 * dd_, dg_, tt_, vte_, yc_) are plain text like bqdj; jhrq, jhrq_zz and last_modified start at
 * DefaultValue.DefaultValueForNullDate, while ty and zt start at false and 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hljh
    /// </summary>
    [Table("sj_ycf_ck_hljh", "jhid")]
    public class NursingPlan
    {
        public string yhid { get; set; }
        public string jhid { get; set; }
        public string bi_pgdj { get; set; }
        public string bqdj { get; set; }
        public string ckid { get; set; }
        public string dd_pgdj { get; set; }
        public string dg_pgdj { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        public string hlcs { get; set; }
        public string hljb { get; set; }
        public string hlmb { get; set; }
        public string hlpj { get; set; }
        public string hlwt { get; set; }
        public string jhr { get; set; }
        public string jhrid { get; set; }
        /// <summary>
        /// jhrq and jhrq_zz are independent, and the class does not require jhrq_zz to come after
        /// jhrq.
        /// </summary>
        public DateTime jhrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime jhrq_zz { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string tt_pgdj { get; set; }
        public bool ty { get; set; }
        public string vte_pgdj { get; set; }
        public string yc_pgdj { get; set; }
        public string zdid { get; set; }
        /// <summary>
        /// zkhs and zrhs each have an id field (zkhsid, zrhsid), as jhr has jhrid; name and id are
        /// set separately, and nothing here keeps them consistent.
        /// </summary>
        public string zkhs { get; set; }
        public string zkhsid { get; set; }
        public string zrhs { get; set; }
        public string zrhsid { get; set; }
        public int zt { get; set; }
    }
}
