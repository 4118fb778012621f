/*
 * Creates an unsaved sj_ycf_ck_pgb_dg filled in for the current operator, with its scoring fields
 * preset; no database call is made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_pgb_dg
    /// </summary>
    public class bSjycfckpgbdg : TableAccess<sj_ycf_ck_pgb_dg>
    {
        /// <summary>
        /// 导管风险评估的新表: 操作员今天评估, 各类导管、意识与其他均为无
        /// </summary>
        public static sj_ycf_ck_pgb_dg GetInitModel(loginCzy Czy, string dgid)
        {
            sj_ycf_ck_pgb_dg model = new sj_ycf_ck_pgb_dg();
            model.yhid = Czy.yhid;
            model.dgid = dgid;
            model.dwid = Czy.dwid;
            // Date, assessor id and assessor name come from the current time and the operator.
            model.dg_pgrq = DateTime.Now;
            model.dg_pgysid = Czy.ryid;
            model.dg_pgys = Czy.xm;
            // The five dg_ scoring fields are set to 0 explicitly, so a new form starts from these
            // values instead of the model's defaults.
            model.dg_I = 0;
            model.dg_II = 0;
            model.dg_III = 0;
            model.dg_ys = 0;
            model.dg_qt = 0;
            return model;
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_dg
    /// </summary>
    public class bRzsjycfckpgbdg : LogAccess<sj_ycf_ck_pgb_dg>
    {
    }
}
