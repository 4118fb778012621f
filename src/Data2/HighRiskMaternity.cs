/*
 * Maps sj_ycf_gwycf keyed on gwycfid, the name FollowUpVisit rows carry, and holds ycfid,
 * BodyConditionRecord's key name. Its properties fall into three prefix groups, gwja, gwjd and
 * gwzg, each with its own DateTime and strings. gwja and gwzg are bools that head their groups.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_gwycf
    /// </summary>
    [Table("sj_ycf_gwycf", "gwycfid")]
    public class HighRiskMaternity
    {
        public string yhid { get; set; }
        public string gwycfid { get; set; }
        public string bh { get; set; }
        public string dwid { get; set; }
        public string gldwid { get; set; }
        public string gldwmc { get; set; }
        public string glyd { get; set; }
        /// <summary>
        /// gwja is set independently of gwjadw, gwjadwid, gwjarq, gwjasm, gwjays, gwjaysid and
        /// gwjayy; false does not clear them.
        /// </summary>
        public bool gwja { get; set; }
        public string gwjadw { get; set; }
        public string gwjadwid { get; set; }
        public DateTime gwjarq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string gwjasm { get; set; }
        public string gwjays { get; set; }
        public string gwjaysid { get; set; }
        public string gwjayy { get; set; }
        public string gwjb { get; set; }
        public DateTime gwjdrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string gwjdys { get; set; }
        public string gwjdysid { get; set; }
        public string gwjdyy { get; set; }
        public string gwjdyyid { get; set; }
        public string gwjdyz { get; set; }
        /// <summary>
        /// gwqz is the only int apart from zt and starts at DefaultValue.DefaultValueForInt.
        /// </summary>
        public int gwqz { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// gwzg is likewise independent of its gwzg fields.
        /// </summary>
        public bool gwzg { get; set; }
        public string gwzgdw { get; set; }
        public string gwzgdwid { get; set; }
        public DateTime gwzgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string gwzgys { get; set; }
        public string gwzgysid { get; set; }
        public string gwzgyy { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string topcolor { get; set; }
        public string ycfid { get; set; }
        public string yzdw { get; set; }
        public int zt { get; set; }
    }
}
