/*
 * Carries one sj_ycf_ck_hljl_dg record keyed on sjid; its ckid shares name and type with
 * DeliveryRecord's key, and hlid also appears on IntakeOutputEntity.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hljl_dg
    /// </summary>
    [Table("sj_ycf_ck_hljl_dg", "sjid")]
    public class CatheterEntity
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        /// <summary>
        /// bg is a bool, so an unset record reads as false.
        /// </summary>
        public bool bg { get; set; }
        public string bzsm { get; set; }
        public string ckid { get; set; }
        public string dgmc { get; set; }
        public string dgqk { get; set; }
        public string dwid { get; set; }
        public string hlid { get; set; }
        public string jlhs { get; set; }
        public string jlhsid { get; set; }
        public DateTime jlsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int zt { get; set; }
    }
}
