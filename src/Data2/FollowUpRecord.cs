/*
 * Maps sj_et_xse_chfs keyed on fsid. It carries etid and the mq_ fields mq_ckid, mq_daid, mq_fsid
 * and mq_grid, whose suffixes match DeliveryRecord's key, this class's key and the daid and grid
 * properties of other records. Many properties pair a string with a same-named _ycqk string, such
 * as bi/bi_ycqk, er/er_ycqk and jd/jd_ycqk, and each half is set on its own. Numbers use byte for
 * cl_cs, db_cs, hx, xb_cs, xl and yyrq_xqi, int for cn_liang and csts, and decimal for sc, tw and
 * tz, each starting at its DefaultValue constant.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_et_xse_chfs
    /// </summary>
    [Table("sj_et_xse_chfs", "fsid")]
    public class FollowUpRecord
    {
        public string yhid { get; set; }
        public string fsid { get; set; }
        public string bi { get; set; }
        public string bi_ycqk { get; set; }
        public string bzsm { get; set; }
        /// <summary>
        /// cl_cs is a byte, so it holds only 0 to 255; a wider value has to be narrowed before it
        /// can be assigned.
        /// </summary>
        public byte cl_cs { get; set; } = DefaultValue.DefaultValueForByte;
        public string clyj { get; set; }
        public int cn_liang { get; set; } = DefaultValue.DefaultValueForInt;
        public int csts { get; set; } = DefaultValue.DefaultValueForInt;
        public byte db_cs { get; set; } = DefaultValue.DefaultValueForByte;
        public string db_s { get; set; }
        public string db_xz { get; set; }
        public string dwid { get; set; }
        public string ekc { get; set; }
        public string er { get; set; }
        public string er_ycqk { get; set; }
        public string etid { get; set; }
        public string fbcz { get; set; }
        public string fbcz_ycqk { get; set; }
        public string fsys { get; set; }
        public string fsysid { get; set; }
        public string fsyy { get; set; }
        public string fsyyid { get; set; }
        public string gm { get; set; }
        public string gm_ycqk { get; set; }
        public string hd { get; set; }
        public byte hx { get; set; } = DefaultValue.DefaultValueForByte;
        public string jb { get; set; }
        public string jbbk { get; set; }
        public string jbbk_ycqk { get; set; }
        public string jd { get; set; }
        public string jd_ycqk { get; set; }
        public string jz { get; set; }
        public string jz_ycqk { get; set; }
        public string kq { get; set; }
        public string kq_ycqk { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mq_ckid { get; set; }
        public string mq_daid { get; set; }
        /// <summary>
        /// mq_fsid has the same suffix as this class's own key fsid, but no code here ties the two
        /// together.
        /// </summary>
        public string mq_fsid { get; set; }
        public string mq_grid { get; set; }
        public string ms { get; set; }
        public string ms_ycqk { get; set; }
        public string ot { get; set; }
        public string pf { get; set; }
        public string pf_ycqk { get; set; }
        public string qx { get; set; }
        public string qx_dx { get; set; }
        public decimal sc { get; set; } = DefaultValue.DefaultValueForDecimal;
        /// <summary>
        /// sfrq, xsedn_sj and yyrq start at DefaultValue.DefaultValueForNullDate, as last_modified
        /// does.
        /// </summary>
        public DateTime sfrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sm { get; set; }
        public string sz { get; set; }
        public string sz_ycqk { get; set; }
        public string th { get; set; }
        public string tlsc { get; set; }
        public decimal tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string wszq { get; set; }
        public string wszq_ycqk { get; set; }
        public string wyfs { get; set; }
        public string wyfs_sm { get; set; }
        public byte xb_cs { get; set; } = DefaultValue.DefaultValueForByte;
        public string xftz { get; set; }
        public string xftz_ycqk { get; set; }
        public byte xl { get; set; } = DefaultValue.DefaultValueForByte;
        public string xsedn { get; set; }
        public DateTime xsedn_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string yan { get; set; }
        public string yan_ycqk { get; set; }
        public DateTime yyrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// yyrq_xqi is a byte stored separately from yyrq; nothing derives it from that date.
        /// </summary>
        public byte yyrq_xqi { get; set; } = DefaultValue.DefaultValueForByte;
        public string zdyj { get; set; }
        public int zt { get; set; }
        /// <summary>
        /// zz is a bool; the zz_jgid, zz_jgmc, zz_ksid, zz_ksmc and zz_yy strings are not cleared
        /// when it is false.
        /// </summary>
        public bool zz { get; set; }
        public string zz_jgid { get; set; }
        public string zz_jgmc { get; set; }
        public string zz_ksid { get; set; }
        public string zz_ksmc { get; set; }
        public string zz_yy { get; set; }
    }
}
