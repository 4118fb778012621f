/*
 * Its Table attribute lists dgid, and pgid, ckid and grid are plain strings. The ints come in
 * prefixed groups, dg_I, dg_II, dg_III, dg_qt and dg_ys, each a bare field beside suffixed ones,
 * plus dg_pgzf. All of these start at DefaultValue.DefaultValueForInt, and the four dates start at
 * DefaultValue.DefaultValueForNullDate.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_pgb_dg
    /// </summary>
    [Table("sj_ycf_ck_pgb_dg", "dgid")]
    public class sj_ycf_ck_pgb_dg
    {
        public string yhid { get; set; }
        public string dgid { get; set; }
        public string ckid { get; set; }
        /// <summary>
        /// No property computes another. dg_I holds whatever is assigned and is not summed from the
        /// dg_I_ fields, and the same holds for dg_II, dg_III, dg_qt, dg_ys and dg_pgzf. Code that
        /// changes a sub-field must update these itself if they are meant to agree.
        /// </summary>
        public int dg_I { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_II { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_III { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// Declarations follow ordinal string order, so dg_III's sub-fields come before dg_II's,
        /// and dg_II's before dg_I's. Find a group's members by name, not by position.
        /// </summary>
        public int dg_III_dng { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_III_tgz { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_III_wg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_III_yqg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_II_fqylg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_II_sjmg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_II_sqelg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_II_zlg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_I_bdg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_I_nsylg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_I_qgcg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_I_qgqktg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_I_tg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_I_txg { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_I_xqylg { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// dg_pgdj is a string and is not derived from dg_pgzf here.
        /// </summary>
        public string dg_pgdj { get; set; }
        public DateTime dg_pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime dg_pgrq_xc { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string dg_pgys { get; set; }
        public string dg_pgysid { get; set; }
        public int dg_pgzf { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_qt { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_qt_bph { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_qt_ye { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_qt_zxbg { get; set; } = DefaultValue.DefaultValueForInt;
        public string dg_yfxg { get; set; }
        public int dg_ys { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_ys_bq { get; set; } = DefaultValue.DefaultValueForInt;
        public int dg_ys_fz { get; set; } = DefaultValue.DefaultValueForInt;
        public string dwid { get; set; }
        public string grid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string pgid { get; set; }
        public DateTime pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// zt has no initializer and starts at 0, unlike the ints above.
        /// </summary>
        public int zt { get; set; }
    }
}
