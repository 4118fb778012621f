/*
 * Row model for sj_ycf_ck_rydj, keyed by ckid as the Table attribute states, with one property per
 * column. DateTime, int and decimal properties start at the DefaultValue constant for their type,
 * bools start false and strings start null. zt is the one int with no initializer, so it starts at
 * 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_rydj
    /// </summary>
    [Table("sj_ycf_ck_rydj", "ckid")]
    public class AdmissionRecord
    {
        /// <summary>
        /// yhid comes first, ahead of the key column, as in the other Data2 models here.
        /// </summary>
        public string yhid { get; set; }
        public string ckid { get; set; }
        public string bqdj { get; set; }
        public string brly { get; set; }
        public string bzsm { get; set; }
        public string cwys { get; set; }
        public string cwysid { get; set; }
        /// <summary>
        /// cy heads the cy_ group: djksid with djksmc, djys with djysid, rq as a date, and yz and
        /// zd.
        /// </summary>
        public bool cy { get; set; }
        public string cy_djksid { get; set; }
        public string cy_djksmc { get; set; }
        public string cy_djys { get; set; }
        public string cy_djysid { get; set; }
        public DateTime cy_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string cy_yz { get; set; }
        public string cy_zd { get; set; }
        public string daid { get; set; }
        /// <summary>
        /// dd_fxpg starts a pattern repeated for dg, tt, vte, yc and zl: a bool, a _dj string and
        /// an _zf int at DefaultValueForInt, six groups in all.
        /// </summary>
        public bool dd_fxpg { get; set; }
        public string dd_fxpg_dj { get; set; }
        public int dd_fxpg_zf { get; set; } = DefaultValue.DefaultValueForInt;
        public bool dg_fxpg { get; set; }
        public string dg_fxpg_dj { get; set; }
        public int dg_fxpg_zf { get; set; } = DefaultValue.DefaultValueForInt;
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public bool fmdj { get; set; }
        public DateTime fmrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string grid { get; set; }
        public string hljb { get; set; }
        public bool hlpg { get; set; }
        public string jzkh { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// mcyj, sbsc_scrq, sbsc_scdwid and sbsc_scdwmc share their names with the
        /// MaternityBasicRecord fields that BzInterFace.BaseInitJbqkOne reads.
        /// </summary>
        public DateTime mcyj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string patientid { get; set; }
        public string pgid { get; set; }
        public string process { get; set; }
        public string ry_bch { get; set; }
        public string ry_bcid { get; set; }
        public string ry_bfh { get; set; }
        public bool ry_yc_gw { get; set; }
        public string ry_zd { get; set; }
        public string ry_zyh { get; set; }
        public string ryfs { get; set; }
        public string ryksid { get; set; }
        public string ryksmc { get; set; }
        public DateTime ryrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// sbsc stands beside the sbsc_ columns: five hb strings, hiv_jg and tp_jg, three _yxqz
        /// bools, and the scdwid, scdwmc, scrq, scsd, yz and yz2 columns.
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
        public DateTime sbsc_scrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sbsc_scsd { get; set; }
        public string sbsc_tp_jg { get; set; }
        public bool sbsc_tp_yxqz { get; set; }
        public bool sbsc_yg_yxqz { get; set; }
        /// <summary>
        /// sbsc_yz, sbsc_yz2 and sbsc_scsd have the string, int, string shape of the yz, yz2 and
        /// scsd outputs of JString.GetYzNlYl.
        /// </summary>
        public string sbsc_yz { get; set; }
        public int sbsc_yz2 { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// All six tgcl_ decimals start at DefaultValueForDecimal.
        /// </summary>
        public decimal tgcl_sc { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgcl_tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgcl_tz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgcl_xl { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgcl_xy1 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tgcl_xy2 { get; set; } = DefaultValue.DefaultValueForDecimal;
        public bool tt_fxpg { get; set; }
        public string tt_fxpg_dj { get; set; }
        public int tt_fxpg_zf { get; set; } = DefaultValue.DefaultValueForInt;
        public bool vte_fxpg { get; set; }
        public string vte_fxpg_dj { get; set; }
        public int vte_fxpg_zf { get; set; } = DefaultValue.DefaultValueForInt;
        public bool yc_fxpg { get; set; }
        public string yc_fxpg_dj { get; set; }
        public int yc_fxpg_zf { get; set; } = DefaultValue.DefaultValueForInt;
        public string zdid { get; set; }
        public bool zl_fxpg { get; set; }
        public string zl_fxpg_dj { get; set; }
        public int zl_fxpg_zf { get; set; } = DefaultValue.DefaultValueForInt;
        public string zlxg { get; set; }
        public string zrhs { get; set; }
        public string zrhsid { get; set; }
        /// <summary>
        /// zt has no initializer, so it starts at 0, while every other int here starts at
        /// DefaultValueForInt.
        /// </summary>
        public int zt { get; set; }
    }
}
