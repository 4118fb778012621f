/*
 * Its Table attribute lists pgid, the same name that ZkpgModel lists. Nine decimals (bmi, mb, sc,
 * shxg_sm_xs, tw, tz, xl, xy1 and xy2) start at DefaultValue.DefaultValueForDecimal. px_db_fx is
 * the only initialised int. last_modified and pgrq start at DefaultValue.DefaultValueForNullDate,
 * and the remaining descriptive fields are strings.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hlpg
    /// </summary>
    [Table("sj_ycf_ck_hlpg", "pgid")]
    public class sj_ycf_ck_hlpg
    {
        public string yhid { get; set; }
        public string pgid { get; set; }
        /// <summary>
        /// bmi is a stored decimal with no calculation attached, so whatever sets it must do so
        /// explicitly.
        /// </summary>
        public decimal bmi { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string bq { get; set; }
        public string bzsm { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        public string gtnl { get; set; }
        public string hljb { get; set; }
        public string jstd { get; set; }
        public string kq_nm { get; set; }
        public string kq_yc { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ljnl { get; set; }
        public decimal mb { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string pf { get; set; }
        public string pf_yc { get; set; }
        public string pf_yc_bw { get; set; }
        public string pf_yc_fw { get; set; }
        public string pgksid { get; set; }
        public string pgksmc { get; set; }
        /// <summary>
        /// pgrq starts at DefaultValue.DefaultValueForNullDate. To test for an unset date, compare
        /// with that constant rather than a literal.
        /// </summary>
        public DateTime pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string pgsd { get; set; }
        public string pgys { get; set; }
        public string pgysid { get; set; }
        public string px_db { get; set; }
        /// <summary>
        /// px_db_fx is an int, while px_db and px_xb beside it are strings. It starts at
        /// DefaultValue.DefaultValueForInt.
        /// </summary>
        public int px_db_fx { get; set; } = DefaultValue.DefaultValueForInt;
        public string px_xb { get; set; }
        public string qxzt { get; set; }
        public string ryxj { get; set; }
        public decimal sc { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string shxg_sm { get; set; }
        public decimal shxg_sm_xs { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string shxg_sm_yw { get; set; }
        public string shxg_sm_yw_sm { get; set; }
        public string shxg_xy { get; set; }
        public string shxg_yj { get; set; }
        public string sl { get; set; }
        public string sl_ycqk { get; set; }
        public string sz { get; set; }
        public string tl { get; set; }
        public string tl_ycqk { get; set; }
        public decimal tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string tx { get; set; }
        public decimal tz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal xl { get; set; } = DefaultValue.DefaultValueForDecimal;
        /// <summary>
        /// xy1 and xy2 are separate decimals; nothing here orders or compares them.
        /// </summary>
        public decimal xy1 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal xy2 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ysxg { get; set; }
        public string ysxg_jj { get; set; }
        public string ysxg_yc { get; set; }
        public string zjxy { get; set; }
        public string zjxy_sm { get; set; }
        /// <summary>
        /// zt has no initializer and starts at 0, unlike the value fields above, which start from
        /// DefaultValue constants.
        /// </summary>
        public int zt { get; set; }
    }
}
