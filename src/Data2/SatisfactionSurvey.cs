/*
 * Maps one row of sj_fybj_myddc keyed by pjid, with three byte columns, jyhjpj, jzfwpj and zyfwpj,
 * initialized from DefaultValue.DefaultValueForByte.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_myddc
    /// </summary>
    [Table("sj_fybj_myddc", "pjid")]
    public class SatisfactionSurvey
    {
        public string yhid { get; set; }
        public string pjid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string grid { get; set; }
        public byte jyhjpj { get; set; } = DefaultValue.DefaultValueForByte;
        public byte jzfwpj { get; set; } = DefaultValue.DefaultValueForByte;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// qr starts false while qr_rq starts from DefaultValue.DefaultValueForNullDate; qrrid and
        /// qrrxm stay null until set.
        /// </summary>
        public bool qr { get; set; }
        public DateTime qr_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string qrrid { get; set; }
        public string qrrxm { get; set; }
        public string qtjy { get; set; }
        public string ywmk { get; set; }
        public int zt { get; set; }
        /// <summary>
        /// zyfwpj is declared last but uses the same byte default as the other two.
        /// </summary>
        public byte zyfwpj { get; set; } = DefaultValue.DefaultValueForByte;
    }
}
