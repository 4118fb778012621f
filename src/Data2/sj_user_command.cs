/*
 * Its Table attribute lists commandid. com_rq and last_modified start at
 * DefaultValue.DefaultValueForNullDate, and zt starts at 0. suc has no initializer, so a fresh
 * instance has suc false until it is set.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_user_command
    /// </summary>
    [Table("sj_user_command", "commandid")]
    public class sj_user_command
    {
        public string yhid { get; set; }
        public string commandid { get; set; }
        public DateTime com_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string command { get; set; }
        public string czyid { get; set; }
        public string dwid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool suc { get; set; }
        public int zt { get; set; }
    }
}
