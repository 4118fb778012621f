using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_et_xse_chfs
    /// </summary>
    public class bSjetxsechfs : TableAccess<FollowUpRecord>
    {
        public static JObject GetModelObj(FollowUpRecord etMode) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_et_xse_chfs
    /// </summary>
    public class bRzsjetxsechfs : LogAccess<FollowUpRecord>
    {
    }
}
