using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hlpg
    /// </summary>
    public class NursingAssessmentRepository : TableAccess<sj_ycf_ck_hlpg>
    {
        public static sj_ycf_ck_hlpg GetInitModel(loginCzy Czy, string pgid) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hlpg
    /// </summary>
    public class bRzsjycfckhlpg : LogAccess<sj_ycf_ck_hlpg>
    {
    }
}
