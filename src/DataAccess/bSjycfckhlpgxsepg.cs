using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hlpg_xsepg
    /// </summary>
    public class bSjycfckhlpgxsepg : TableAccess<XsepgModel>
    {
        public static XsepgModel GetInitModel(string yhid, string pgid, string etid) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hlpg_xsepg
    /// </summary>
    public class bRzsjycfckhlpgxsepg : LogAccess<XsepgModel>
    {
    }
}
