/*
 * Gives table access to InspectionAssessmentModel and builds an assessment for pgid. It returns
 * the stored row when GetModel finds one; otherwise it returns a new unsaved model with preset
 * strings chosen by the fmfs text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hlpg_chpg
    /// </summary>
    public class AssessmentService : TableAccess<InspectionAssessmentModel>
    {
        /// <summary>
        /// 产后评估: 已有的评估, 否则按分娩方式(自然分娩或其他)的常见情况, 与护理记录的产后默认值相同
        /// </summary>
        public static InspectionAssessmentModel GetInitModel(loginCzy Czy, string pgid, string fmfs)
        {
            InspectionAssessmentModel model = GetModel(Czy.yhid, pgid);
            if (model == null)
            {
                // A null fmfs counts as empty and gets the second set of values; any fmfs
                // containing 自然 anywhere gets the first, matched with the culture-sensitive
                // IndexOf(string).
                bool zr = (fmfs ?? string.Empty).IndexOf("自然") > -1;
                // The new model exists only in memory; nothing here saves it, so the caller has to
                // add it.
                model = new InspectionAssessmentModel();
                model.yhid = Czy.yhid;
                model.pgid = pgid;
                model.dwid = Czy.dwid;
                model.zgss = "好";
                model.pq = "无";
                model.fz = "无";
                model.skqk = zr ? "无伤口" : "未见异常";
                model.rf_rz = "多";
                model.rf_rfzt = "无";
                model.el = zr ? "无" : "血性恶露";
                model.hdqk = zr ? "良好" : "差";
                model.jsqk = zr ? "流质" : "无";
            }
            return model;
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hlpg_chpg
    /// </summary>
    public class bRzsjycfckhlpgchpg : LogAccess<InspectionAssessmentModel>
    {
    }
}
