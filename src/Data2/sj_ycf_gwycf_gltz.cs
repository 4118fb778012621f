/*
 * Holds one row of table sj_ycf_gwycf_gltz, with tzid named in its Table attribute. The body
 * repeats one block for cun, shi, xian and xiang: a bool gl_X, a bool gl_X_qr, then gl_X_qr_dwid,
 * gl_X_qr_qrr, gl_X_qr_qrrid and the date gl_X_qr_sj. A gl_zz block of one bool, one date and four
 * strings follows.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_gwycf_gltz
    /// </summary>
    [Table("sj_ycf_gwycf_gltz", "tzid")]
    public class sj_ycf_gwycf_gltz
    {
        public string yhid { get; set; }
        public string tzid { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// Nothing in the class links gl_cun to gl_cun_qr or to the gl_cun_qr_ fields, and the same
        /// holds for the other three blocks; each property is set and read on its own.
        /// </summary>
        public bool gl_cun { get; set; }
        public bool gl_cun_qr { get; set; }
        public string gl_cun_qr_dwid { get; set; }
        public string gl_cun_qr_qrr { get; set; }
        public string gl_cun_qr_qrrid { get; set; }
        public DateTime gl_cun_qr_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool gl_shi { get; set; }
        public bool gl_shi_qr { get; set; }
        public string gl_shi_qr_dwid { get; set; }
        public string gl_shi_qr_qrr { get; set; }
        public string gl_shi_qr_qrrid { get; set; }
        public DateTime gl_shi_qr_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool gl_xian { get; set; }
        public bool gl_xian_qr { get; set; }
        public string gl_xian_qr_dwid { get; set; }
        public string gl_xian_qr_qrr { get; set; }
        public string gl_xian_qr_qrrid { get; set; }
        public DateTime gl_xian_qr_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool gl_xiang { get; set; }
        public bool gl_xiang_qr { get; set; }
        public string gl_xiang_qr_dwid { get; set; }
        public string gl_xiang_qr_qrr { get; set; }
        public string gl_xiang_qr_qrrid { get; set; }
        public DateTime gl_xiang_qr_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool gl_zz { get; set; }
        public string gl_zz_dwid { get; set; }
        public DateTime gl_zz_sj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string gl_zz_yy { get; set; }
        public string gl_zz_zzr { get; set; }
        public string gl_zz_zzrid { get; set; }
        /// <summary>
        /// gwycfid and ycfid are plain strings, and sj_ycf_gwycf_gltz_zd carries columns with the
        /// same two names plus tzid.
        /// </summary>
        public string gwycfid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public bool sfdj { get; set; }
        public bool tjbb { get; set; }
        public string ycfid { get; set; }
        public int zt { get; set; }
    }
}
