using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_cqjc_teqk
    /// </summary>
    public class FetusConditionRepository : TableAccess<ExamSpecialItem>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_cqjc_teqk
    /// </summary>
    public class FetusConditionLogRepository : LogAccess<ExamSpecialItem>
    {
    }
}
