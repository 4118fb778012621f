/*
 * Holds one record's values as settable properties and has no behaviour of its own. The class name
 * differs from the table name in its Table attribute. The attribute refers to pgid by a string, so
 * the compiler does not catch a rename of that property.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hlpg_zkpg
    /// </summary>
    [Table("sj_ycf_ck_hlpg_zkpg", "pgid")]
    public class ZkpgModel
    {
        public string yhid { get; set; }
        public string pgid { get; set; }
        /// <summary>
        /// cc, yc and yz2 are bytes, limited to 0–255. Like the decimals and dates, they start from
        /// DefaultValue constants. zt has no initializer, so a new instance starts with zt at 0.
        /// </summary>
        public byte cc { get; set; } = DefaultValue.DefaultValueForByte;
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string gkzk { get; set; }
        public decimal gkzk_dx { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string grid { get; set; }
        public string gs { get; set; }
        public string jwfmfs { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mrwy { get; set; }
        public string rffy { get; set; }
        public string tm { get; set; }
        public DateTime tm_pmsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public int ts { get; set; } = DefaultValue.DefaultValueForInt;
        public byte yc { get; set; } = DefaultValue.DefaultValueForByte;
        public string ydfmw { get; set; }
        public decimal ydfmw_l { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ydlx { get; set; }
        public string ysl { get; set; }
        public string ysxz { get; set; }
        public string yz { get; set; }
        public byte yz2 { get; set; } = DefaultValue.DefaultValueForByte;
        public int zt { get; set; }
    }
}
