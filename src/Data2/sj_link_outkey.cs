/*
 * Its Table attribute lists two property names, dyb and dybid, both strings here. outkey and
 * outkey1 are separate strings, last_modified starts at DefaultValue.DefaultValueForNullDate, and
 * zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_link_outkey
    /// </summary>
    [Table("sj_link_outkey", "dyb", "dybid")]
    public class sj_link_outkey
    {
        public string yhid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string outkey { get; set; }
        public string outkey1 { get; set; }
        public int zt { get; set; }
    }
}
