/*
 * Holds one row of table sj_ycf_ck_pgb_vte, with vteid named in its Table attribute; every member
 * is a public auto-property with no logic. Strings start null, dates start at
 * DefaultValue.DefaultValueForNullDate, most integers start at DefaultValue.DefaultValueForInt,
 * and zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_pgb_vte
    /// </summary>
    [Table("sj_ycf_ck_pgb_vte", "vteid")]
    public class sj_ycf_ck_pgb_vte
    {
        /// <summary>
        /// yhid comes first in each row class here, and the access classes in this document pass
        /// the operator's yhid as the first argument of GetModel.
        /// </summary>
        public string yhid { get; set; }
        public string vteid { get; set; }
        public string bzsm { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        /// <summary>
        /// Like every DateTime in this class, last_modified starts at
        /// DefaultValue.DefaultValueForNullDate, so a test for an unset date should compare against
        /// that constant rather than default(DateTime).
        /// </summary>
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// pgid has the same name as the column in the Table attribute of sj_ycf_ck_ssfxpgb, but
        /// nothing in this class makes the two values match.
        /// </summary>
        public string pgid { get; set; }
        public DateTime pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string vte_pgdj { get; set; }
        public DateTime vte_pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime vte_pgrq_xc { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string vte_pgys { get; set; }
        public string vte_pgysid { get; set; }
        /// <summary>
        /// Nothing in the class links vte_pgzf to the vte_w values; each integer is set and read on
        /// its own.
        /// </summary>
        public int vte_pgzf { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w0 { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// The vte_w properties are declared in string order of their names, so vte_w110 to
        /// vte_w117 come after vte_w11 and before vte_w12. There are 40 of them: w0, w11 to w19
        /// together with w110 to w117, w21 to w28, w31 to w39 and w51 to w55.
        /// </summary>
        public int vte_w11 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w110 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w111 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w112 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w113 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w114 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w115 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w116 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w117 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w12 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w13 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w14 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w15 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w16 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w17 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w18 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w19 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w21 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w22 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w23 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w24 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w25 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w26 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w27 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w28 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w31 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w32 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w33 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w34 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w35 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w36 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w37 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w38 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w39 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w51 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w52 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w53 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w54 { get; set; } = DefaultValue.DefaultValueForInt;
        public int vte_w55 { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// zt has no initializer, so unlike the other integers it starts at 0 rather than
        /// DefaultValue.DefaultValueForInt.
        /// </summary>
        public int zt { get; set; }
    }
}
