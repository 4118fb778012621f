/*
 * Maps one row of sj_ycf_cscz keyed by csid. Apart from the date columns, cyyz2, yyrq_xqi and zt,
 * every column is a string, including all the fxl_ values, so any numeric handling of those values
 * has to parse them first. Dates and bytes take DefaultValue constants, and zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_cscz
    /// </summary>
    [Table("sj_ycf_cscz", "csid")]
    public class PrenatalMeasurement
    {
        public string yhid { get; set; }
        public string csid { get; set; }
        public DateTime bgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string cqzd_yy { get; set; }
        public string cqzd_zdfs { get; set; }
        public DateTime cysj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string cyyz { get; set; }
        /// <summary>
        /// cyyz2 is a byte beside the string cyyz, the same string-plus-number pairing that yz and
        /// yz2 use in PrenatalCheckup and PrenatalVisitRecord.
        /// </summary>
        public byte cyyz2 { get; set; } = DefaultValue.DefaultValueForByte;
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string fxjs { get; set; }
        /// <summary>
        /// Five fxl_ groups follow, for 13, 18, 21, nlz and ntd, each with the same four suffixes
        /// h, jg, l and v, and all twenty are strings.
        /// </summary>
        public string fxl_13_h { get; set; }
        public string fxl_13_jg { get; set; }
        public string fxl_13_l { get; set; }
        public string fxl_13_v { get; set; }
        public string fxl_18_h { get; set; }
        public string fxl_18_jg { get; set; }
        public string fxl_18_l { get; set; }
        public string fxl_18_v { get; set; }
        public string fxl_21_h { get; set; }
        public string fxl_21_jg { get; set; }
        public string fxl_21_l { get; set; }
        public string fxl_21_v { get; set; }
        public string fxl_nlz_h { get; set; }
        public string fxl_nlz_jg { get; set; }
        public string fxl_nlz_l { get; set; }
        public string fxl_nlz_v { get; set; }
        public string fxl_ntd_h { get; set; }
        public string fxl_ntd_jg { get; set; }
        public string fxl_ntd_l { get; set; }
        public string fxl_ntd_v { get; set; }
        public string jcry { get; set; }
        public string jcryid { get; set; }
        public string jcyy { get; set; }
        public string jcyyid { get; set; }
        /// <summary>
        /// jzid is a plain column here; it is the key of VisitRecord and also appears in
        /// PrescriptionRecord.
        /// </summary>
        public string jzid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lcjy { get; set; }
        public string rsthx { get; set; }
        public string rstzs { get; set; }
        public string scbh { get; set; }
        public string scjg { get; set; }
        public DateTime scrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string scsd { get; set; }
        public string scxm { get; set; }
        public string shry { get; set; }
        public string shryid { get; set; }
        public string xbs { get; set; }
        public string xdlx { get; set; }
        public string xz { get; set; }
        public string ybbh { get; set; }
        public string ybzt { get; set; }
        public string ycfid { get; set; }
        public DateTime yyrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// yyrq_sd is spelled differently from PrenatalCheckup's yyrq_sjd, so code that maps
        /// between the two classes by property name will not pair them.
        /// </summary>
        public string yyrq_sd { get; set; }
        public byte yyrq_xqi { get; set; } = DefaultValue.DefaultValueForByte;
        public string zdlb { get; set; }
        public int zt { get; set; }
    }
}
