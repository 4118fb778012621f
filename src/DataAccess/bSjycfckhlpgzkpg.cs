/*
 * Loads a specialist assessment by pgid or, if there is none, prepares a new unsaved one for the
 * operator's unit and the given person.
 */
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
        /// <summary>
        /// 专科评估: 已有的评估, 否则为孕产妇的新表, 孕次产次取自档案daid
        /// </summary>
        public static ZkpgModel GetInitModel(loginCzy Czy, string daid, string pgid, string grid)
        {
            // Only yhid and pgid find an existing row; daid and grid play no part in the lookup
            // and are used only for a new model.
            ZkpgModel model = GetModel(Czy.yhid, pgid);
            if (model == null)
            {
                model = new ZkpgModel();
                model.yhid = Czy.yhid;
                model.pgid = pgid;
                model.grid = grid;
                model.dwid = Czy.dwid;
                // yc and cc are copied from the maternity record daid only for a new model; if
                // that record is not found they keep their defaults.
                MaternityBasicRecord jbzl = CaseFileRepository.GetModel(Czy.yhid, daid);
                if (jbzl != null)
                {
                    model.yc = jbzl.yc;
                    model.cc = jbzl.cc;
                }
            }
            return model;
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hlpg_zkpg
    /// </summary>
    public class bRzsjycfckhlpgzkpg : LogAccess<ZkpgModel>
    {
    }
}
