/*
 * Maps one row of sj_fybj_zzjl keyed by sjid. Columns fall into prefixed groups: js and zz are
 * bools sitting with js_ and zz_ columns that include the dates js_rq and zz_rq, while the sq_
 * group has the date sq_rq but no flag. yjje is the only decimal; bools start false, dates take
 * DefaultValue.DefaultValueForNullDate, and zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_zzjl
    /// </summary>
    [Table("sj_fybj_zzjl", "sjid")]
    public class ReferralRecord
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string grid { get; set; }
        public string hyqk { get; set; }
        /// <summary>
        /// js starts false, and js_rq keeps its DefaultValue date until assigned; nothing in the
        /// class ties the two together.
        /// </summary>
        public bool js { get; set; }
        public string js_bch { get; set; }
        public string js_bcid { get; set; }
        public string js_bfh { get; set; }
        public string js_jsys { get; set; }
        public string js_jsysid { get; set; }
        public string js_ksid { get; set; }
        public string js_ksmc { get; set; }
        public DateTime js_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string jzkh { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lxdh { get; set; }
        public string lxr_gx { get; set; }
        public string lxr_lxdh { get; set; }
        public string lxr_xm { get; set; }
        public string mkid { get; set; }
        public string patientid { get; set; }
        public string sq_brly { get; set; }
        public string sq_ksid { get; set; }
        public string sq_ksmc { get; set; }
        public DateTime sq_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sq_wjqk { get; set; }
        public string sq_ys { get; set; }
        public string sq_ysid { get; set; }
        public string sq_yszd { get; set; }
        /// <summary>
        /// yjje is initialized from DefaultValue.DefaultValueForDecimal rather than left at the
        /// decimal default.
        /// </summary>
        public decimal yjje { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string zffs { get; set; }
        public int zt { get; set; }
        public string zyh { get; set; }
        public bool zz { get; set; }
        /// <summary>
        /// zz_cy is a second bool in the zz_ group and also starts false.
        /// </summary>
        public bool zz_cy { get; set; }
        public DateTime zz_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zz_ys { get; set; }
        public string zz_ysid { get; set; }
        public string zz_yy { get; set; }
    }
}
