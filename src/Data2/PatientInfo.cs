/*
 * Shape of a row of sj_fybj_grxx, listing grid in its Table attribute, the same column
 * PartnerPersonalInfo lists. Besides the shared personal and address fields it has two larger
 * groups: ycs_ fields, mostly bytes with some text and dates, and yjs_ fields mixing byte, bool
 * and text. Dates and bytes start at DefaultValue values; the bools and zt start at false and 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_grxx
    /// </summary>
    [Table("sj_fybj_grxx", "grid")]
    public class PatientInfo
    {
        public string yhid { get; set; }
        public string grid { get; set; }
        public string bs_grs { get; set; }
        public string bz { get; set; }
        /// <summary>
        /// csrq and last_modified start at DefaultValue.DefaultValueForNullDate.
        /// </summary>
        public DateTime csrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string cxfl { get; set; }
        public string czfl { get; set; }
        public string dwid { get; set; }
        public string gj { get; set; }
        public string hjfl { get; set; }
        public string hkdz_arrdqid { get; set; }
        public string hkdz_dqfhmc { get; set; }
        public string hkdz_dqid { get; set; }
        public string hkdz_mx { get; set; }
        public string jtzz_arrdqid { get; set; }
        public string jtzz_dqfhmc { get; set; }
        public string jtzz_dqid { get; set; }
        public string jtzz_mx { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mz { get; set; }
        public string sfz_hm { get; set; }
        public string sfz_lx { get; set; }
        public string whcd { get; set; }
        public string xb { get; set; }
        public string xm { get; set; }
        /// <summary>
        /// Each ycs_ byte holds 0 to 255 and starts at DefaultValue.DefaultValueForByte; the class
        /// does not sum or compare them, so any total across them is not kept here.
        /// </summary>
        public byte ycs_cc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_gwy { get; set; } = DefaultValue.DefaultValueForByte;
        public string ycs_mcfmfs { get; set; }
        /// <summary>
        /// ycs_mcfmsj and ycs_qc_rszzsj are dates starting at DefaultValue.DefaultValueForNullDate,
        /// each beside a text field (ycs_mcfmfs, ycs_qc_rszzfs) that is set separately.
        /// </summary>
        public DateTime ycs_mcfmsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public byte ycs_nc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_pgc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_ptt { get; set; } = DefaultValue.DefaultValueForByte;
        public string ycs_qc_rszzfs { get; set; }
        public DateTime ycs_qc_rszzsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string ycs_qt { get; set; }
        public string ycs_qxe_qxys { get; set; }
        /// <summary>
        /// ycs_qxe_sl is a byte next to the text ycs_qxe_qxys, and the two are not linked.
        /// </summary>
        public byte ycs_qxe_sl { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_rglc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_sc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_ssc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_st { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_xsesw { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_yc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_ydzc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_ywlc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_zc { get; set; } = DefaultValue.DefaultValueForByte;
        /// <summary>
        /// ycs_zn_n and ycs_zn_v are both text, so no numeric range applies to them.
        /// </summary>
        public string ycs_zn_n { get; set; }
        public string ycs_zn_v { get; set; }
        public byte ycs_zqyc { get; set; } = DefaultValue.DefaultValueForByte;
        public byte ycs_zrlc { get; set; } = DefaultValue.DefaultValueForByte;
        /// <summary>
        /// yjs_cc is a byte, unlike the text yjs_ fields that follow it.
        /// </summary>
        public byte yjs_cc { get; set; } = DefaultValue.DefaultValueForByte;
        /// <summary>
        /// yjs_jj is a bool, yjs_jj_n text, yjs_jj_ssjj a bool and yjs_jj_y a byte; all four are
        /// set on their own, so yjs_jj can be false while the others hold values.
        /// </summary>
        public bool yjs_jj { get; set; }
        public string yjs_jj_n { get; set; }
        public bool yjs_jj_ssjj { get; set; }
        public byte yjs_jj_y { get; set; } = DefaultValue.DefaultValueForByte;
        public string yjs_jq { get; set; }
        public string yjs_l { get; set; }
        public string yjs_s { get; set; }
        public string yjs_tj { get; set; }
        public string yjs_xk { get; set; }
        public string yjs_zq { get; set; }
        public int zt { get; set; }
    }
}
