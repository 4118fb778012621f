/*
 * Holds one row of table sj_ycf_gwycf_gltz_zd, with sjid named in its Table attribute. Its tzid,
 * gwycfid and ycfid columns share names with columns of sj_ycf_gwycf_gltz, whose Table attribute
 * names tzid.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_gwycf_gltz_zd
    /// </summary>
    [Table("sj_ycf_gwycf_gltz_zd", "sjid")]
    public class sj_ycf_gwycf_gltz_zd
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string dwid { get; set; }
        public string gwycfid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// The sq_fc_ and sq_js_ groups each hold a dwid, a dwmc, a date and a ys field, but only
        /// sq_fc_ has a ysid. The bools sq_js and yd start false.
        /// </summary>
        public string sq_fc_dwid { get; set; }
        public string sq_fc_dwmc { get; set; }
        public DateTime sq_fc_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sq_fc_ys { get; set; }
        public string sq_fc_ysid { get; set; }
        public string sq_fc_yy { get; set; }
        public bool sq_js { get; set; }
        public string sq_js_dwid { get; set; }
        public string sq_js_dwmc { get; set; }
        public DateTime sq_js_rq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sq_js_sm { get; set; }
        public string sq_js_ys { get; set; }
        public string sqlx { get; set; }
        public string tzid { get; set; }
        public string ycfid { get; set; }
        public bool yd { get; set; }
        public int zt { get; set; }
    }
}
