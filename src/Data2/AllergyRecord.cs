/*
 * Row model for sj_fybj_gmsj keyed by sjid, in which jcsj and last_modified start at
 * DefaultValueForNullDate, fxyz2 at DefaultValueForByte and jczt at DefaultValueForInt, while zt,
 * having no initializer, starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_gmsj
    /// </summary>
    [Table("sj_fybj_gmsj", "sjid")]
    public class AllergyRecord
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string dl { get; set; }
        public string dm { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string fxsd { get; set; }
        public string fxsj { get; set; }
        /// <summary>
        /// fxyz pairs a string with the byte fxyz2, the same pairing as sw_yz with sw_yz2 in
        /// BasicConditionRecord.
        /// </summary>
        public string fxyz { get; set; }
        public byte fxyz2 { get; set; } = DefaultValue.DefaultValueForByte;
        public string grid { get; set; }
        public string jcdw { get; set; }
        public DateTime jcsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string jcys { get; set; }
        public int jczt { get; set; } = DefaultValue.DefaultValueForInt;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lbmc { get; set; }
        public string mc { get; set; }
        public string sm { get; set; }
        public int zt { get; set; }
    }
}
