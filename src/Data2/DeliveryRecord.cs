/*
 * Maps sj_ycf_ck_fmdj keyed on ckid, which CatheterEntity, DoctorDiagnosis, HandoverRecord,
 * InspectionAssessmentModel and IntakeOutputEntity also carry, and which FollowUpRecord holds as
 * mq_ckid. The class only stores values. Every int except zt starts at
 * DefaultValue.DefaultValueForInt, every decimal at DefaultValueForDecimal and every DateTime at
 * DefaultValueForNullDate. Strings start as null, and the bool tpmc and the int zt start at their
 * type defaults. No property is computed from another, so related fields such as the tpmc_ group
 * are each filled separately.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_fmdj
    /// </summary>
    [Table("sj_ycf_ck_fmdj", "ckid")]
    public class DeliveryRecord
    {
        public string yhid { get; set; }
        public string ckid { get; set; }
        public string bzsm { get; set; }
        /// <summary>
        /// csd_arrdqid, csd_dqfhmc and csd_dqid are three independent strings, and none is derived
        /// from the others.
        /// </summary>
        public string csd_arrdqid { get; set; }
        public string csd_dqfhmc { get; set; }
        public string csd_dqid { get; set; }
        public string csddfl { get; set; }
        public string dwid { get; set; }
        public string fhys { get; set; }
        public string fhysid { get; set; }
        public int fhzs_n { get; set; } = DefaultValue.DefaultValueForInt;
        public int fhzs_w { get; set; } = DefaultValue.DefaultValueForInt;
        public string fmfs { get; set; }
        public DateTime fmsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string fmtsqk { get; set; }
        /// <summary>
        /// fmyz is a string and fmyz2 an int, kept as separate properties with no conversion
        /// between them; ts and ts2 follow the same split.
        /// </summary>
        public string fmyz { get; set; }
        public int fmyz2 { get; set; } = DefaultValue.DefaultValueForInt;
        public string gjls { get; set; }
        public int gjls_bw { get; set; } = DefaultValue.DefaultValueForInt;
        public decimal gjls_cd { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string grid { get; set; }
        public string hylscd { get; set; }
        public string hyqk { get; set; }
        public string hyqkfh { get; set; }
        public string hysz { get; set; }
        public string hyxz { get; set; }
        public string jsys { get; set; }
        public string jsysid { get; set; }
        public string jsyy { get; set; }
        public string jsyyid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sszz { get; set; }
        public string tfw { get; set; }
        /// <summary>
        /// tpmc is a bool that defaults to false; the tpmc_ fields and tpmcsj beside it keep their
        /// own defaults whatever tpmc holds.
        /// </summary>
        public bool tpmc { get; set; }
        public string tpmc_cc { get; set; }
        public string tpmc_qs { get; set; }
        public int tpmc_sl { get; set; } = DefaultValue.DefaultValueForInt;
        public decimal tpmc_tp_z { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string tpmcfs { get; set; }
        public string tpmcqk { get; set; }
        public DateTime tpmcsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string tpmcycqk { get; set; }
        public string ts { get; set; }
        public int ts2 { get; set; } = DefaultValue.DefaultValueForInt;
        public string wjqk { get; set; }
        public string wjqk_qj { get; set; }
        public string wjqk_zz { get; set; }
        public string ysqk_h { get; set; }
        public decimal ysqk_h_liang { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ysqk_q { get; set; }
        public decimal ysqk_q_liang { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string zdys { get; set; }
        public string zdysid { get; set; }
        public string zg { get; set; }
        public int zt { get; set; }
        public string zz { get; set; }
        public string zz_ks { get; set; }
        public string zz_sm { get; set; }
        public string zz_yy { get; set; }
    }
}
