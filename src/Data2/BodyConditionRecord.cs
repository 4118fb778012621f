/*
 * Stores the values for sj_ycf_stqk as settable properties and has no behaviour of its own. The
 * Table attribute names ycfid, which comes right after yhid. The same property name ycfid also
 * appears on ExamSpecialItem, FetalMonitorEntity and HighRiskMaternity. Every field except
 * last_modified, ybqk_bdgr_sj, ybqk_zyfy_sj and zt is a string, so those fields start as null.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_stqk
    /// </summary>
    [Table("sj_ycf_stqk", "ycfid")]
    public class BodyConditionRecord
    {
        public string yhid { get; set; }
        public string ycfid { get; set; }
        public string ckjc_fj { get; set; }
        public string ckjc_gj { get; set; }
        public string ckjc_gt { get; set; }
        public string ckjc_tct { get; set; }
        public string ckjc_wy { get; set; }
        public string ckjc_yd { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// Set at construction to DefaultValue.DefaultValueForNullDate instead of being left at
        /// default(DateTime), so a new record carries that value until something overwrites it.
        /// </summary>
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string tgjc_fei { get; set; }
        public string tgjc_fyzk { get; set; }
        public string tgjc_fz { get; set; }
        public string tgjc_gan { get; set; }
        public string tgjc_gmhr { get; set; }
        public string tgjc_hx { get; set; }
        public string tgjc_jz { get; set; }
        public string tgjc_jzx { get; set; }
        public string tgjc_kq { get; set; }
        public string tgjc_pf { get; set; }
        public string tgjc_pi { get; set; }
        public string tgjc_rf { get; set; }
        public string tgjc_rt { get; set; }
        public string tgjc_sz { get; set; }
        public string tgjc_xin { get; set; }
        public string tgjc_xk { get; set; }
        public string tgjc_yan { get; set; }
        public string tgjc_yyzk { get; set; }
        public string ybqk_bd { get; set; }
        public string ybqk_bdgr { get; set; }
        /// <summary>
        /// ybqk_bdgr_sj and ybqk_zyfy_sj are ints that sit beside string fields with the same
        /// prefix; they start at DefaultValue.DefaultValueForInt, not at 0.
        /// </summary>
        public int ybqk_bdgr_sj { get; set; } = DefaultValue.DefaultValueForInt;
        public string ybqk_ex { get; set; }
        public string ybqk_ot { get; set; }
        public string ybqk_tt { get; set; }
        public string ybqk_ty { get; set; }
        public string ybqk_xji { get; set; }
        public string ybqk_xlei { get; set; }
        public string ybqk_ydcx { get; set; }
        public string ybqk_zyfy { get; set; }
        public int ybqk_zyfy_sj { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// zt has no initializer, so unlike the two _sj ints it starts at 0.
        /// </summary>
        public int zt { get; set; }
    }
}
