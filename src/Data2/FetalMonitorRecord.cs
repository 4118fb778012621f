/*
 * Maps sj_ycf_tejh_mx keyed on sjid, with tjid naming the FetalMonitorEntity key it shares. Four
 * channels, afm, fhr1, fhr2 and toco, repeat the same shape: an int reading, a string _state, and
 * int _state_most and _state_value fields. Every int except zt starts at
 * DefaultValue.DefaultValueForInt.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_tejh_mx
    /// </summary>
    [Table("sj_ycf_tejh_mx", "sjid")]
    public class FetalMonitorRecord
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public int afm { get; set; } = DefaultValue.DefaultValueForInt;
        public string afm_state { get; set; }
        public int afm_state_most { get; set; } = DefaultValue.DefaultValueForInt;
        public int afm_state_value { get; set; } = DefaultValue.DefaultValueForInt;
        public string dwid { get; set; }
        public int fhr1 { get; set; } = DefaultValue.DefaultValueForInt;
        public string fhr1_state { get; set; }
        public int fhr1_state_most { get; set; } = DefaultValue.DefaultValueForInt;
        public int fhr1_state_value { get; set; } = DefaultValue.DefaultValueForInt;
        public int fhr2 { get; set; } = DefaultValue.DefaultValueForInt;
        public string fhr2_state { get; set; }
        public int fhr2_state_most { get; set; } = DefaultValue.DefaultValueForInt;
        public int fhr2_state_value { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// hasAfm and hasValue are plain bools set independently of afm and the other readings;
        /// both are false on a new record.
        /// </summary>
        public bool hasAfm { get; set; }
        public bool hasValue { get; set; }
        public DateTime jlsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string tjid { get; set; }
        public int toco { get; set; } = DefaultValue.DefaultValueForInt;
        public string toco_state { get; set; }
        public int toco_state_most { get; set; } = DefaultValue.DefaultValueForInt;
        public int toco_state_value { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// voiceValue is a string, not an int like the channel readings.
        /// </summary>
        public string voiceValue { get; set; }
        public int zt { get; set; }
    }
}
