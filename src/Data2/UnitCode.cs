/*
 * Maps one row of dm_xtgl_dwdm keyed by dwid; the only non-string column, xzjb, is a byte
 * initialized from DefaultValue.DefaultValueForByte, so no System import is needed.
 */
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// dm_xtgl_dwdm
    /// </summary>
    [Table("dm_xtgl_dwdm", "dwid")]
    public class UnitCode
    {
        public string yhid { get; set; }
        public string dwid { get; set; }
        public string dqid { get; set; }
        public string dqid_xq { get; set; }
        public string dz { get; set; }
        public string lxdh { get; set; }
        public string mc { get; set; }
        public string xzdqid { get; set; }
        /// <summary>医院级别</summary>
        public string yyjb { get; set; }
        public byte xzjb { get; set; } = DefaultValue.DefaultValueForByte;
    }
}
