/*
 * Shape of a row of sj_ycf_jbzl, listing ycfid in its Table attribute. Addresses repeat one
 * pattern of _arrdqid, _dqfhmc and _dqid fields under the prefixes chxydz, gsd, hkdz and jtzz; all
 * but gsd add _mx, and chxydz also adds _fsyyid and _fsyymc. Byte, int and date fields start at
 * DefaultValue values; bools, hl and zt start at false, 0.0 and 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_jbzl
    /// </summary>
    [Table("sj_ycf_jbzl", "ycfid")]
    public class MaternityBasicRecord
    {
        public string yhid { get; set; }
        public string ycfid { get; set; }
        public string bjscbh { get; set; }
        public bool bsxw { get; set; }
        public string bz { get; set; }
        /// <summary>
        /// cc, nl, yc and hkfl_yf are bytes, holding only 0 to 255; putting a larger int into one
        /// needs a cast, which wraps in an unchecked context and throws in a checked one.
        /// </summary>
        public byte cc { get; set; } = DefaultValue.DefaultValueForByte;
        public string chxydz_arrdqid { get; set; }
        public string chxydz_dqfhmc { get; set; }
        public string chxydz_dqid { get; set; }
        public string chxydz_fsyyid { get; set; }
        public string chxydz_fsyymc { get; set; }
        public string chxydz_mx { get; set; }
        public bool ckdj { get; set; }
        /// <summary>
        /// ckdj is a bool with its own date ckdj_fmrq, which keeps
        /// DefaultValue.DefaultValueForNullDate until set whatever ckdj holds; the same
        /// bool-plus-date shape repeats in ja/ja_sj, jd/jdrq, ycfsw/ycfsw_sj and zzrc/zzrc_sj.
        /// </summary>
        public DateTime ckdj_fmrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// csrq, mcyj and ycq are dates that start at DefaultValue.DefaultValueForNullDate, so any
        /// span worked out between them before they are set uses that value.
        /// </summary>
        public DateTime csrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string cxfl { get; set; }
        public string czfl { get; set; }
        public string djny_n { get; set; }
        public string djny_y { get; set; }
        public string dqfl { get; set; }
        public string dwid { get; set; }
        public string gj { get; set; }
        public bool gpcl { get; set; }
        public string grid { get; set; }
        public string gsd_arrdqid { get; set; }
        public string gsd_dqfhmc { get; set; }
        public string gsd_dqid { get; set; }
        public string gsdwid { get; set; }
        public string gsdwmc { get; set; }
        public bool gwycf { get; set; }
        public string gz { get; set; }
        public string gzdw { get; set; }
        public string hjfl { get; set; }
        public string hkdz_arrdqid { get; set; }
        public string hkdz_dqfhmc { get; set; }
        public string hkdz_dqid { get; set; }
        public string hkdz_mx { get; set; }
        public string hkfl { get; set; }
        public byte hkfl_yf { get; set; } = DefaultValue.DefaultValueForByte;
        /// <summary>
        /// hl is a double with no initializer, so it starts at 0.0, unlike the numbers here that
        /// start at a DefaultValue value.
        /// </summary>
        public double hl { get; set; }
        public string hyzk { get; set; }
        public bool ja { get; set; }
        public DateTime ja_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool jd { get; set; }
        public DateTime jdrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string jdys { get; set; }
        public string jdysid { get; set; }
        public string jdyy { get; set; }
        public string jdyyid { get; set; }
        /// <summary>
        /// jdyz is text and jdyz2 an int starting at DefaultValue.DefaultValueForInt; they are
        /// separate properties with no link kept between them, and sbsc_yz with sbsc_yz2 pair up
        /// the same way.
        /// </summary>
        public string jdyz { get; set; }
        public int jdyz2 { get; set; } = DefaultValue.DefaultValueForInt;
        public string jtzz_arrdqid { get; set; }
        public string jtzz_dqfhmc { get; set; }
        public string jtzz_dqid { get; set; }
        public string jtzz_mx { get; set; }
        public string kh { get; set; }
        public string kxxid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lxdh { get; set; }
        public DateTime mcyj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mz { get; set; }
        public byte nl { get; set; } = DefaultValue.DefaultValueForByte;
        public string rsfs { get; set; }
        /// <summary>
        /// sbsc is a bool at the head of the sbsc_ group; the group's text, bool and date fields
        /// are set independently of it.
        /// </summary>
        public bool sbsc { get; set; }
        public string sbsc_hbcab { get; set; }
        public string sbsc_hbeab { get; set; }
        public string sbsc_hbeag { get; set; }
        public string sbsc_hbsab { get; set; }
        public string sbsc_hbsag { get; set; }
        public string sbsc_hiv_jg { get; set; }
        public bool sbsc_hiv_yxqz { get; set; }
        public string sbsc_scdwid { get; set; }
        public string sbsc_scdwmc { get; set; }
        /// <summary>
        /// sbsc_scrq is the only date in the sbsc_ group and starts at
        /// DefaultValue.DefaultValueForNullDate.
        /// </summary>
        public DateTime sbsc_scrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sbsc_scsd { get; set; }
        public string sbsc_tp_jg { get; set; }
        public bool sbsc_tp_yxqz { get; set; }
        public bool sbsc_yg_yxqz { get; set; }
        public string sbsc_yz { get; set; }
        public int sbsc_yz2 { get; set; } = DefaultValue.DefaultValueForInt;
        public string sfz_hm { get; set; }
        public string sfz_lx { get; set; }
        public string whcd { get; set; }
        public string xm { get; set; }
        public byte yc { get; set; } = DefaultValue.DefaultValueForByte;
        public string ycfbh { get; set; }
        public bool ycfsw { get; set; }
        public DateTime ycfsw_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime ycq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// zt has no initializer and starts at 0.
        /// </summary>
        public int zt { get; set; }
        public string zy { get; set; }
        public bool zz { get; set; }
        public bool zzrc { get; set; }
        public DateTime zzrc_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
