/*
 * Its Table attribute lists sjid. fwrq is held as a string, not a DateTime, so it gets no date
 * default and no date checking. last_modified is a DateTime that starts at
 * DefaultValue.DefaultValueForNullDate.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_sign_img
    /// </summary>
    [Table("sj_sign_img", "sjid")]
    public class sj_sign_img
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string cjr { get; set; }
        public string fwrq { get; set; }
        public string txsm { get; set; }
        public string daid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string fwdm { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
