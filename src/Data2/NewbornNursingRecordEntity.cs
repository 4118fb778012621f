/*
 * Shape of a row of sj_ycf_ck_hljl_xsehl, whose Table attribute lists hlid and etid, etid being
 * the column NewbornRecord lists. Fields fall into prefixed groups (aq_, cn_, db_, hl_, hx_, tz_,
 * zz_) that mix text, byte and decimal values; numbers and dates start at DefaultValue values and
 * zt at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_hljl_xsehl
    /// </summary>
    [Table("sj_ycf_ck_hljl_xsehl", "hlid", "etid")]
    public class NewbornNursingRecordEntity
    {
        public string yhid { get; set; }
        public string hlid { get; set; }
        public string etid { get; set; }
        public string aq_gdpg { get; set; }
        public string aq_sy { get; set; }
        public string aq_sy_pg { get; set; }
        public string aq_wdpg { get; set; }
        public decimal aq_wxwd { get; set; } = DefaultValue.DefaultValueForDecimal;
        /// <summary>
        /// cn_cs, db_cs, xb_cs, tz_hx and tz_mb are bytes, limited to 0 to 255, while cn_liang,
        /// tz_tw, tz_tz and tz_xyhl are decimals.
        /// </summary>
        public byte cn_cs { get; set; } = DefaultValue.DefaultValueForByte;
        public decimal cn_liang { get; set; } = DefaultValue.DefaultValueForDecimal;
        public byte db_cs { get; set; } = DefaultValue.DefaultValueForByte;
        public string db_xz { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// dyb and dybid are both text, and the class does not check that they agree.
        /// </summary>
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string hl_bzsm { get; set; }
        public string hl_fs { get; set; }
        public string hl_kqhl { get; set; }
        public string hl_my { get; set; }
        public string hl_pfhl { get; set; }
        public string hl_qbhl { get; set; }
        public string hl_tbhl { get; set; }
        public string hl_ybhl { get; set; }
        public string hlksid { get; set; }
        public string hlksmc { get; set; }
        public string hlr { get; set; }
        public string hlrid { get; set; }
        /// <summary>
        /// hlsj and hlsj_xc are separate dates that both start at
        /// DefaultValue.DefaultValueForNullDate; nothing here requires one to follow the other.
        /// </summary>
        public DateTime hlsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime hlsj_xc { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string hx_whpb { get; set; }
        public string hx_xt { get; set; }
        /// <summary>
        /// hx_xt and hx_yl are text, with the decimals hx_xt_l and hx_yl_ll beside them; each is
        /// set on its own.
        /// </summary>
        public decimal hx_xt_l { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string hx_xt_xz { get; set; }
        public string hx_yl { get; set; }
        public decimal hx_yl_ll { get; set; } = DefaultValue.DefaultValueForDecimal;
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// tz_hx and tz_mb are bytes here, but NursingRecordEntity holds them as an int and a
        /// decimal, so copying from there needs a cast that can wrap or throw above 255.
        /// </summary>
        public byte tz_hx { get; set; } = DefaultValue.DefaultValueForByte;
        public byte tz_mb { get; set; } = DefaultValue.DefaultValueForByte;
        public decimal tz_tw { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tz_tz { get; set; } = DefaultValue.DefaultValueForDecimal;
        public decimal tz_xyhl { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string wyfs { get; set; }
        public byte xb_cs { get; set; } = DefaultValue.DefaultValueForByte;
        public int zt { get; set; }
        public string zz_fy { get; set; }
        public string zz_jb { get; set; }
        public string zz_jzl { get; set; }
        public string zz_ks { get; set; }
        public string zz_pf { get; set; }
        public string zz_szwn { get; set; }
        public string zz_tb { get; set; }
    }
}
