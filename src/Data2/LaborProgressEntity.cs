/*
 * Shape of a row of sj_ycf_ck_ccjl, listing ccid in its Table attribute. Decimal and int fields
 * start at the DefaultValue values for their type and dates at
 * DefaultValue.DefaultValueForNullDate; ccs and zt have no initializer and start at false and 0.
 * The class itself checks nothing, so any rule tying fields together is kept outside it.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_ccjl
    /// </summary>
    [Table("sj_ycf_ck_ccjl", "ccid")]
    public class LaborProgressEntity
    {
        public string yhid { get; set; }
        public string ccid { get; set; }
        public string bfz { get; set; }
        public string ccmc { get; set; }
        /// <summary>
        /// ccs is a bool beside the decimals ccs_ds and ccs_ld; they are set on their own, so ccs
        /// can be false while the decimals hold values.
        /// </summary>
        public bool ccs { get; set; }
        public decimal ccs_ds { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal ccs_ld { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ckid { get; set; }
        public decimal cxl { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string dwid { get; set; }
        public string gcjcz { get; set; }
        public decimal gg { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string gj_zd { get; set; }
        public decimal gk_dx { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string grid { get; set; }
        /// <summary>
        /// gscxsj is an int but gsjxsj next to it is text; NursingRecordEntity has the same pair
        /// with the same types.
        /// </summary>
        public int gscxsj { get; set; } = DefaultValue.DefaultValueForInt;
        public string gsjxsj { get; set; }
        public string gsqd { get; set; }
        public string hbz { get; set; }
        public int hx { get; set; } = DefaultValue.DefaultValueForInt;
        public string hypfzb { get; set; }
        public string jlr { get; set; }
        public string jlrid { get; set; }
        /// <summary>
        /// jlsj, kssj, last_modified and tm_pmsj share DefaultValue.DefaultValueForNullDate as
        /// their starting value, and nothing here orders one against another.
        /// </summary>
        public DateTime jlsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ksbz { get; set; }
        public DateTime kssj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int mb { get; set; } = DefaultValue.DefaultValueForInt;
        public string pgcyqk { get; set; }
        public decimal spo { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string tm { get; set; }
        public string tm_jcfs { get; set; }
        public string tm_pmfs { get; set; }
        public DateTime tm_pmsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int ttpf { get; set; } = DefaultValue.DefaultValueForInt;
        public decimal tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string xlgd { get; set; }
        /// <summary>
        /// xy1 and xy2 are separate decimals; the class does not compare them.
        /// </summary>
        public decimal xy1 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal xy2 { get; set; } = DefaultValue.DefaultValueForDecimal;
        /// <summary>
        /// zt starts at 0, not at DefaultValue.DefaultValueForInt as hx, mb, gscxsj and ttpf do.
        /// </summary>
        public int zt { get; set; }
    }
}
