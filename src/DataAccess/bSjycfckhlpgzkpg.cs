using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hlpg_zkpg
    /// </summary>
    public class bSjycfckhlpgzkpg : TableAccess<ZkpgModel>
    {
        public static ZkpgModel GetInitModel(loginCzy Czy, string daid, string pgid, string grid) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hlpg_zkpg
    /// </summary>
    public class bRzsjycfckhlpgzkpg : LogAccess<ZkpgModel>
    {
    }
}
