/*
 * Creates an unsaved sj_ycf_ck_pgb_vte filled in for the current operator, with one scoring field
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
    /// sj_ycf_ck_pgb_vte
    /// </summary>
    public class bSjycfckpgbvte : TableAccess<sj_ycf_ck_pgb_vte>
    {
        /// <summary>
        /// VTE风险评估的新表: 操作员今天评估, 无危险因素(w0)
        /// </summary>
        public static sj_ycf_ck_pgb_vte GetInitModel(loginCzy Czy, string vteid)
        {
            sj_ycf_ck_pgb_vte model = new sj_ycf_ck_pgb_vte();
            model.yhid = Czy.yhid;
            model.vteid = vteid;
            model.dwid = Czy.dwid;
            // The date is the current time and the assessor is the operator.
            model.vte_pgrq = DateTime.Now;
            model.vte_pgysid = Czy.ryid;
            model.vte_pgys = Czy.xm;
            // Only vte_w0 is preset to 0; every other scoring field keeps its default.
            model.vte_w0 = 0;
            return model;
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_vte
    /// </summary>
    public class bRzsjycfckpgbvte : LogAccess<sj_ycf_ck_pgb_vte>
    {
    }
}
