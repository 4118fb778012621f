/*
 * Holds one row of the sj_ycf_ck_pgb_bi table as a plain property bag, with the Table attribute
 * naming the table and biid as its key column. The class has no behaviour; its int and DateTime
 * columns start from the DefaultValue constants in eroStandComm, its strings start as null, and zt
 * starts at 0 because it has no initializer.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_pgb_bi
    /// </summary>
    [Table("sj_ycf_ck_pgb_bi", "biid")]
    public class PgbBiModel
    {
        /// <summary>
        /// yhid is absent from the attribute's key list; by the convention described on
        /// TableAttribute it comes ahead of biid.
        /// </summary>
        public string yhid { get; set; }
        public string biid { get; set; }
        public int bi_cy { get; set; } = DefaultValue.DefaultValueForInt;
        public int bi_cyzy { get; set; } = DefaultValue.DefaultValueForInt;
        public int bi_js { get; set; } = DefaultValue.DefaultValueForInt;
        public int bi_kzdb { get; set; } = DefaultValue.DefaultValueForInt;
        public int bi_kzxb { get; set; } = DefaultValue.DefaultValueForInt;
        public int bi_pdxz { get; set; } = DefaultValue.DefaultValueForInt;
        public string bi_pgdj { get; set; }
        public DateTime bi_pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime bi_pgrq_xc { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string bi_pgys { get; set; }
        public string bi_pgysid { get; set; }
        public int bi_pgzf { get; set; } = DefaultValue.DefaultValueForInt;
        public int bi_rc { get; set; } = DefaultValue.DefaultValueForInt;
        public int bi_sxlt { get; set; } = DefaultValue.DefaultValueForInt;
        public int bi_xs { get; set; } = DefaultValue.DefaultValueForInt;
        public int bi_xz { get; set; } = DefaultValue.DefaultValueForInt;
        public string bzsm { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string pgid { get; set; }
        public DateTime pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// Unlike every other int column in this class, zt takes no DefaultValue initializer.
        /// </summary>
        public int zt { get; set; }
    }
}
