/*
 * Maps sj_ycf_ck_ccjl_jjjl keyed on jjid, and carries ckid, DeliveryRecord's key name, and dybid,
 * CustomFieldRecord's key name. The js and tb prefixed groups mirror each other: jsksid, jsksmc,
 * jsr and jsrid against tbksid, tbksmc, tbhs and tbhsid.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_ccjl_jjjl
    /// </summary>
    [Table("sj_ycf_ck_ccjl_jjjl", "jjid")]
    public class HandoverRecord
    {
        public string yhid { get; set; }
        public string jjid { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string dybsm { get; set; }
        public string grid { get; set; }
        public DateTime jsjs { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string jsksid { get; set; }
        public string jsksmc { get; set; }
        /// <summary>
        /// jsqz is a bool set independently of jsjs.
        /// </summary>
        public bool jsqz { get; set; }
        public string jsr { get; set; }
        public string jsrid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string tbhs { get; set; }
        public string tbhsid { get; set; }
        public string tbksid { get; set; }
        public string tbksmc { get; set; }
        public DateTime tbsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string xdbl { get; set; }
        public string xdyp { get; set; }
        /// <summary>
        /// zt is a byte here, while every other record class in this namespace declares zt as int,
        /// so here it holds only 0 to 255.
        /// </summary>
        public byte zt { get; set; }
    }
}
