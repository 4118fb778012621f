/*
 * Holds one row of sj_ycf_ck_pgb_dd keyed by ddid, with the same layout as PgbBiModel: a set of
 * dd_ prefixed int columns, the same pgdj, pgrq, pgrq_xc, pgys, pgysid and pgzf group, and shared
 * ckid, dwid, grid, pgid and pgrq columns.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_pgb_dd
    /// </summary>
    [Table("sj_ycf_ck_pgb_dd", "ddid")]
    public class PgbDdModel
    {
        public string yhid { get; set; }
        /// <summary>
        /// ddid is the key listed in the Table attribute; yhid sits ahead of it by TableAttribute's
        /// convention.
        /// </summary>
        public string ddid { get; set; }
        public string ckid { get; set; }
        public int dd_dd { get; set; } = DefaultValue.DefaultValueForInt;
        public int dd_gj { get; set; } = DefaultValue.DefaultValueForInt;
        public int dd_hd { get; set; } = DefaultValue.DefaultValueForInt;
        public int dd_nl { get; set; } = DefaultValue.DefaultValueForInt;
        public string dd_pgdj { get; set; }
        public DateTime dd_pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime dd_pgrq_xc { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string dd_pgys { get; set; }
        public string dd_pgysid { get; set; }
        public int dd_pgzf { get; set; } = DefaultValue.DefaultValueForInt;
        public int dd_ph { get; set; } = DefaultValue.DefaultValueForInt;
        public int dd_px { get; set; } = DefaultValue.DefaultValueForInt;
        public int dd_rc { get; set; } = DefaultValue.DefaultValueForInt;
        public int dd_yd { get; set; } = DefaultValue.DefaultValueForInt;
        public int dd_ys { get; set; } = DefaultValue.DefaultValueForInt;
        public int dd_yw { get; set; } = DefaultValue.DefaultValueForInt;
        public string dwid { get; set; }
        public string grid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string pgid { get; set; }
        public DateTime pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// zt has no initializer, so a new instance starts at 0 rather than at a DefaultValue
        /// constant.
        /// </summary>
        public int zt { get; set; }
    }
}
