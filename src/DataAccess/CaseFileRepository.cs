using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_jbzl
    /// </summary>
    public class CaseFileRepository : TableAccess<MaternityBasicRecord>
    {
        public static void jbzlGsdWrite(MaternityBasicRecord model, loginCzy currentOperator) { throw new NotImplementedException(); }
        public static void jbzlGsdWrite(MaternityBasicRecord model) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_jbzl
    /// </summary>
    public class bRzsjycfjbzl : LogAccess<MaternityBasicRecord>
    {
    }
}
