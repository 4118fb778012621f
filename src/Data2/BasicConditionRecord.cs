/*
 * Row model for sj_ycf_jbqk keyed by ycfid, with one property per column. DateTime, int, byte and
 * decimal properties start at the DefaultValue constant for their type, bools start false and
 * strings start null. zt is the one int with no initializer, so it starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_jbqk
    /// </summary>
    [Table("sj_ycf_jbqk", "ycfid")]
    public class BasicConditionRecord
    {
        public string yhid { get; set; }
        public string ycfid { get; set; }
        /// <summary>
        /// The ar_ group includes ar_hk_arrdqid, ar_hk_dqfhmc and ar_hk_dqid, named with
        /// AdminRegion's column suffixes, plus ar_hk_mx.
        /// </summary>
        public string ar_aboxx { get; set; }
        public bool ar_cqbzj { get; set; }
        public DateTime ar_csrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ar_gj { get; set; }
        public string ar_gz { get; set; }
        public string ar_gzdw { get; set; }
        public string ar_hk_arrdqid { get; set; }
        public string ar_hk_dqfhmc { get; set; }
        public string ar_hk_dqid { get; set; }
        public string ar_hk_mx { get; set; }
        public string ar_lxdh { get; set; }
        public string ar_mz { get; set; }
        public int ar_nl { get; set; } = DefaultValue.DefaultValueForInt;
        public string ar_rhxx { get; set; }
        public string ar_sfzh { get; set; }
        public string ar_sfzlx { get; set; }
        public string ar_stqk { get; set; }
        public string ar_whcd { get; set; }
        public string ar_xm { get; set; }
        public string ar_xy { get; set; }
        public string ar_yj { get; set; }
        public string ar_zy { get; set; }
        public DateTime bbh { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// The five bs_ columns are all strings.
        /// </summary>
        public string bs_jdqyc { get; set; }
        public string bs_rsbfz { get; set; }
        public string bs_rshbz { get; set; }
        public string bs_yqbj { get; set; }
        public string bs_yqfy { get; set; }
        /// <summary>
        /// ckjc_nt_ holds dyb with dybid, the date sj, yz with the int yz2, and the strings crl, nt
        /// and sdj.
        /// </summary>
        public string ckjc_nt_crl { get; set; }
        public string ckjc_nt_dyb { get; set; }
        public string ckjc_nt_dybid { get; set; }
        public string ckjc_nt_nt { get; set; }
        public string ckjc_nt_sdj { get; set; }
        public DateTime ckjc_nt_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ckjc_nt_yz { get; set; }
        public int ckjc_nt_yz2 { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// ckjc_ts is an int outside the ckjc_nt_ group.
        /// </summary>
        public int ckjc_ts { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// ckmzjkjy, cqscgzs, hivgzs and mzjksc are independent bools, all false on a new instance.
        /// </summary>
        public bool ckmzjkjy { get; set; }
        public bool cqscgzs { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// gpcl_ has six decimals (ckhj, dcnj, dcwj, hszj, qiajijj, qjjj), the strings gpjx and
        /// gpqx, the date sj, and ys with ysid.
        /// </summary>
        public decimal gpcl_ckhj { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal gpcl_dcnj { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal gpcl_dcwj { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string gpcl_gpjx { get; set; }
        public string gpcl_gpqx { get; set; }
        public decimal gpcl_hszj { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal gpcl_qiajijj { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal gpcl_qjjj { get; set; } = DefaultValue.DefaultValueForDecimal;
        public DateTime gpcl_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string gpcl_ys { get; set; }
        public string gpcl_ysid { get; set; }
        public bool hivgzs { get; set; }
        /// <summary>
        /// ja_ holds the strings djczyid, djczyxm, djdwid, djdwmc, sm and yy.
        /// </summary>
        public string ja_djczyid { get; set; }
        public string ja_djczyxm { get; set; }
        public string ja_djdwid { get; set; }
        public string ja_djdwmc { get; set; }
        public string ja_sm { get; set; }
        public string ja_yy { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string lxr { get; set; }
        public string lxr_gx { get; set; }
        public string lxr_lxdh { get; set; }
        public bool mzjksc { get; set; }
        public string srqk { get; set; }
        /// <summary>
        /// sw_yz2 is a byte holding 0 to 255, as is zzrc_yz2, while ckjc_nt_yz2 is an int.
        /// </summary>
        public string sw_yz { get; set; }
        public byte sw_yz2 { get; set; } = DefaultValue.DefaultValueForByte;
        /// <summary>
        /// The four tgjc_ values are plain decimals; nothing here computes tgjc_bmi from the
        /// others.
        /// </summary>
        public decimal tgjc_bmi { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_mbtz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_sc { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgjc_yqtz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ycs_qt { get; set; }
        public byte ycs_xsesw { get; set; } = DefaultValue.DefaultValueForByte;
        public string ysfy_gl { get; set; }
        public string ysfy_kssj { get; set; }
        public decimal ysww { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string zcrc_djczyxm { get; set; }
        public int zt { get; set; }
        /// <summary>
        /// zzrc_ holds dd, ddfl, fs, yy, yz and the byte yz2, plus djczyid, djdwid and djdwmc.
        /// </summary>
        public string zzrc_dd { get; set; }
        public string zzrc_ddfl { get; set; }
        public string zzrc_djczyid { get; set; }
        public string zzrc_djdwid { get; set; }
        public string zzrc_djdwmc { get; set; }
        public string zzrc_fs { get; set; }
        public string zzrc_yy { get; set; }
        public string zzrc_yz { get; set; }
        public byte zzrc_yz2 { get; set; } = DefaultValue.DefaultValueForByte;
    }
}
