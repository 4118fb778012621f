/*
 * Holds one row of table sj_ylfn_jbzl, whose Table attribute names grid rather than an id of its
 * own. dqnl is an int stored as given; nothing here works it out from a date.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ylfn_jbzl
    /// </summary>
    [Table("sj_ylfn_jbzl", "grid")]
    public class sj_ylfn_jbzl
    {
        public string yhid { get; set; }
        public string grid { get; set; }
        public string daid { get; set; }
        public int dqnl { get; set; } = DefaultValue.DefaultValueForInt;
        public string dwid { get; set; }
        public string gldwid { get; set; }
        public string gldwmc { get; set; }
        public string glr { get; set; }
        public string glrid { get; set; }
        public DateTime glrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// ja is a bool that starts false, and stateinfo beside it is a free string.
        /// </summary>
        public bool ja { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lxdh { get; set; }
        public string stateinfo { get; set; }
        public int zt { get; set; }
    }
}
