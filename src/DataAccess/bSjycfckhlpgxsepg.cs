/*
 * Returns the saved newborn assessment for a user, assessment and child, or a fresh unsaved one
 * carrying just those keys.
 */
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
        /// <summary>
        /// 新生儿etid在评估pgid中的评估, 没有时为该新生儿的空白评估
        /// </summary>
        public static XsepgModel GetInitModel(string yhid, string pgid, string etid)
        {
            // Uses the base GetModel with yhid, pgid and etid as the key.
            XsepgModel model = GetModel(yhid, pgid, etid);
            // On no match, only the three keys are set on the new XsepgModel; every other field
            // keeps its default and nothing is saved.
            if (model == null)
            {
                model = new XsepgModel();
                model.yhid = yhid;
                model.pgid = pgid;
                model.etid = etid;
            }
            return model;
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hlpg_xsepg
    /// </summary>
    public class bRzsjycfckhlpgxsepg : LogAccess<XsepgModel>
    {
    }
}
