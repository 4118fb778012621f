/*
 * Maps sj_ycf_cqjc_teqk keyed on sjid, and carries ycfid, the key name of BodyConditionRecord, as
 * well as dybid, the key name of CustomFieldRecord.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_cqjc_teqk
    /// </summary>
    [Table("sj_ycf_cqjc_teqk", "sjid")]
    public class ExamSpecialItem
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string jlys { get; set; }
        public string jlysid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string td { get; set; }
        /// <summary>
        /// tejbtmd is the only decimal here and starts at DefaultValue.DefaultValueForDecimal; the
        /// neighbouring td, tfw, tj, tx, xj and xl are strings.
        /// </summary>
        public decimal tejbtmd { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string tfw { get; set; }
        public string tj { get; set; }
        public string tx { get; set; }
        public string xj { get; set; }
        public string xl { get; set; }
        public string ycfid { get; set; }
        public int zt { get; set; }
    }
}
