/*
 * Shape of a row of sj_ycf_ck_hlcf, listing cfid in its Table attribute. Its hlcs, hljb, hlmb,
 * hlwt and bqdj text fields use the same names as in NursingPlan, and bch, bfh and zyh the same as
 * NursingRecordEntity. Dates and decimals start at DefaultValue values and zt at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hlcf
    /// </summary>
    [Table("sj_ycf_ck_hlcf", "cfid")]
    public class NursingRound
    {
        public string yhid { get; set; }
        public string cfid { get; set; }
        public string bch { get; set; }
        public string bcsm { get; set; }
        public string bfh { get; set; }
        public string bqdj { get; set; }
        public string bzsm { get; set; }
        public string cflb { get; set; }
        public string cfsd { get; set; }
        /// <summary>
        /// cfsj and cfsj_xc both start at DefaultValue.DefaultValueForNullDate, and nothing here
        /// orders them.
        /// </summary>
        public DateTime cfsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime cfsj_xc { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string cftm { get; set; }
        public string ckid { get; set; }
        public string cyr { get; set; }
        public string cyrid { get; set; }
        public string dqbq { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        public string hlcs { get; set; }
        public string hljb { get; set; }
        public string hlmb { get; set; }
        public string hlwt { get; set; }
        public string hlxg { get; set; }
        public string hszdp { get; set; }
        /// <summary>
        /// hx, mb, tw, xy1 and xy2 are all decimals here starting at
        /// DefaultValue.DefaultValueForDecimal, whereas LaborProgressEntity holds hx and mb as
        /// ints.
        /// </summary>
        public decimal hx { get; set; } = DefaultValue.DefaultValueForDecimal;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// Each person field (cyr, ldr, lrr, zcr) has an id field next to it; names and ids are set
        /// separately.
        /// </summary>
        public string ldr { get; set; }
        public string ldrid { get; set; }
        public string lrr { get; set; }
        public string lrrid { get; set; }
        public decimal mb { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal xy1 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal xy2 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string zcr { get; set; }
        public string zcrid { get; set; }
        public string zlgc { get; set; }
        public int zt { get; set; }
        public string zyh { get; set; }
    }
}
