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
        public static InspectionAssessmentModel GetInitModel(loginCzy Czy, string pgid, string fmfs) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hlpg_chpg
    /// </summary>
    public class bRzsjycfckhlpgchpg : LogAccess<InspectionAssessmentModel>
    {
    }
}
