/*
 * Its Table attribute lists sjid. It holds a cz group and a js_ group of fields plus dyb, dybid
 * and type. czsj, js_qrsj and last_modified start at DefaultValue.DefaultValueForNullDate, js_qr
 * and js_success start false, and zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_zdjl
    /// </summary>
    [Table("sj_fybj_zdjl", "sjid")]
    public class sj_fybj_zdjl
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string bzsm { get; set; }
        public string czjgid { get; set; }
        public string czjgmc { get; set; }
        public string czr { get; set; }
        public string czrid { get; set; }
        public DateTime czsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string czsm { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string js_dwid { get; set; }
        public string js_dwmc { get; set; }
        /// <summary>
        /// js_qr and js_success are independent bools, and js_qrsj is stored separately. Code that
        /// sets one must update the others itself, because none of them changes together here.
        /// </summary>
        public bool js_qr { get; set; }
        public string js_qrr { get; set; }
        public string js_qrrid { get; set; }
        public DateTime js_qrsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string js_sm { get; set; }
        public bool js_success { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string type { get; set; }
        public int zt { get; set; }
    }
}
